using Grasshopper;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.Collections;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SYRONIX.GH.Goos;

namespace SYRONIX.GH.ToolPathHelper
{
    public static class Offset
    {
        /// <summary>
        /// Passed as the second ClipperOffset argument, which is the arc tolerance in integer
        /// units. With INT_SHRINK = 1e-06, 25000 units equal 0.025 model units of allowed deviation
        /// on rounded joins and ends.
        /// </summary>
        private static double scale = 25 * 1000;
        /// <summary>
        /// Model units per Clipper integer unit. Every ToPath and ToPolyline, and every Execute
        /// offset, is divided or multiplied by this same value so that offsets and coordinates stay
        /// in one unit system. For example, an offset of -0.5 becomes -500000.
        /// </summary>
        private const double INT_SHRINK = 1e-06;

        /// <summary>
        /// Walks a Clipper PolyNode and all its descendants depth-first, yielding each parent
        /// before its children. The root itself is yielded first.
        /// </summary>
        public static IEnumerable<PolyNode> PolyNodeIterator(this PolyNode node)
        {
            yield return node;
            foreach (var childPolynode in node.Childs)
            {
                foreach (var allChilds in PolyNodeIterator(childPolynode))
                    yield return allChilds;
            }
        }

        /// <summary>
        /// Builds roughing passes for each object. It slices the object into layers, offsets each
        /// layer inward until nothing is left, links consecutive passes, and turns every pass into
        /// target planes. Results are appended to the three ref trees. The object index i is the
        /// first path element, and the layer index j is the second.
        /// </summary>
        public static void CreateShells_Roughing
        (
            List<GeometryBase> objs,
            List<Plane> base_lift_planes,
            double setback, 
            double width,
            double shift_first_layer,
            double height,
            double tolerance, 
            bool isUpCutDir,
            ref DataTree<Polyline> total_contour_plines, 
            ref GH_Structure<GH_Plane> total_target_planes,
            ref GH_Structure<GH_Curve> boundary_contoure_Cvs
        )
        {
            for (int i = 0; i < objs.Count; i ++)
            {
                // When there are fewer lift planes than objects, the last plane is reused for the
                // remaining objects. An empty list makes the index -1 and throws.
                Plane base_lift_plane = base_lift_planes[Math.Min(i, base_lift_planes.Count - 1)];
                List<Plane> contour_planes = Contour.GetContourPlanes(new List<GeometryBase>() { objs[i] }, base_lift_plane, shift_first_layer, height).ToList();
                // The contour planes are reversed before indexing, so layer j counts from the end
                // of the list that GetContourPlanes returned.
                contour_planes.Reverse();
                ConcurrentDictionary<GH_Path, List<Polyline>> contour_plines_concurrent = new ConcurrentDictionary<GH_Path, List<Polyline>>();

                if (objs[i] is Brep brep)
                {
                    ConcurrentDictionary<GH_Path, List<Curve>> boundary_cvs_concurrent = new ConcurrentDictionary<GH_Path, List<Curve>>();
                    // Layers are sliced in parallel. Each writes only its own path keys into the
                    // concurrent dictionaries, and ordering is restored later by sorting the keys.
                    Parallel.For(0, contour_planes.Count, j =>
                    {
                        Curve[] intCvs = Brep.CreateContourCurves(brep, contour_planes[j]);
                        if (intCvs.Length != 0)
                        {
                            GH_Path hp_pattern_path = new GH_Path(new int[] { i, j });
                            Offset.Offset_for_Roughing(intCvs, contour_planes[j], tolerance, width, setback,
                                hp_pattern_path, isUpCutDir, ref contour_plines_concurrent);
                            
                            // Layers without section curves store nothing here.
                            boundary_cvs_concurrent[hp_pattern_path] = intCvs.ToList();
                        }
                    });
                    
                    // Merges the passes into the caller's tree and also returns them as a separate
                    // tree that the linking steps below edit.
                    var total_contour_plines_temp = GroupTotalPlines(contour_plines_concurrent, ref total_contour_plines);
                    ConcurrentDictionary<GH_Path, GH_Plane[]> target_planes_concurrent = new ConcurrentDictionary<GH_Path, GH_Plane[]>();
                    foreach (var kvp in boundary_cvs_concurrent)
                    {
                        boundary_contoure_Cvs.AppendRange(kvp.Value.ConvertAll(p => new GH_Curve(p)), kvp.Key);
                    }
                    
                    // Links each branch to the next one. The last branch has no successor and is
                    // handled after the loop.
                    for (int i_branch = 0; i_branch < total_contour_plines_temp.Paths.Count-1; i_branch++)
                    {
                        var current_plines = total_contour_plines_temp.Branch(total_contour_plines_temp.Paths[i_branch]);
                        var next_plines = total_contour_plines_temp.Branch(total_contour_plines_temp.Paths[i_branch + 1]);
                        
                        // Let's start the Start point and End point of the neighbor toolpath to determine if the connection is necessary
                        var current_end_pt =
                            current_plines[current_plines.Count - 1].Last + base_lift_plane.ZAxis * height;
                        // The vertical lift is the layer gap plus one layer height. Between layers
                        // 3 and 3 this is 1 * height, and from layer 3 to 4 it is 2 * height,
                        // measured along the lift plane normal.
                        var next_start_value = (total_contour_plines_temp.Paths[i_branch + 1].get_Dimension(1) - 
                                                total_contour_plines_temp.Paths[i_branch].get_Dimension(1) + 1) * height;
                        var next_start_pt = next_plines[0][0] + base_lift_plane.ZAxis * next_start_value;
                        // If the two toolpath has different height, we have to see if we should conect them, the criteria is to see if the connected lines intersect the toolpath
                        if (total_contour_plines_temp.Paths[i_branch].get_Dimension(1) != 0)
                        {
                            // If they are the same layer
                            PolylineCurve connecting_line = new PolylineCurve(new Point3d[] {current_end_pt, next_start_pt});
                            // Layer index minus one selects the boundary curves of the layer above,
                            // where the lifted link runs; a layer without section curves has none.
                            var boundary_cs = boundary_cvs_concurrent.TryGetValue(new GH_Path(new int[] { i, total_contour_plines_temp.Paths[i_branch].get_Dimension(1) - 1 }), out var layer_cs) ? layer_cs : new List<Curve>();
                            int isCut_num = 0;
                            foreach (var boundary_c in boundary_cs)
                            {
                                isCut_num += Intersection.CurveCurve(boundary_c, connecting_line, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance).Count;
                            }

                            // More than one crossing with the section boundary counts as cutting
                            // through material, so both ends drop to the lift plane instead. One
                            // crossing or none allows the direct lifted link.
                            if (isCut_num > 1)
                            {
                                // Points are appended to the polylines stored in the tree, so
                                // these edits change the passes already merged into
                                // total_contour_plines.
                                current_plines[current_plines.Count - 1].Add(base_lift_plane.ClosestPoint(current_plines[current_plines.Count - 1].Last));
                                next_plines[0].Insert(0, base_lift_plane.ClosestPoint(next_plines[0][0]));
                            }
                            else
                            {
                                current_plines[current_plines.Count - 1].Add(current_end_pt);
                                next_plines[0].Insert(0, next_start_pt);
                            }
                        }
                        else
                        {
                            current_plines[current_plines.Count - 1].Add(current_end_pt);
                            next_plines[0].Insert(0, next_start_pt);
                        }
                    }
                    // The first and the last
                    total_contour_plines_temp.Branch(0)[0].Insert(0, base_lift_plane.ClosestPoint(total_contour_plines_temp.Branch(0)[0].First));
                    total_contour_plines_temp.Branch(total_contour_plines_temp.Paths.Count-1)
                        [total_contour_plines_temp.Branch(total_contour_plines_temp.Paths.Count-1).Count-1].Add(
                            base_lift_plane.ClosestPoint(total_contour_plines_temp.Branch(total_contour_plines_temp.Paths.Count-1)
                                [total_contour_plines_temp.Branch(total_contour_plines_temp.Paths.Count-1).Count-1].Last));
                    
                    // Get the target planes, connecting the toolpaths of the same branch
                    Parallel.ForEach(total_contour_plines_temp.Paths, n =>
                    {
                        // Each branch uses the boundary curves at its own layer index. The
                        // parallel loop reads this dictionary and never writes it.
                        List<Curve> boundary_cs = boundary_cvs_concurrent[new GH_Path(new int[] { i, n.get_Dimension(1) })];
                        for (int i_pline = 0; i_pline < total_contour_plines_temp.Branch(n).Count; i_pline++)
                        {
                            Polyline current_pline = total_contour_plines_temp.Branch(n)[i_pline];
                            if (i_pline != total_contour_plines_temp.Branch(n).Count - 1)
                            {
                                Polyline next_pline = total_contour_plines_temp.Branch(n)[i_pline + 1];
                                PolylineCurve connecting_line = new PolylineCurve(new Point3d[] {current_pline[current_pline.Count - 1], next_pline[0]});
                                int isCut_num = 0;
                                foreach (var boundary_c in boundary_cs)
                                {
                                    isCut_num += Intersection.CurveCurve(boundary_c, connecting_line, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance).Count;
                                }

                                // Inside one branch any crossing of the boundary causes a retract
                                // to the lift plane. Between branches the limit is more than one
                                // crossing.
                                if (isCut_num > 0)
                                {
                                    current_pline.Add(base_lift_plane.ClosestPoint(current_pline[current_pline.Count - 1]));
                                    next_pline.Insert(0, base_lift_plane.ClosestPoint(next_pline[0]));
                                }
                            }

                            SYRONIXToolPath target_planes = new SYRONIXToolPath(current_pline, base_lift_plane);
                            // The pass index is appended to the branch path so every polyline
                            // keeps its own list of target planes.
                            target_planes_concurrent[n.AppendElement(i_pline)] = Array.ConvertAll(target_planes.TargetPlanes, p => new GH_Plane(p));
                        }
                    });

                    // The parallel loop fills the dictionary in random order, so it is sorted
                    // before appending to keep the output tree in path order.
                    foreach (var kvp in target_planes_concurrent.OrderBy(p => p.Key))
                    {
                        total_target_planes.AppendRange(kvp.Value, kvp.Key);
                    }
                }
                else if (objs[i] is Mesh mesh)
                {
                    ConcurrentDictionary<GH_Path, List<PolylineCurve>> boundary_cvs_concurrent = new ConcurrentDictionary<GH_Path, List<PolylineCurve>>();
                    Parallel.For(0, contour_planes.Count, j =>
                    {
                        Polyline[] meshIntCvs = Rhino.Geometry.Intersect.Intersection.MeshPlane(mesh, contour_planes[j]);
                        if (meshIntCvs != null && meshIntCvs.Length != 0)
                        {
                            GH_Path hp_pattern_path = new GH_Path(new int[] { i, j });
                            Offset.Offset_for_Roughing(meshIntCvs.ToList().ConvertAll(p => p.ToPolylineCurve()), contour_planes[j], tolerance, width, setback,
                                hp_pattern_path, isUpCutDir, ref contour_plines_concurrent);
                            
                            boundary_cvs_concurrent[hp_pattern_path] = meshIntCvs.ToList().ConvertAll(p => p.ToPolylineCurve());
                        }
                    });
                    
                    var total_contour_plines_temp = GroupTotalPlines(contour_plines_concurrent, ref total_contour_plines);
                    ConcurrentDictionary<GH_Path, GH_Plane[]> target_planes_concurrent = new ConcurrentDictionary<GH_Path, GH_Plane[]>();
                    foreach (var kvp in boundary_cvs_concurrent)
                    {
                        boundary_contoure_Cvs.AppendRange(kvp.Value.ConvertAll(p => new GH_Curve(p)), kvp.Key);
                    }
                    
                    for (int i_branch = 0; i_branch < total_contour_plines_temp.Paths.Count-1; i_branch++)
                    {
                        var current_plines = total_contour_plines_temp.Branch(total_contour_plines_temp.Paths[i_branch]);
                        var next_plines = total_contour_plines_temp.Branch(total_contour_plines_temp.Paths[i_branch + 1]);
                        
                        // Let's start the Start point and End point of the neighbor toolpath to determine if the connection is necessary
                        var current_end_pt =
                            current_plines[current_plines.Count - 1].Last + base_lift_plane.ZAxis * height;
                        var next_start_value = (total_contour_plines_temp.Paths[i_branch + 1].get_Dimension(1) - 
                                                total_contour_plines_temp.Paths[i_branch].get_Dimension(1) + 1) * height;
                        var next_start_pt = next_plines[0].First + base_lift_plane.ZAxis * next_start_value;
                        // If the two toolpath has different height, we have to see if we should conect them, the criteria is to see if the connected lines intersect the toolpath
                        PolylineCurve connecting_line = new PolylineCurve(new Point3d[] {current_end_pt, next_start_pt});
                        // Boundary tests run only between branches on the same non-zero layer.
                        // Across layers, the link is always lifted directly.
                        if (total_contour_plines_temp.Paths[i_branch].get_Dimension(1) != 0 && 
                            total_contour_plines_temp.Paths[i_branch].get_Dimension(1) == total_contour_plines_temp.Paths[i_branch+1].get_Dimension(1))
                        {
                            // If they are the same layer
                            var boundary_cs = boundary_cvs_concurrent.TryGetValue(new GH_Path(new int[] { i,
                                total_contour_plines_temp.Paths[i_branch].get_Dimension(1) - 1 }), out var layer_cs) ? layer_cs : new List<PolylineCurve>();
                            int isCut_num = 0;
                            foreach (var boundary_c in boundary_cs)
                            {
                                isCut_num += Intersection.CurveCurve(boundary_c, connecting_line, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance).Count;
                            }

                            if (isCut_num > 1)
                            {
                                current_plines[current_plines.Count - 1].Add(base_lift_plane.ClosestPoint(current_plines[current_plines.Count - 1].Last));
                                next_plines[0].Insert(0, base_lift_plane.ClosestPoint(next_plines[0].First));
                            }
                            else
                            {
                                current_plines[current_plines.Count - 1].Add(current_end_pt);
                                next_plines[0].Insert(0, next_start_pt);
                            }
                        }
                        else
                        {
                            current_plines[current_plines.Count - 1].Add(current_end_pt);
                            next_plines[0].Insert(0, next_start_pt);
                        }
                    }
                    // The first and the last
                    total_contour_plines_temp.Branch(0)[0].Insert(0, base_lift_plane.ClosestPoint(total_contour_plines_temp.Branch(0)[0].First));
                    total_contour_plines_temp.Branch(total_contour_plines_temp.Paths.Count-1)
                        [total_contour_plines_temp.Branch(total_contour_plines_temp.Paths.Count-1).Count-1].Add(
                            base_lift_plane.ClosestPoint(total_contour_plines_temp.Branch(total_contour_plines_temp.Paths.Count-1)
                                [total_contour_plines_temp.Branch(total_contour_plines_temp.Paths.Count-1).Count-1].Last));
                    
                    // Get the target planes, connecting the toolpaths of the same branch
                    Parallel.ForEach(total_contour_plines_temp.Paths, n =>
                    {
                        List<PolylineCurve> boundary_cs = boundary_cvs_concurrent[new GH_Path(new int[] { i, n.get_Dimension(1) })];
                        for (int i_pline = 0; i_pline < total_contour_plines_temp.Branch(n).Count; i_pline++)
                        {
                            Polyline current_pline = total_contour_plines_temp.Branch(n)[i_pline];
                            if (i_pline != total_contour_plines_temp.Branch(n).Count - 1)
                            {
                                Polyline next_pline = total_contour_plines_temp.Branch(n)[i_pline + 1];
                                PolylineCurve connecting_line = new PolylineCurve(new Point3d[] {current_pline.Last, next_pline.First});
                                int isCut_num = 0;
                                foreach (var boundary_c in boundary_cs)
                                {
                                    isCut_num += Intersection.CurveCurve(boundary_c, connecting_line, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance).Count;
                                }

                                if (isCut_num > 0)
                                {
                                    current_pline.Add(base_lift_plane.ClosestPoint(current_pline.Last));
                                    next_pline.Insert(0, base_lift_plane.ClosestPoint(next_pline.First));
                                }
                            }

                            SYRONIXToolPath target_planes = new SYRONIXToolPath(current_pline, base_lift_plane);
                            target_planes_concurrent[n.AppendElement(i_pline)] = Array.ConvertAll(target_planes.TargetPlanes, p => new GH_Plane(p));
                        }
                    });

                    foreach (var kvp in target_planes_concurrent.OrderBy(p => p.Key))
                    {
                        total_target_planes.AppendRange(kvp.Value, kvp.Key);
                    }
                }
            }
        }

        /// <summary>
        /// Offsets each stored section's PolyTree inward into infill rings, in parallel over the
        /// input branches. The contour's ConPl_idx is appended to the branch path. The results are
        /// merged, in path order, into both output trees.
        /// </summary>
        public static void CreateOffsetInfill(GH_Structure<GH_SYRONIX_Contour> iGcontour, double width, bool isUpCutDir, ref DataTree<Polyline> total_contour_plines, ref GH_Structure<GH_DepositionToolPath> deposition_toolpaths)
        {
            ConcurrentDictionary<GH_Path, List<DepositionToolPath>> contour_hole_toolpaths_concurrent =
                new ConcurrentDictionary<GH_Path, List<DepositionToolPath>>();
            // generate the contour planes and path for the tree
            Parallel.For(0, iGcontour.Paths.Count, i =>
            {
                for (int j = 0; j < iGcontour.get_DataList(i).Count; j++)
                {
                    // get the plane of this section from the previous step
                    Plane constPlane = iGcontour.get_DataList(i)[j].Value.ConstPlane;
                    PolyTree pts = iGcontour.get_DataList(i)[j].Value.PolyTree;
                    // construct the path by the structure path
                    var path = iGcontour.Paths[i].AppendElement(iGcontour.get_DataList(i)[j].Value.ConPl_idx);
                    // Prepare the path for infill contour
                    var pathInfill = new GH_Path(path);
                    // offset for toolpaths and add the results to the dictionary
                    Offset.Offset_for_infill(pts, constPlane, width, pathInfill, isUpCutDir, ref contour_hole_toolpaths_concurrent);
                }
            });
            
            // contour_hole_toolpaths_concurrent contains the toolpaths of all infill contour
            GroupTotalPlines(contour_hole_toolpaths_concurrent, ref total_contour_plines, ref deposition_toolpaths);
        }

        /// <summary>
        /// Slices all objects with one shared set of planes, then offsets each section inward into
        /// shell_number shells. It adds seams, wipes and tilt, and gathers the section data in
        /// syronix_shell_data.
        /// </summary>
        public static void CreateShells_SolidSlicing
        (
            List<GeometryBase> objs, 
            Plane base_plane, 
            double setback, 
            int shell_number, 
            double width, 
            double shift_first_layer, 
            double height, 
            double tolerance, 
            double tilting_weight,
            double wipe_distance,
            int partition, 
            int order_of_partition, 
            ref DataTree<Polyline> total_contour_plines,
            ref GH_Structure<GH_DepositionToolPath> deposition_toolpaths, 
            ref GH_SYRONIX_ShellData syronix_shell_data,
            int seam_num = 1, double seam_control = 0.0
        )
        {
            // To generate the layers
            List<Plane> contour_planes_base = Contour.GetContourPlanes(objs, base_plane, shift_first_layer, height).ToList();
            
            // partition = 1 is the common condition, we define 0 as the suitable init value here, according to right-hand rule

            order_of_partition %= partition;

            // Only the planes belonging to the chosen partition are sliced.
            List<Plane> target_planes = Contour.GetSubContourPlanes(contour_planes_base, partition, order_of_partition);
            
            for (int i = 0; i < objs.Count; i ++)
            {
                ConcurrentDictionary<GH_Path, List<DepositionToolPath>> contour_hole_toolpaths_concurrent =
                    new ConcurrentDictionary<GH_Path, List<DepositionToolPath>>();
                ConcurrentDictionary<GH_Path, GH_SYRONIX_Contour> syronix_contourdata_concurrent =
                    new ConcurrentDictionary<GH_Path, GH_SYRONIX_Contour>();
                
                Parallel.For(0, target_planes.Count, j =>
                {
                    Plane cutting_plane = target_planes[j];
                    // construct the path by the structure path
                    GH_Path path = new GH_Path(new int[]{i, j});
                    // Current SectionTargetPts cutted by current plane
                    double current_shift_seam = j % seam_num * (1.0 / seam_num) + seam_control;
                    Offset.Offset_for_SolidSlicing(objs[i], cutting_plane, tolerance, width, setback, shell_number,
                        tilting_weight, path, wipe_distance, 
                        current_shift_seam, order_of_partition,
                        ref contour_hole_toolpaths_concurrent, ref syronix_contourdata_concurrent);
                });
                
                // Add the data for SYRONIXShellData
                SetSyronixShellData(syronix_contourdata_concurrent, ref syronix_shell_data);
                
                // Sorting by key places, for each layer, outer contours (element 0) before holes
                // (element 1), and shells in ascending order within each.
                var sortedPlanesAndPlines = contour_hole_toolpaths_concurrent.OrderBy(p => p.Key);
                DataTree<DepositionToolPath> DepositionToolPaths = new DataTree<DepositionToolPath>();
                foreach (KeyValuePair<GH_Path, List<DepositionToolPath>> kvp in sortedPlanesAndPlines)
                {
                    List<DepositionToolPath> value = kvp.Value;
                    GH_Path key = kvp.Key;
                    for (int i_ = 0; i_ < value.Count; i_++)
                    {
                        // The outcome of Polyline is only for Pattern Gen and Pattern Evaluation!!!
                        total_contour_plines.Add(value[i_].ToolpathPolyline,
                            key.CullElement().AppendElement(i_));
                        
                        // An important caractéristique that is also applied to corn_serpentine and rectilinear:
                        // For the same key, the list is arranged from inner to outer
                        DepositionToolPaths.Add(value[i_], key.CullElement().AppendElement(i_));
                    }
                }

                // To convert the offset path to GH_DepositionToolPath
                foreach (var path in DepositionToolPaths.Paths)
                {
                    for (int i_path = 0; i_path < DepositionToolPaths.Branch(path).Count; i_path++)
                    {
                        var toolpath = DepositionToolPaths.Branch(path)[i_path];
                        // The final path is the tree path plus the item index, so every toolpath
                        // gets a branch of its own.
                        deposition_toolpaths.Append(new GH_DepositionToolPath(toolpath),
                            path.AppendElement(i_path));
                    }
                }
            }
        }
        
        /// <summary>
        /// Like solid slicing, but the contours are offset outward on both sides as lines rather
        /// than filled inward. This variant has no setback and no seam count, and it carries no
        /// shell data.
        /// </summary>
        public static void CreateShells_SurfaceSlicing
        (
            List<GeometryBase> objs, 
            Plane base_plane, 
            int shell_number, 
            double width, 
            double shift_first_layer, 
            double height, 
            double tolerance,
            double tilting_weight, 
            double wipe_distance, 
            int partition, 
            int order_of_partition, 
            int sub_partition, 
            EndType end_fillet_type,
            ref DataTree<Polyline> total_contour_plines,
            ref GH_Structure<GH_DepositionToolPath> deposition_toolpaths, 
            double seam_control = 0.0
        )
        {
            List<Plane> contour_planes_base = Contour.GetContourPlanes(objs, base_plane, shift_first_layer, height).ToList();
            // To get the target planes for surface slicing
            order_of_partition %= partition;
            List<Plane> target_planes = Contour.GetSubContourPlanes(contour_planes_base, partition, order_of_partition);
            
            for (int i = 0; i < objs.Count; i++)
            {
                ConcurrentDictionary<GH_Path, List<DepositionToolPath>> contour_hole_toolpaths_concurrent =
                    new ConcurrentDictionary<GH_Path, List<DepositionToolPath>>();
                Parallel.For(0, target_planes.Count, j =>
                {
                    Plane cutting_plane = target_planes[j];
                    // construct the path by the structure path
                    GH_Path path = new GH_Path(new int[]{i, j});
                    Offset.Offset_for_SurfaceSlicing(objs[i], cutting_plane, tolerance, width, shell_number, 
                    tilting_weight, path, wipe_distance, seam_control, order_of_partition, end_fillet_type, ref contour_hole_toolpaths_concurrent);
                });
            
                var sortedPlanesAndPlines = contour_hole_toolpaths_concurrent.OrderBy(p => p.Key);
                DataTree<DepositionToolPath> DepositionToolPaths = new DataTree<DepositionToolPath>();
                foreach (KeyValuePair<GH_Path, List<DepositionToolPath>> kvp in sortedPlanesAndPlines)
                {
                    List<DepositionToolPath> value = kvp.Value;
                    GH_Path key = kvp.Key;
                    for (int i_ = 0; i_ < value.Count; i_++)
                    {
                        // The outcome of Polyline is only for Pattern Gen and Pattern Evaluation!!!
                        total_contour_plines.Add(value[i_].ToolpathPolyline,
                            key.CullElement().AppendElement(i_));
                        
                        // An important caractéristique that is also applied to corn_serpentine and rectilinear:
                        // For the same key, the list is arranged from inner to outer
                        DepositionToolPaths.Add(value[i_], key.CullElement().AppendElement(i_));
                    }
                }
                
                foreach (GH_Path path in DepositionToolPaths.Paths)
                {
                    for (int i_path = 0; i_path < DepositionToolPaths.Branch(path).Count; i_path++)
                    {
                        var toolpath = DepositionToolPaths.Branch(path)[i_path];
                        deposition_toolpaths.Append(new GH_DepositionToolPath(toolpath),
                            path.AppendElement(i_path));
                    }
                }
            }
        }
        
        // Merge the contour plines of one base plane and add them to the main tree
        public static DataTree<Polyline> GroupTotalPlines
        (
            ConcurrentDictionary<GH_Path, List<Polyline>> contour_hole_plines_concurrent,
            ref DataTree<Polyline> total_contour_plines)
        {
            var contour_hole_plines = new DataTree<Polyline>();
            var sortedPlanesAndPlines = contour_hole_plines_concurrent.OrderBy(p => p.Key);

            // compound all the contour polylines and their path into a GH tree
            foreach (KeyValuePair<GH_Path, List<Polyline>> kvp in sortedPlanesAndPlines)
            {
                List<Polyline> value = kvp.Value;
                GH_Path key = kvp.Key;

                for (int i = 0; i < value.Count; i++)
                {
                    // Dropping the last path element (the offset count) puts all rings of one
                    // layer and kind in one branch. Because the keys are sorted, they arrive in
                    // ascending offset order.
                    contour_hole_plines.Add(value[i], key.CullElement().AppendElement(i));
                }
            }

            total_contour_plines.MergeTree(contour_hole_plines);

            return contour_hole_plines;
        }
        
        /// <summary>
        /// Adds toolpaths and their polylines to both trees under the same culled paths. Afterwards
        /// every branch of deposition_toolpaths is grafted, so each item ends up on its own path.
        /// </summary>
        public static void GroupTotalPlines
        (
            ConcurrentDictionary<GH_Path, List<DepositionToolPath>> contour_hole_toolpaths_concurrent,
            ref DataTree<Polyline> total_contour_plines, 
            ref GH_Structure<GH_DepositionToolPath> deposition_toolpaths
        )
        {
            var sortedPlanesAndPlines = contour_hole_toolpaths_concurrent.OrderBy(p => p.Key);
            
            foreach (KeyValuePair<GH_Path, List<DepositionToolPath>> kvp in sortedPlanesAndPlines)
            {
                List<DepositionToolPath> value = kvp.Value;
                GH_Path key = kvp.Key;
                for (int i = 0; i < value.Count; i++)
                {
                    total_contour_plines.Add(value[i].ToolpathPolyline, key.CullElement().AppendElement(i));
                    deposition_toolpaths.Append(new GH_DepositionToolPath(value[i]),
                        key.CullElement().AppendElement(i));
                }
            }

            // Grafting applies to the whole structure, including branches that were already in it
            // before this call.
            deposition_toolpaths.Graft(GH_GraftMode.GraftAll);
        }

        // Conbine the dictionary from Offset_for_SolidSlicing into DataTree
        public static void SetSyronixShellData(ConcurrentDictionary<GH_Path, GH_SYRONIX_Contour> syronix_contourdata_concurrent, ref GH_SYRONIX_ShellData syronix_shell_data)
        {
            var sortedPlanesAndPlines = syronix_contourdata_concurrent.OrderBy(p => p.Key);
            
            foreach (KeyValuePair<GH_Path, GH_SYRONIX_Contour> kvp in sortedPlanesAndPlines)
            {
                syronix_shell_data.Value.SYRONIXContourData.Append(kvp.Value,
                    kvp.Key.CullElement());
            }
        }


        /// <summary>
        /// Earlier variant of solid-slicing offsets that stores plain polylines without seams,
        /// wipes or tilting.
        /// </summary>
        public static void Offset_for_SolidSlicing_Obsolete
        (
            IEnumerable<Curve> contour_curves, Plane cutting_plane, double tolerance, 
            double width, double setback,
            int shell_number, GH_Path structure_path, ref ConcurrentDictionary<GH_Path, List<Polyline>> contour_hole_plines_concurrent,
            ref ConcurrentDictionary<GH_Path, GH_SYRONIX_Contour> syronix_contourdata_concurrent
        )
        {
            IEnumerable<Polyline> contour_plines = Contour.ConvertCurvesToPolylines(contour_curves, tolerance);
            ClipperOffset offseter = new ClipperOffset(2, scale);
            List<List<IntPoint>> contour_paths = new List<List<IntPoint>>();
            // Convert each contour to the right format for offsetting
            foreach (Polyline contour in contour_plines)
            {
                contour_paths.Add(ToPath(contour, cutting_plane));
            }
            offseter.AddPaths(contour_paths, JoinType.jtMiter, EndType.etClosedPolygon);
            
            var polyTree = new PolyTree();
            // Get offsets of ith shell from 0 to specific number
            int total_contour_pt_counts = 0;
            for (int i = 0; i < shell_number; i++)
            {
                // Shell i sits at setback + i * width inside the section. With setback 1 and width
                // 2, the shells are at -1, -3 and -5.
                double offset = -1 * setback - i * width;
                // The PolyTree is overwritten on each pass, so the contour data keeps only the
                // last shell's tree.
                offseter.Execute(ref polyTree, offset / INT_SHRINK);
            
                // Convert offsetted path back to rhino lines
                List<Polyline> holes_offsetted = new List<Polyline>();
                List<Polyline> contours_offsetted = new List<Polyline>();
        
                foreach(var node in ClipperHelper.Iterator(polyTree))
                {
                    if (node.Contour.Count == 0) continue;
            
                    Polyline polyline = ToPolyline(node.Contour, cutting_plane, !node.IsOpen); 
                    
                    // Match the output contours with the polylines from the curves
                    if (!node.IsHole)
                    {
                        contours_offsetted.Add(polyline);
                    }
                    else
                    {
                        holes_offsetted.Add(polyline);
                    }
                }
                // to share the data for the moment
                contour_hole_plines_concurrent[structure_path.AppendElement(0).AppendElement(i)] = contours_offsetted;
                contour_hole_plines_concurrent[structure_path.AppendElement(1).AppendElement(i)] = holes_offsetted;

                // This counts polylines, not points, despite the field name it feeds.
                total_contour_pt_counts += contours_offsetted.Count + holes_offsetted.Count;
            }
            
            SYRONIXContour syronix_contourdata = new SYRONIXContour()
            {
                PolyTree = polyTree,
                ConstPlane = cutting_plane,
                SectionTargetPts_Counts = total_contour_pt_counts,
                ConPl_idx = structure_path.get_Dimension(1)
            };
                    
            syronix_contourdata_concurrent[structure_path] = new GH_SYRONIX_Contour(syronix_contourdata);
        }

        /// <summary>
        /// Slices one object with one plane and offsets the section into shell_number inward
        /// shells. Each ring becomes a toolpath with a seam, an optional wipe and tilted targets,
        /// stored under path + kind + shell index. Objects that are neither Brep nor Mesh, and
        /// empty sections, add nothing.
        /// </summary>
        public static void Offset_for_SolidSlicing(GeometryBase obj, Plane cutting_plane, double tolerance,
            double width, double setback,
            int shell_number, double tilting_weight,
            GH_Path structure_path, double wipe_distance, double shift_seam, int order_of_partition,
            ref ConcurrentDictionary<GH_Path, List<DepositionToolPath>> contour_hole_toolpaths_concurrent,
            ref ConcurrentDictionary<GH_Path, GH_SYRONIX_Contour> syronix_contourdata_concurrent)
        {
            // if it is a brep, SolidSlicing and SurfaceSlicing
            if (obj is Brep brep)
            {
                Curve[] curves = Brep.CreateContourCurves(brep, cutting_plane);
                if (curves.Length != 0)
                {
                    IEnumerable<Polyline> contour_plines =
                        Contour.ConvertCurvesToPolylines(curves, tolerance);
                    ClipperOffset offseter = new ClipperOffset(2, scale);
                    List<List<IntPoint>> contour_paths = new List<List<IntPoint>>();
                    // Convert each contour to the right format for offsetting
                    foreach (Polyline contour in contour_plines)
                    {
                        contour_paths.Add(ToPath(contour, cutting_plane));
                    }

                    // Miter joins keep sharp corners. The miter limit of 2 bevels corners whose
                    // miter would reach past twice the offset distance.
                    offseter.AddPaths(contour_paths, JoinType.jtMiter, EndType.etClosedPolygon);

                    var polyTree = new PolyTree();
                    // Get offsets of ith shell from 0 to specific number
                    int total_contour_pt_counts = 0;
                    for (int i = 0; i < shell_number; i++)
                    {
                        double offset = -1 * setback - i * width;
                        // Each Execute starts from the original section, not from the previous
                        // shell, so shell distances do not accumulate rounding.
                        offseter.Execute(ref polyTree, offset / INT_SHRINK);

                        // Convert offsetted path back to rhino lines
                        List<DepositionToolPath> holes_offsetted = new List<DepositionToolPath>();
                        List<DepositionToolPath> contours_offsetted = new List<DepositionToolPath>();

                        foreach (var node in ClipperHelper.Iterator(polyTree))
                        {
                            if (node.Contour.Count == 0) continue;

                            Polyline polyline = ToPolyline(node.Contour, cutting_plane, !node.IsOpen);
                            
                            // The seam is moved before the toolpath is built, so wipe moves and
                            // target planes follow the new start.
                            ChangeSeam(polyline, shift_seam);
                            
                            // To transfer the form of polyline to carriersection
                            DepositionToolPath offsetted_toolpath = new DepositionToolPath(polyline, cutting_plane);
                            // Add Waping toolpath
                            if (wipe_distance > 0) offsetted_toolpath.AddWapingToolpath(wipe_distance);
                            // Add rotation matrix for toolpath
                            TiltTargetPlsOnBrepObj(brep, offsetted_toolpath, structure_path.get_Dimension(1), shell_number, width, tilting_weight, order_of_partition, setback);
                            // no need to sort toolpath, since they are already offset inward
                            // Match the output contours with the polylines from the curves
                            // The poyline and plane for offsetted_toolpath might be the same, cannot be indentified by the contain relationship, 
                            // so the only relation is that the outer one has more points than the inner one
                            if (!node.IsHole)
                            {
                                contours_offsetted.Add(offsetted_toolpath);
                            }
                            else
                            {
                                holes_offsetted.Add(offsetted_toolpath);
                            }
                        }

                        // to share the data for the moment
                        contour_hole_toolpaths_concurrent[structure_path.AppendElement(0).AppendElement(i)] =
                            contours_offsetted;
                        contour_hole_toolpaths_concurrent[structure_path.AppendElement(1).AppendElement(i)] =
                            holes_offsetted;

                        total_contour_pt_counts += contours_offsetted.Count + holes_offsetted.Count;
                    }

                    // Only the last shell's PolyTree is kept. CreateOffsetInfill later offsets
                    // from it.
                    SYRONIXContour syronix_contourdata = new SYRONIXContour()
                    {
                        PolyTree = polyTree,
                        ConstPlane = cutting_plane,
                        SectionTargetPts_Counts = total_contour_pt_counts,
                        ConPl_idx = structure_path.get_Dimension(1)
                    };

                    syronix_contourdata_concurrent[structure_path] = new GH_SYRONIX_Contour(syronix_contourdata);
                }
            }
            else if (obj is Mesh mesh)
            {
                Polyline[] curves = Rhino.Geometry.Intersect.Intersection.MeshPlane(mesh, cutting_plane);
                if (curves != null && curves.Length != 0)
                {
                    IEnumerable<Polyline> contour_plines =
                        Contour.ConvertCurvesToPolylines(curves.ToList().ConvertAll(p => p.ToPolylineCurve()), tolerance);
                    ClipperOffset offseter = new ClipperOffset(2, scale);
                    List<List<IntPoint>> contour_paths = new List<List<IntPoint>>();
                    // Convert each contour to the right format for offsetting
                    foreach (Polyline contour in contour_plines)
                    {
                        contour_paths.Add(ToPath(contour, cutting_plane));
                    }

                    offseter.AddPaths(contour_paths, JoinType.jtMiter, EndType.etClosedPolygon);

                    var polyTree = new PolyTree();
                    // Get offsets of ith shell from 0 to specific number
                    int total_contour_pt_counts = 0;
                    for (int i = 0; i < shell_number; i++)
                    {
                        double offset = -1 * setback - i * width;
                        offseter.Execute(ref polyTree, offset / INT_SHRINK);

                        // Convert offsetted path back to rhino lines
                        List<DepositionToolPath> holes_offsetted = new List<DepositionToolPath>();
                        List<DepositionToolPath> contours_offsetted = new List<DepositionToolPath>();

                        foreach (var node in ClipperHelper.Iterator(polyTree))
                        {
                            if (node.Contour.Count == 0) continue;

                            Polyline polyline = ToPolyline(node.Contour, cutting_plane, !node.IsOpen); 
                            
                            ChangeSeam(polyline, shift_seam);

                            // To transfer the form of polyline to carriersection
                            DepositionToolPath offsetted_toolpath = new DepositionToolPath(polyline, cutting_plane);
                            // Add Waping toolpath
                            if (wipe_distance > 0) offsetted_toolpath.AddWapingToolpath(wipe_distance);
                            // Add rotation matrix for toolpath
                            TiltTargetPlsOnMeshObj(mesh, offsetted_toolpath, structure_path.get_Dimension(1),
                                shell_number, width, tilting_weight, order_of_partition, setback);
                            // no need to sort toolpath, since they are already offset inward
                            // Match the output contours with the polylines from the curves
                            // The poyline and plane for offsetted_toolpath might be the same, cannot be indentified by the contain relationship, 
                            // so the only relation is that the outer one has more points than the inner one
                            if (!node.IsHole)
                                contours_offsetted.Add(offsetted_toolpath);
                            else
                                holes_offsetted.Add(offsetted_toolpath);
                        }

                        // to share the data for the moment
                        contour_hole_toolpaths_concurrent[structure_path.AppendElement(0).AppendElement(i)] =
                            contours_offsetted;
                        contour_hole_toolpaths_concurrent[structure_path.AppendElement(1).AppendElement(i)] =
                            holes_offsetted;

                        total_contour_pt_counts += contours_offsetted.Count + holes_offsetted.Count;
                    }
                    

                    SYRONIXContour syronix_contourdata = new SYRONIXContour()
                    {
                        PolyTree = polyTree,
                        ConstPlane = cutting_plane,
                        SectionTargetPts_Counts = total_contour_pt_counts,
                        ConPl_idx = structure_path.get_Dimension(1)
                    };

                    syronix_contourdata_concurrent[structure_path] = new GH_SYRONIX_Contour(syronix_contourdata);
                }
            }
        }


        /// <summary>
        /// Surface slicing treats every section as a line of material. With one shell the section
        /// itself is the path. With more shells, extra paths are offset to both sides at half-width
        /// steps.
        /// </summary>
        public static void Offset_for_SurfaceSlicing(GeometryBase obj, Plane cutting_plane, double tolerance, double width,
            int shell_number,
            double tilting_weight, GH_Path structure_path, double wipe_distance, double shift_seam, int order_of_partition, EndType end_fillet_type,
            ref ConcurrentDictionary<GH_Path, List<DepositionToolPath>> contour_hole_toolpaths_concurrent)
        {
            if (obj is Brep brep)
            {
                Curve[] curves = Brep.CreateContourCurves(brep, cutting_plane);
                if (curves.Length != 0)
                {
                    IEnumerable<Polyline> contour_plines =
                        Contour.ConvertCurvesToPolylines(curves, tolerance);

                    // when shell number is 1, this is what we expect 
                    if (shell_number == 1)
                    {
                        List<DepositionToolPath> SurfaceSlicingToolpaths = new List<DepositionToolPath>();
                        foreach (Polyline polyline in contour_plines)
                        {
                            // Element 1 of the path is the plane index, and its parity sets the
                            // print direction below.
                            var path_num = structure_path.get_Dimension(1);
                            
                            DepositionToolPath SurfaceSlicingToolpath = new DepositionToolPath(polyline, cutting_plane);
                            // Add waping toolpath for Surface Slicing, notice the strategy when the outer contour is closed
                            if (polyline.IsClosed && wipe_distance > 0) SurfaceSlicingToolpath.AddWapingToolpath(wipe_distance);
                            
                            TiltTargetPlsOnBrepObj(brep, SurfaceSlicingToolpath, path_num, shell_number, width, tilting_weight, order_of_partition);
                            
                            //  flip the start point and end point if the plane count is odd
                            if (path_num % 2 == 1) SurfaceSlicingToolpath.Reverse();
                            
                            SurfaceSlicingToolpaths.Add(SurfaceSlicingToolpath);
                        }

                        // to share the data for the moment
                        contour_hole_toolpaths_concurrent[structure_path.AppendElement(0).AppendElement(0)] =
                            SurfaceSlicingToolpaths;
                    }
                    else if (shell_number > 1)
                    {
                        ClipperOffset offseter = new ClipperOffset(2, scale);
                        List<List<IntPoint>> contour_paths = new List<List<IntPoint>>();
                        // Convert each contour to the right format for offsetting
                        foreach (Polyline contour in contour_plines)
                        {
                            var cpath = new List<IntPoint>();// formal contour path
                            // Whether it is closed or not does not affect the result, since the open curves are not filled in this process
                            cpath = ToPath(contour, cutting_plane);
                            EndType end_type;
                                
                            // Closed sections are offset as closed lines, which produces rings on
                            // both sides of the section. Open ones use the end style passed in.
                            if (contour.IsClosed)
                                end_type = EndType.etClosedLine;
                            else
                            {
                                end_type = end_fillet_type;
                            }
                            
                            // Round joins keep the spacing of the offset at the corners equal to
                            // width.
                            offseter.AddPath(cpath, JoinType.jtRound, end_type);
                        }

                        var polyTree = new PolyTree();
                        // Get offsets of ith shell from 0, no need to offset for the outer contour since they share the original one
                        for (int i = 1; i < shell_number; i++)
                        {
                            // This is a positive offset on both sides of the line. For i = 1 it is
                            // 0.5 * width and for i = 2 it is 1.5 * width. Each side's path then
                            // sits width apart from the next.
                            double offset = i * width - 0.5 * width;
                            offseter.Execute(ref polyTree, offset / INT_SHRINK);

                            // Convert offsetted path back to rhino lines
                            List<DepositionToolPath> holes_offsetted = new List<DepositionToolPath>();
                            List<DepositionToolPath> contours_offsetted = new List<DepositionToolPath>();

                            foreach (var node in ClipperHelper.Iterator(polyTree))
                            {
                                if (node.Contour.Count == 0) continue;

                                Polyline polyline = ToPolyline(node.Contour, cutting_plane, !node.IsOpen);
                                
                                ChangeSeam(polyline, shift_seam);
                                // To transfer the form of polyline to carriersection
                                DepositionToolPath offsetted_toolpath = new DepositionToolPath(polyline, cutting_plane);
                                // Add waping toolpath for Surface Slicing
                                if (polyline.IsClosed && wipe_distance > 0) offsetted_toolpath.AddWapingToolpath(wipe_distance);
                                
                                // Surface slicing passes no setback, so the tilt reach is
                                // shell_number * width.
                                TiltTargetPlsOnBrepObj(brep, offsetted_toolpath, structure_path.get_Dimension(1),
                                shell_number, width, tilting_weight, order_of_partition);
                                // no need to sort toolpath, since they are already offset inward
                                // Match the output contours with the polylines from the curves
                                if (!node.IsHole)
                                    contours_offsetted.Add(offsetted_toolpath);
                                else
                                    holes_offsetted.Add(offsetted_toolpath);
                            }

                            // to share the data for the moment
                            contour_hole_toolpaths_concurrent[structure_path.AppendElement(0).AppendElement(i)] =
                                contours_offsetted;
                            contour_hole_toolpaths_concurrent[structure_path.AppendElement(1).AppendElement(i)] =
                                holes_offsetted;
                        }
                    }
                }
            }
            else if (obj is Mesh mesh)
            {
                Polyline[] curves = Rhino.Geometry.Intersect.Intersection.MeshPlane(mesh, cutting_plane);
                if (curves != null && curves.Length != 0)
                {
                    IEnumerable<Polyline> contour_plines =
                        Contour.ConvertCurvesToPolylines(curves.ToList().ConvertAll(p => p.ToPolylineCurve()), tolerance);

                    // when shell number is 1, this is what we expect 
                    if (shell_number == 1)
                    {
                        List<DepositionToolPath> SurfaceSlicingToolpaths = new List<DepositionToolPath>();
                        foreach (Polyline polyline in contour_plines)
                        {
                            int path_num = structure_path.get_Dimension(1);

                            DepositionToolPath SurfaceSlicingToolpath = new DepositionToolPath(polyline, cutting_plane);
                            // Add waping toolpath for Surface Slicing, notice the strategy when the outer contour is closed
                            if (polyline.IsClosed && wipe_distance > 0) SurfaceSlicingToolpath.AddWapingToolpath(wipe_distance);

                            TiltTargetPlsOnMeshObj(mesh, SurfaceSlicingToolpath, path_num, shell_number, width, tilting_weight, order_of_partition);

                            //  flip the start point and end point if the plane count is odd
                            if (path_num % 2 == 1) SurfaceSlicingToolpath.Reverse();

                            SurfaceSlicingToolpaths.Add(SurfaceSlicingToolpath);
                        }

                        // to share the data for the moment
                        contour_hole_toolpaths_concurrent[structure_path.AppendElement(0).AppendElement(0)] =
                            SurfaceSlicingToolpaths;
                    }
                    else if (shell_number > 1)
                    {
                        ClipperOffset offseter = new ClipperOffset(2, scale);
                        List<List<IntPoint>> contour_paths = new List<List<IntPoint>>();
                        // Convert each contour to the right format for offsetting
                        foreach (Polyline contour in contour_plines)
                        {
                            var cpath = new List<IntPoint>();// formal contour path
                            // Whether it is closed or not does not affect the result, since the open curves are not filled in this process
                            cpath = ToPath(contour, cutting_plane);
                            EndType end_type;
                                
                            if (contour.IsClosed)
                                end_type = EndType.etClosedLine;
                            else
                            {
                                end_type = end_fillet_type;
                            }
                            
                            offseter.AddPath(cpath, JoinType.jtRound, end_type);
                        }

                        var polyTree = new PolyTree();
                        // Get offsets of ith shell from 0, no need to offset for the outer contour since they share the original one
                        for (int i = 1; i < shell_number; i++)
                        {
                            double offset = i * width - 0.5 * width;
                            offseter.Execute(ref polyTree, offset / INT_SHRINK);

                            // Convert offsetted path back to rhino lines
                            List<DepositionToolPath> holes_offsetted = new List<DepositionToolPath>();
                            List<DepositionToolPath> contours_offsetted = new List<DepositionToolPath>();

                            foreach (var node in ClipperHelper.Iterator(polyTree))
                            {
                                if (node.Contour.Count == 0) continue;

                                Polyline polyline = ToPolyline(node.Contour, cutting_plane, !node.IsOpen);
                                
                                ChangeSeam(polyline, shift_seam);

                                // To transfer the form of polyline to carriersection
                                DepositionToolPath offsetted_toolpath = new DepositionToolPath(polyline, cutting_plane);
                                // Add waping toolpath for Surface Slicing
                                if (polyline.IsClosed && wipe_distance > 0) offsetted_toolpath.AddWapingToolpath(wipe_distance); 
                                
                                TiltTargetPlsOnMeshObj(mesh, offsetted_toolpath, structure_path.get_Dimension(1),
                                    shell_number, width, tilting_weight, order_of_partition);
                                // no need to sort toolpath, since they are already offset inward
                                // Match the output contours with the polylines from the curves
                                if (!node.IsHole)
                                    contours_offsetted.Add(offsetted_toolpath);
                                else
                                    holes_offsetted.Add(offsetted_toolpath);
                            }

                            // to share the data for the moment
                            contour_hole_toolpaths_concurrent[structure_path.AppendElement(0).AppendElement(i)] =
                                contours_offsetted;
                            contour_hole_toolpaths_concurrent[structure_path.AppendElement(1).AppendElement(i)] =
                                holes_offsetted;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Offsets one roughing layer inward again and again until the result is empty. Rings are
        /// stored under path + kind + ring index, with contours under 0 and holes under 1.
        /// </summary>
        public static void Offset_for_Roughing(IEnumerable<Curve> contour_curves, Plane cutting_plane, double tolerance, double width, double setback, GH_Path structure_path,  bool isUpCutDir, ref ConcurrentDictionary<GH_Path, List<Polyline>> contour_hole_plines_concurrent)
        {
            IEnumerable<Polyline> contour_plines = Contour.ConvertCurvesToPolylines(contour_curves, tolerance);
            ClipperOffset offseter = new ClipperOffset(2, scale);
            List<List<IntPoint>> contour_paths = new List<List<IntPoint>>();
            // Convert each contour to the right format for offsetting
            foreach (Polyline contour in contour_plines)
            {
                contour_paths.Add(ToPath(contour, cutting_plane));
            }
            offseter.AddPaths(contour_paths, JoinType.jtMiter, EndType.etClosedPolygon);
            
            var polyTree = new PolyTree();
            // Get offsets of ith shell from 0 until the biggest one
            int count_ = 0;
            // The loop always runs at least once, so even a section that disappears at the setback
            // writes two empty lists.
            do
            {
                // Ring n sits at setback + n * width. With setback 0.5 and width 2, the rings are
                // at -0.5, -2.5 and so on.
                double offset = -1 * setback - count_ * width;
                offseter.Execute(ref polyTree, offset / INT_SHRINK);
            
                // Convert offsetted path back to rhino lines
                List<Polyline> holes_offsetted = new List<Polyline>();
                List<Polyline> contours_offsetted = new List<Polyline>();
        
                foreach(var node in ClipperHelper.Iterator(polyTree))
                {
                    if (node.Contour.Count == 0) continue;
            
                    Polyline polyline = ToPolyline(node.Contour, cutting_plane, !node.IsOpen); 
                    
                    // Reversing flips the cutting direction of every ring. Clipper's own
                    // orientation is kept when isUpCutDir is true.
                    if (!isUpCutDir) polyline.Reverse();
                    
                    // Match the output contours with the polylines from the curves
                    // The poyline and plane for offsetted_toolpath might be the same, cannot be indentified by the contain relationship, 
                    // so the only relation is that the outer one has more points than the inner one
                    if (!node.IsHole)
                    {
                        contours_offsetted.Add(polyline);
                    }
                    else
                    {
                        holes_offsetted.Add(polyline);
                    }
                }
                // to share the data for the moment
                contour_hole_plines_concurrent[structure_path.AppendElement(0).AppendElement(count_)] = contours_offsetted;
                contour_hole_plines_concurrent[structure_path.AppendElement(1).AppendElement(count_)] = holes_offsetted;

                count_ ++;
            } while (polyTree.ChildCount > 0);
        }

        /// <summary>
        /// Fills a stored section inward with rings spaced width apart, starting one width inside
        /// the section. Contours are stored under element 2 and holes under element 3, so they do
        /// not collide with the shell keys 0 and 1.
        /// </summary>
        public static void Offset_for_infill(PolyTree PTs, Plane cutting_plane, double width,
            GH_Path structure_path, bool isUpCutDir, ref ConcurrentDictionary<GH_Path, List<DepositionToolPath>> contour_hole_toolpaths_concurrent)
        {
            ClipperOffset offseter = new ClipperOffset(2, scale);
            // Takes every ring from the stored tree, outer contours and holes alike, so the offset
            // respects the holes.
            List<List<IntPoint>> contour_paths = Clipper.PolyTreeToPaths(PTs);
            offseter.AddPaths(contour_paths, JoinType.jtMiter, EndType.etClosedPolygon);


            
            var polyTree = new PolyTree();
            // Get offsets of ith shell from 0 until the biggest one
            int count_ = 0;
            do
            {
                // The first ring is at -width, so it does not sit on the section boundary. With
                // width 2, the rings are at -2, -4 and so on.
                double offset = -1 * (count_+1) * width;
                offseter.Execute(ref polyTree, offset / INT_SHRINK);

                // Convert offsetted path back to rhino lines
                List<DepositionToolPath> holes_offsetted = new List<DepositionToolPath>();
                List<DepositionToolPath> contours_offsetted = new List<DepositionToolPath>();

                foreach (var node in ClipperHelper.Iterator(polyTree))
                {
                    if (node.Contour.Count == 0) continue;

                    Polyline polyline = ToPolyline(node.Contour, cutting_plane, !node.IsOpen);
                    
                    if (!isUpCutDir) polyline.Reverse();
                    
                    // To transfer the form of polyline to carriersection
                    DepositionToolPath offsetted_toolpath = new DepositionToolPath(polyline, cutting_plane);
                    // Match the output contours with the polylines from the curves
                    // The poyline and plane for offsetted_toolpath might be the same, cannot be indentified by the contain relationship, 
                    // so the only relation is that the outer one has more points than the inner one
                    if (!node.IsHole)
                    {
                        contours_offsetted.Add(offsetted_toolpath);
                    }
                    else
                    {
                        holes_offsetted.Add(offsetted_toolpath);
                    }
                }

                // to share the data for the moment
                contour_hole_toolpaths_concurrent[structure_path.AppendElement(2).AppendElement(count_)] = contours_offsetted;
                contour_hole_toolpaths_concurrent[structure_path.AppendElement(3).AppendElement(count_)] = holes_offsetted;
                count_++;
            } while (polyTree.ChildCount > 0);

        }

        /// <summary>
        /// Curves that fail to convert to a polyline are skipped, so the result can have fewer
        /// paths than the input.
        /// </summary>
        public static List<List<IntPoint>> ConvertCurvesToCipperPaths(IEnumerable<Curve> curves, double tolerance, Plane cutting_plane)
        {
            List<List<IntPoint>> contour_paths = new List<List<IntPoint>>();

            foreach (Curve curve in curves)
            {
                if (Contour.ConvertCurveToPolyline(curve, tolerance, out Polyline pline))
                    contour_paths.Add(ToPath(pline, cutting_plane));
            }

            return contour_paths;

        }


        /// <summary>
        /// Maps each polyline point to the cutting plane's (u, v) parameters and scales them to
        /// Clipper integers by dividing by INT_SHRINK. For example, u = 12.3456789 becomes
        /// 12345678.9, which IntPoint stores as a whole number. Points off the plane are projected
        /// onto it, so any height difference is lost.
        /// </summary>
        public static List<IntPoint> ToPath(this Polyline pline, Plane cutting_plane)
        {
            // This local shadows the class-level scale field, which is the Clipper arc tolerance
            // and not a coordinate factor. Here the factor is always INT_SHRINK, so ToPolyline can
            // invert it exactly.
            double scale = INT_SHRINK;
            List<IntPoint> int_path = new List<IntPoint>();
            foreach (Point3d pt in pline)
            {
                cutting_plane.ClosestParameter(pt, out double pu, out double pv); 

                int_path.Add(new IntPoint(pu / scale, pv / scale));
            }

            // if the polyline is closed, its last point which duplicates the first should be removed
            if (pline.IsClosed)
            {
                // A closed polyline repeats its first point at the end. Clipper closes polygons
                // implicitly, so keeping the duplicate would add a zero-length edge. The point is
                // removed only after all points are converted, so the index pline.Count-1 is the
                // last int point.
                int_path.RemoveAt(pline.Count-1);
            }

            return int_path;
        }

        /// <summary>
        /// This is the inverse of ToPath: integer (u, v) values are multiplied back by INT_SHRINK
        /// and evaluated on the same plane. For closed results the start point is rotated so every
        /// ring begins at the vertex nearest the plane origin, which gives each layer a stable seam
        /// position before ChangeSeam shifts it.
        /// </summary>
        public static Polyline ToPolyline(this List<IntPoint> offset_result_path, Plane cutting_plane, bool isClosed)
        {
            // New approach to ordering the contours using Point3dList ClosestIndex function
            
            Point3dList point_3dlist = new Point3dList();
    
            foreach (IntPoint pt in offset_result_path)
            {
                point_3dlist.Add(cutting_plane.PointAt(pt.X * INT_SHRINK, pt.Y * INT_SHRINK));
            }
            
            // Add the first point as the last point for closed shapes
            if (isClosed && offset_result_path.Count > 0)
            { 
                // When several vertices are equally near the origin, ClosestIndex picks one of
                // them. Rotation keeps the cyclic order, so the ring's direction as Clipper
                // returned it is unchanged.
                int idx = point_3dlist.ClosestIndex(cutting_plane.Origin);
                if (idx != 0)
                {
                    Point3dList points_start = new Point3dList();
                    // Vertices before idx are moved to the end. For example, with 5 points and idx
                    // = 2, the order [p0 p1 p2 p3 p4] becomes [p2 p3 p4 p0 p1].
                    points_start.AddRange(point_3dlist.GetRange(0,idx));
                    point_3dlist.RemoveRange(0, idx);
                    point_3dlist.AddRange(points_start);
                }
                
                // Closing is done after the rotation so that the duplicated end point equals the
                // new start point.
                point_3dlist.Add(point_3dlist[0]);
            }
            
            Polyline pline = new Polyline(point_3dlist);
            return pline;
        }

        /// <summary>
        /// Moves the start and end of a closed polyline to the point at fraction t of its length,
        /// measured from the current start. Only the fractional part of t is used, so 1.25 acts
        /// like 0.25. For negative t the cast truncates toward zero, so the fraction stays
        /// negative.
        /// </summary>
        public static void ChangeSeam(this Polyline pline, double t)
        {
            // The cast truncates toward zero. With t = 2.4 this leaves 0.4, and with t = -0.4 it
            // leaves -0.4.
            t -= (int) t; // t \in [0,1]
            
            // Check if the seam is located at start point or not, which will not change the polyline
            if (t == 0) return;

            // Example: a polyline 100 long with t = 0.3 gives a seam 30 along the path.
            var para_of_shifting = pline.Length * t; 
            // Get the normalized length from start to end of each segment
            double acumulative_length = 0;
            // These are running sums of segment lengths, not values scaled to 0..1. For segment
            // lengths 20, 40 and 40 the list is 20, 60, 100.
            List<double> normalized_lengths = pline.GetSegments().Select(l => acumulative_length += l.Length).ToList();
            // Get the index whose normalized length first greater than para_of_shifting
            int index = normalized_lengths.IndexOf(normalized_lengths.First(l => l > para_of_shifting));

            List<Point3d> points_after = new List<Point3d>();
            
            // Normalized_t ~[0,1] if the shifting point is in the middle of first segment
            var normalized_t = para_of_shifting / normalized_lengths[0];
            if (index != 0)
            {
                // Normalized_t ~[0,1] if the shifting point is in the middle of segment
                normalized_t =  (para_of_shifting - normalized_lengths[index-1]) / (normalized_lengths[index] - normalized_lengths[index-1]);
                
                // Move all the points between start and insert_point.Index to the end
                points_after.AddRange(pline.Skip(1).Take(index));
            }
            // A Polyline parameter is the segment index plus the fraction within it, so 1.25 is
            // the seam point in the example.
            Point3d shift_pt = pline.PointAt(index + normalized_t);
            // Insert and remove all the points that have been moved 
            pline.Insert(index + 1, shift_pt);
            
            // If the normalized_t is 0, the insert_pt(shift_pt) has already existed in the original polyline
            if (normalized_t != 0) points_after.Add(shift_pt);
            
            // Removes the old start through the last point before the seam, so the list now begins
            // at shift_pt.
            pline.RemoveRange(0, index+1);
            // The moved points and the seam point go at the end, which closes the ring again at
            // shift_pt.
            pline.AddRange(points_after);
        }


        /// <summary>
        /// Tilting is skipped only for plane 0 of partition 0, so the first layer keeps its flat
        /// targets. The reach passed on is shell_number * width + setback. For example, 3 shells of
        /// width 2 with setback 1 give 7.
        /// </summary>
        public static SYRONIXToolPath TiltTargetPlsOnBrepObj(Brep brepObj, SYRONIXToolPath toolpath, int current_cutting_plane_num, int shell_number, double width, double tilting_weight, int order_of_partition, double setback = 0.0)
        {
            if (order_of_partition != 0 || current_cutting_plane_num != 0)
            {
                toolpath.TiltToolPathsAlongBrep(brepObj,
                    tilting_weight, (shell_number) * width + setback, true);
            }

            return toolpath;
        }
        
        /// <summary>
        /// The rule is the same as for Brep objects, but the reach adds |setback| + 0.1. For
        /// example, 3 shells of width 2 with setback -1 give 7.1.
        /// </summary>
        public static SYRONIXToolPath TiltTargetPlsOnMeshObj(Mesh meshObj, SYRONIXToolPath toolpath, int current_cutting_plane_num, int shell_number, double width, double tilting_weight, int order_of_partition, double setback = 0.0)
        {
            if (order_of_partition != 0 || current_cutting_plane_num != 0)
            {
                toolpath.TiltToolPathsAlongMesh(meshObj,
                    tilting_weight, (shell_number) * width + Math.Abs(setback) + 0.1, true);
            }

            return toolpath;
        }
    }
}
