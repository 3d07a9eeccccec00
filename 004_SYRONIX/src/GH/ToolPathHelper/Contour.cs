/*
 * Slices Brep and Mesh objects into polylines, either with stacks of parallel planes or, for Brep
 * faces, with evenly spaced iso-curves, and turns the pieces into tilted toolpaths.
 * GetObjecsBoundingBox and GetContourPlanes build the slicing planes from the combined bounding
 * box in a given frame. ConvertCurveToPolyline and ConvertCurvesToPolylines turn the cut curves
 * into cleaned polylines. The horizontal and UV routines handle one object or face at a time,
 * cutting in parallel and collecting results in a concurrent dictionary keyed by slice index. They
 * then reorder the results serially, reverse odd slices, and append curves and target planes to
 * the caller's trees under matching branch paths, while the vertical routine returns raw polylines
 * keyed by object and plane index.
 */
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.Collections;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using Rhino.UI;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SYRONIX.GH.ToolPathHelper
{
    /// <summary>
    /// Holds no fields; each method works from its arguments, except the UV routine, which also
    /// reads the active document's tolerance.
    /// </summary>
    public static class Contour
    {
        /// <summary>
        /// Measures each object in base_plane's frame and fits one box around all the corners, so
        /// the result is aligned to the plane rather than to the world axes.
        /// </summary>
        public static Box GetObjecsBoundingBox(List<GeometryBase> objs, Plane base_plane)
        {
            List<Point3d> pts = new List<Point3d>();
            Box box = new Box();
            foreach (GeometryBase obj in objs)
            {
                // The out box is overwritten on each pass; only its corners, gathered into pts,
                // carry over.
                obj.GetBoundingBox(base_plane, out box);

                pts.AddRange(box.GetCorners());
            }


            // The box spans every gathered corner, and its X, Y and Z intervals are expressed in
            // base_plane coordinates.
            return new Box(base_plane, pts);
        }

        /// <summary>
        /// Yields planes parallel to base_plane, stepping along its Z axis through the objects'
        /// box. Example: a Z interval of [0, 10] with shift 0.5 and height 2 gives planes at 0.5,
        /// 2.5, 4.5, 6.5 and 8.5, and 10.5 ends the loop. height must be positive for h to advance.
        /// Planes are produced lazily, so the callers here materialize them with ToList.
        /// </summary>
        public static IEnumerable<Plane> GetContourPlanes(List<GeometryBase> objs, Plane base_plane, double shift_first_layer, double height)
        {
            Box cbox = GetObjecsBoundingBox(objs, base_plane);
            Interval zInterval = cbox.Z;

            for (double h = zInterval[0] + shift_first_layer; h < zInterval[1]; h += height)
            {
                // PointAt works in the plane's own coordinates, which is the same frame the box
                // interval was measured in.
                Plane contourPlane = new Plane(base_plane.PointAt(0, 0, h), base_plane.XAxis, base_plane.YAxis);
                yield return contourPlane;
            }
        }

        /// <summary>
        /// Splits the list into contiguous chunks of ceil(count / partition) items and returns
        /// chunk number order_of_partition. Example: 10 planes with partition 3 give chunks of 4,
        /// so order 0 returns indices 0-3, order 1 returns 4-7 and order 2 returns 8-9. An order
        /// with no matching items gives an empty list.
        /// </summary>
        public static List<Plane> GetSubContourPlanes(List<Plane> total_contour_planes, int partition, int order_of_partition)
        {
            int each_partition = (int)Math.Ceiling(((double)total_contour_planes.Count / (double)partition));
            List<Plane> planes = new List<Plane>();
            for (int i = 0; i < total_contour_planes.Count; i++)
            {
                // Integer division maps each index to its chunk number.
                if (i / each_partition == order_of_partition)
                    planes.Add(total_contour_planes[i]);
            }
            return planes;
        }

        /// <summary>
        /// Converts each curve lazily and silently drops curves that cannot become a usable
        /// polyline, so the output can be shorter than the input.
        /// </summary>
        public static IEnumerable<Polyline> ConvertCurvesToPolylines(IEnumerable<Curve> curves, double tolerance)
        {
            foreach (Curve curve in curves)
            {
                if (ConvertCurveToPolyline(curve, tolerance, out Polyline pline))
                {
                    // Drops consecutive points closer than tolerance, so segments of near-zero
                    // length do not reach the toolpath.
                    pline.RemoveNearlyEqualSubsequentPoints(tolerance);
                    yield return pline;
                }
            }
        }

        /// <summary>
        /// Returns true with pline set when the curve already is a polyline, or can be approximated
        /// as one, and the result is valid with a non-negligible length.
        /// </summary>
        public static bool ConvertCurveToPolyline(Curve curve, double tolerance, out Polyline pline)
        {
            if (!curve.TryGetPolyline(out pline))
            {
                // Only the tolerance, a minimum edge length of 2.0 and keeping the start point are
                // set; the other limits are passed as zero.
                PolylineCurve polyCurve = curve.ToPolyline(0,0,0,0,0,tolerance,2.0,0,true);

                if (!polyCurve.TryGetPolyline(out pline))
                {
                    return false;
                }
            }

            // Rejects polylines that are invalid or whose total length is below the tiny fixed
            // threshold, such as a cut that collapsed to a point.
            return (pline.IsValid && pline.Length >= 2.3283064365386963E-10);
        }

        /// <summary>
        /// Cuts each object with planes perpendicular to one of base_plane's in-plane axes and
        /// wraps every cut polyline as a toolpath tilted against the object. Curves and target
        /// planes are appended to the caller's trees under paths {object, layer, piece}. The planes
        /// are built once from the combined bounding box and shared by all objects.
        /// </summary>
        public static void CreateHorizontalContourPolylines(List<GeometryBase> objs, Plane base_plane, double distance, double tolerance, double tilting_weight,
                                                    bool contour_direction, ref GH_Structure<GH_Curve> total_curves, ref GH_Structure<GH_Plane> total_target_planes)
        {
            Plane planeHt = new Plane();

            // With contour_direction true, the slicing plane's normal is YAxis x ZAxis, which is
            // the base X axis; otherwise it is ZAxis x XAxis, the base Y axis. Slices therefore
            // step along base X or base Y.
            if (contour_direction) planeHt = new Plane(base_plane.Origin, base_plane.YAxis, base_plane.ZAxis);
            else planeHt = new Plane(base_plane.Origin, base_plane.ZAxis, base_plane.XAxis);

            // The first plane sits 0.5 in from the start of the box, and later planes follow every
            // distance.
            List<Plane> contourPlanes = GetContourPlanes(objs, planeHt, 0.5, distance).ToList();

            // Reused for every object and keyed by plane index; it is concurrent because the
            // parallel loop below writes to it from several threads.
            var dict = new ConcurrentDictionary<GH_Path, List<SYRONIXToolPath>>();

            for (int i = 0; i < objs.Count; i++)
            {
                // Clearing drops the previous object's slices so they are not emitted again under
                // this object's index.
                dict.Clear();

                if (objs[i] is Brep brepObj)
                {

                    Parallel.For(0, contourPlanes.Count, k =>
                    {
                        GH_Path path = new GH_Path(k);
                        Curve[] outCurves = Brep.CreateContourCurves(brepObj, contourPlanes[k]);

                        // Planes that miss the object leave no entry, so the plane indices stored
                        // in dict can have gaps.
                        if (outCurves.Length != 0)
                        {
                            var outPlines = ConvertCurvesToPolylines(outCurves, tolerance);
                            List<SYRONIXToolPath> paths = new List<SYRONIXToolPath>();
                            foreach (Polyline pline in outPlines)
                            {
                                SYRONIXToolPath toolpaths = new SYRONIXToolPath(pline, base_plane);
                                // Tilts the path's target planes against the Brep, passing the
                                // caller's weight together with fixed values 0.1 and false.
                                toolpaths.TiltToolPathsAlongBrep(brepObj, tilting_weight, 0.1, false);
                                paths.Add(toolpaths);
                            }
                            dict[path] = paths;
                        }
                    });

                    var sortedDict = new ConcurrentDictionary<GH_Path, List<SYRONIXToolPath>>();

                    int count = 0;
                    int layer = -1;
                    // Ordering by key puts the slices back in plane order, which the parallel loop
                    // did not keep.
                    foreach (var kvp in dict.OrderBy(x => x.Key))
                    {
                        List<SYRONIXToolPath> layerPaths = kvp.Value;
                        int pathCount = layerPaths.Count;

                        int layerIndex = kvp.Key.get_Dimension(0);

                        // A new layer starts whenever the piece count differs from the previous
                        // stored plane. Example: piece counts 1, 1, 2, 2, 1 give layers 0, 0, 1,
                        // 1, 2, so runs of planes that split the same way share a layer.
                        if (count != pathCount)
                        {
                            layer++;
                        }
                        count = pathCount;

                        Parallel.For(0, pathCount, j =>
                        {
                            SYRONIXToolPath toolpath = layerPaths[j];
                            if (toolpath != null)
                            {
                                GH_Path path;
                                // The parity of the original plane index decides the direction:
                                // paths on odd-indexed planes are reversed, so neighbouring passes
                                // run opposite ways. Gaps in the plane indices therefore affect
                                // which slices flip.
                                if (layerIndex % 2 == 0)
                                {
                                    path = new GH_Path(layerIndex, layer, j);
                                }
                                else
                                {
                                    path = new GH_Path(layerIndex, layer, j);
                                    toolpath.Reverse();
                                }

                                // Each (plane, layer, piece) key is built once, so each list here
                                // ends up holding one toolpath.
                                if (sortedDict.ContainsKey(path)) sortedDict[path].Add(toolpath);
                                else sortedDict[path] = new List<SYRONIXToolPath>() { toolpath };
                            }
                        });
                    }

                    // Now add the paths to total_curves and total_target_planes in the correct order
                    foreach (var kvp in sortedDict.OrderBy(x => x.Key))
                    {
                        // Dropping the plane index and prepending the object index gives {object,
                        // layer, piece}. Piece j from every plane in the same layer lands in one
                        // branch, appended in plane order.
                        var path = kvp.Key.CullFirstElement().PrependElement(i);
                        List<SYRONIXToolPath> paths = kvp.Value;
                        foreach (SYRONIXToolPath toolpath in paths)
                        {
                            // Target planes and the polyline go into the two trees under the same
                            // path, so the branches of both trees stay aligned.
                            List<Plane> toolpathPlanes = toolpath.TargetPlanes.ToList();
                            total_target_planes.AppendRange(toolpathPlanes.ConvertAll(plane => new GH_Plane(plane)), path);

                            PolylineCurve polyPlinePoint = new PolylineCurve(toolpath.ToolpathPolyline);
                            total_curves.Append(new GH_Curve(polyPlinePoint), path);
                        }
                    }
                }
                else if(objs[i] is Mesh meshObj)
                {
                    Parallel.For(0, contourPlanes.Count, k =>
                    {
                        GH_Path path = new GH_Path(k);
                        // Mesh sections come back as polylines directly, so they skip
                        // ConvertCurvesToPolylines and its point cleanup; a null result counts as
                        // no intersection.
                        Polyline[] plineObjs = Intersection.MeshPlane(meshObj, contourPlanes[k]);
                        if (plineObjs != null && plineObjs.Length != 0)
                        {
                            List<SYRONIXToolPath> paths = new List<SYRONIXToolPath>();
                            foreach (Polyline plinePoints in plineObjs)
                            {
                                SYRONIXToolPath toolpaths = new SYRONIXToolPath(plinePoints, base_plane);
                                // Same as the Brep case, but the tilt is computed against the
                                // mesh.
                                toolpaths.TiltToolPathsAlongMesh(meshObj, tilting_weight, 0.1, false);
                                paths.Add(toolpaths);
                            }
                            dict[path] = paths;
                        }
                    });

                    var sortedDict = new ConcurrentDictionary<GH_Path, List<SYRONIXToolPath>>();

                    int count = 0;
                    int layer = -1;
                    // From here, the ordering, layering, reversing and output steps repeat the
                    // Brep branch exactly.
                    foreach (var kvp in dict.OrderBy(x => x.Key))
                    {
                        List<SYRONIXToolPath> layerPaths = kvp.Value;
                        int pathCount = layerPaths.Count;

                        int layerIndex = kvp.Key.get_Dimension(0);

                        if (count != pathCount)
                        {
                            layer++;
                        }
                        count = pathCount;

                        Parallel.For(0, pathCount, j =>
                        {
                            SYRONIXToolPath toolpath = layerPaths[j];
                            if (toolpath != null)
                            {
                                GH_Path path;
                                if (layerIndex % 2 == 0)
                                {
                                    path = new GH_Path(layerIndex, layer, j);
                                }
                                else
                                {
                                    path = new GH_Path(layerIndex, layer, j);
                                    toolpath.Reverse();
                                }

                                if (sortedDict.ContainsKey(path)) sortedDict[path].Add(toolpath);
                                else sortedDict[path] = new List<SYRONIXToolPath>() { toolpath };
                            }
                        });
                    }

                    // Now add the paths to total_curves and total_target_planes in the correct order
                    foreach (var kvp in sortedDict.OrderBy(x => x.Key))
                    {
                        var path = kvp.Key.CullFirstElement().PrependElement(i);
                        List<SYRONIXToolPath> paths = kvp.Value;
                        foreach (SYRONIXToolPath toolpath in paths)
                        {
                            List<Plane> toolpathPlanes = toolpath.TargetPlanes.ToList();
                            total_target_planes.AppendRange(toolpathPlanes.ConvertAll(plane => new GH_Plane(plane)), path);

                            PolylineCurve polyPlinePoint = new PolylineCurve(toolpath.ToolpathPolyline);
                            total_curves.Append(new GH_Curve(polyPlinePoint), path);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Slices each object with planes parallel to base_plane, stepping along its Z axis, and
        /// returns plain polylines under path {object, plane index}. No toolpaths, tilting or
        /// reversing are applied.
        /// </summary>
        public static DataTree<Polyline> CreateVerticalContourPolylines(List<GeometryBase> objs, Plane base_plane, double shift_first_layer, double height, double tolerance)
        {
            DataTree<Polyline> outputPolylines = new DataTree<Polyline>();
            List<Plane> contourPlanes = GetContourPlanes(objs, base_plane, shift_first_layer, height).ToList();

            // For Breps the values are lazy sequences, so the conversion to polylines actually
            // runs when AddRange enumerates them on the calling thread.
            var dict = new ConcurrentDictionary<GH_Path, IEnumerable<Polyline>>();

            for (int i = 0; i < objs.Count; i++)
            {
                dict.Clear();

                if (objs[i] is Brep brepObj)
                {
                    Parallel.For(0, contourPlanes.Count, k =>
                    {
                        Curve[] outCurves = Brep.CreateContourCurves(brepObj, contourPlanes[k]);
                        if (outCurves.Length != 0)
                        {
                            var outPlines = ConvertCurvesToPolylines(outCurves, tolerance);
                            dict[new GH_Path(i, k)] = outPlines;
                        }
                    });

                    // Entries are copied in the dictionary's enumeration order, which is not
                    // sorted; the path keys carry the object and plane indices.
                    foreach (var kvp in dict)
                    {
                        outputPolylines.AddRange(kvp.Value, kvp.Key);
                    }
                }

                // An object is either a Brep or a Mesh, so at most one of the two blocks runs;
                // other geometry types produce nothing.
                if (objs[i] is Mesh meshObj)
                {
                    Parallel.For(0, contourPlanes.Count, k =>
                    {
                        Polyline[] plineObjs = Intersection.MeshPlane(meshObj, contourPlanes[k]);
                        if (plineObjs != null && plineObjs.Length != 0)
                        {
                            dict[new GH_Path(i, k)] = plineObjs;
                        }
                    });

                    foreach (var kvp in dict)
                    {
                        outputPolylines.AddRange(kvp.Value, kvp.Key);
                    }
                }
            }

            return outputPolylines;
        }


        /// <summary>
        /// Works face by face: lays iso-curves across each Brep face at roughly distance spacing,
        /// trims them to the face and tilts each resulting polyline along the face normal. Results
        /// are appended under {brep, face, layer, piece}.
        /// </summary>
        public static void CreateUVContourPolylines(List<Brep> brepObjs, Plane base_plane, double distance, double tolerance, double tilting_weight, bool uv_dir_flag,
                                                    ref GH_Structure<GH_Curve> total_curves, ref GH_Structure<GH_Plane> total_target_planes)
        {
            for (int i = 0; i < brepObjs.Count; i++)
            {
                for (int j = 0; j < brepObjs[i].Faces.Count; j++)
                {
                    int u, v;
                    List<Curve> isoObjs = new List<Curve>();
                    BrepFace face = brepObjs[i].Faces[j];
                    // uv_dir_flag picks the direction: true gives u = 1 and v = 0, false gives u =
                    // 0 and v = 1.
                    u = Convert.ToInt32(uv_dir_flag);
                    v = Convert.ToInt32(!uv_dir_flag);

                    Curve maxDistCurve, curve0, curve1;
                    // The iso-curves at the start and end of the u domain are opposite boundaries
                    // of the face. The longer one sets the spacing, so gaps along it stay at most
                    // about distance.
                    curve0 = face.IsoCurve(v, face.Domain(u)[0]);
                    curve1 = face.IsoCurve(v, face.Domain(u)[1]);
                    if (curve0.GetLength() > curve1.GetLength())
                        maxDistCurve = curve0;
                    else
                        maxDistCurve = curve1;
                    // Divides the curve into ceil(length / distance) equal-length segments, ends
                    // included. Example: length 10 and distance 3 give 4 segments and 5
                    // parameters, spaced 2.5 apart along the curve.
                    double[] dist = maxDistCurve.DivideByCount((int)Math.Ceiling(maxDistCurve.GetLength() / distance), true);
                    foreach (double t in dist)
                    {
                        // Each parameter from the edge curve becomes the constant parameter of a
                        // new iso-curve running in the other direction.
                        isoObjs.Add(face.IsoCurve(u, t));
                    }

                    // Created fresh for each face, so unlike the object loops above it needs no
                    // clearing.
                    var dict = new ConcurrentDictionary<GH_Path, List<SYRONIXToolPath>>();

                    Parallel.For(0, isoObjs.Count, k =>
                    {
                        var path = new GH_Path(k);
                        Curve[] outCurves;
                        Point3d[] intx_pts;
                        // The intersection uses the active document's absolute tolerance rather
                        // than the tolerance argument, which only governs polyline conversion.
                        double tolernace = RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;
                        // The overlap curves are the parts of the iso-curve lying on the face, so
                        // portions in trimmed-away regions drop out.
                        Intersection.CurveBrepFace(isoObjs[k], face, tolernace, out outCurves, out intx_pts);
                        if (outCurves.Length != 0)
                        {
                            var outPlines = ConvertCurvesToPolylines(outCurves, tolerance);
                            List<SYRONIXToolPath> paths = new List<SYRONIXToolPath>();
                            foreach (var pline in outPlines)
                            {
                                SYRONIXToolPath toolpaths = new SYRONIXToolPath(pline, base_plane);                           
                                // The tilt is derived from the face normal, scaled by the caller's
                                // weight.
                                toolpaths.TiltToolPathsAlongBrepFaceNormal(face, tilting_weight);
                                paths.Add(toolpaths);
                            }
                            dict[path] = paths;
                        }
                    });                

                    var sortedDict = new ConcurrentDictionary<GH_Path, List<SYRONIXToolPath>>();

                    int count = 0;
                    int layer = -1;
                    // The layering, odd-index reversal and ordering below match the horizontal
                    // routine, with the iso-curve index in place of the plane index.
                    foreach (var kvp in dict.OrderBy(x => x.Key))
                    {
                        List<SYRONIXToolPath> layerPaths = kvp.Value;
                        int pathCount = layerPaths.Count;

                        int layerIndex = kvp.Key.get_Dimension(0);

                        if (count != pathCount)
                        {
                            layer++;
                        }
                        count = pathCount;

                        Parallel.For(0, pathCount, k =>
                        {
                            SYRONIXToolPath toolpath = layerPaths[k];
                            if (toolpath != null)
                            {
                                GH_Path path;
                                if (layerIndex % 2 == 0)
                                {
                                    path = new GH_Path(layerIndex, layer, k);
                                }
                                else
                                {
                                    path = new GH_Path(layerIndex, layer, k);
                                    toolpath.Reverse();
                                }

                                if (sortedDict.ContainsKey(path)) sortedDict[path].Add(toolpath);
                                else sortedDict[path] = new List<SYRONIXToolPath>() { toolpath };
                            }
                        });
                    }

                    // Now add the paths to total_curves and total_target_planes in the correct order
                    foreach (var kvp in sortedDict.OrderBy(x => x.Key))
                    {
                        // The path becomes {brep, face, layer, piece}, so each face's toolpaths
                        // stay in their own branches.
                        var path = kvp.Key.CullFirstElement().PrependElement(j).PrependElement(i);
                        List<SYRONIXToolPath> paths = kvp.Value;
                        foreach (SYRONIXToolPath toolpath in paths)
                        {
                            List<Plane> toolpathPlanes = toolpath.TargetPlanes.ToList();
                            total_target_planes.AppendRange(toolpathPlanes.ConvertAll(plane => new GH_Plane(plane)), path);

                            PolylineCurve polyPlinePoint = new PolylineCurve(toolpath.ToolpathPolyline);
                            total_curves.Append(new GH_Curve(polyPlinePoint), path);
                        }
                    }
                }
            }
        }

    }
}
