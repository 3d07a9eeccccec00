/*
 * Places copies of a box-shaped block along horizontal contour courses of a Brep and outputs the
 * block meshes, their planes, the total block count and the contour curves. SolveInstance reads a
 * split-mode switch and two offset sliders from the custom UI built in CreateAttributes, and stops
 * early if the license is expired. It slices the Brep's bounding box into contours spaced one
 * block height plus the height offset apart. It then divides each contour into slots one block
 * width plus the position offset long. ContourLevel makes alternate courses use slot midpoints,
 * which staggers the blocks in a bond pattern.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.Json;
using SYRONIX.GH.CustomUI;
using SYRONIX.GH.CustomUI.Containers;
using SYRONIX.Utils;
using GH_IO.Serialization;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.Geometry;
using Rhino.Runtime;
using Box = Rhino.Geometry.Box;

namespace SYRONIX.GH.ToolPath;

public class BlockDesign : GH_Component
{
    private SYRONIXLicense          _license;
    private GH_String             licFile;
    private SYRONIXLicenseData_Json licInfo;

    /// <summary>
    /// Initializes a new instance of the BlockDesign class.
    /// </summary>
    public BlockDesign() : base(Module.ei<string>(932170736), Module.ei<string>(-1023304835),
                                Module.ek<string>(-1290780060), Module.eh<string>(-897279008),
                                Module.ej<string>(-257075977))
    {
        // The license file is read, decrypted and deserialized once, when the component is
        // created; SolveInstance only consults the availability that results.
        _license    = new SYRONIXLicense();
        licFile     = new GH_String(SYRONIXLicense.SYRONIXDecrypt(SYRONIXLicense.licenseRead(new GH_String((SYRONIXDirectory.SYRONIXLicDir())))));
        licInfo     = JsonSerializer.Deserialize<SYRONIXLicenseData_Json>((licFile).Value);
        _license.licenseAvailability(licInfo);
    }

    /// <summary>
    /// Places the component in the fifth exposure group of its ribbon panel.
    /// </summary>
    public override GH_Exposure Exposure => GH_Exposure.quinary;

    protected override Bitmap Icon => Properties.Resources.Syronix_Library_Generator;
    /// <summary>
    /// Grasshopper uses this id to restore the component from saved definitions, so it must not
    /// change.
    /// </summary>
    public override Guid ComponentGuid => new Guid(Module.eh<string>(-489978261));

    /// <summary>
    /// SolveInstance reads these elements by index: [0] is the split switch, [1] is the position
    /// offset and [2] is the height offset. Reordering the list in CreateAttributes changes which
    /// control drives which value.
    /// </summary>
    private List<Builtin_UI_Group> ElementElementGroups;

    public override void CreateAttributes()
    {
        ElementElementGroups = new List<Builtin_UI_Group>()
                               {
                                   new Builtin_UI_Group(Module.eh<string>(808429917),
                                                        new List<UI_Element>()
                                                        {
                                                            new Builtin_Switch_UI(new List<string>() {Module.ei<string>(-219877726)}, new List<bool>() {false}),
                                                            new Builtin_Slider_UI(Module.ek<string>(-276154703), 0, 20, 10  , 1),
                                                            new Builtin_Slider_UI(Module.eh<string>(-290106880),  0, 20, 10, 1)
                                                        })
                               };
        // Replaces the default attributes so the component draws the switch and sliders defined
        // above.
        m_attributes = new Builtin_UI_Attributes(this, ElementElementGroups);
    }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        // The reference plane defaults to WorldXY. The pattern box is mapped from this plane onto
        // each slot, and the Brep's bounding box is aligned to it.
        pManager.AddPlaneParameter(Module.el<string>(1892608816), Module.ei<string>(-860867110), Module.el<string>(1892608816), GH_ParamAccess.item, Plane.WorldXY);
        pManager.AddBoxParameter(Module.ek<string>(1476974902),     Module.ek<string>(1476974902),   Module.ej<string>(1100091196),  GH_ParamAccess.item);
        pManager.AddBrepParameter(Module.ej<string>(1433784144), Module.ei<string>(-1071792225), Module.eh<string>(481642493), GH_ParamAccess.item);
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddIntegerParameter(Module.ej<string>(766398248), Module.ei<string>(-1839824533), Module.ek<string>(1577382578), GH_ParamAccess.list);
        pManager.AddPlaneParameter(Module.eh<string>(-1482105245),   Module.ek<string>(1797147986),   Module.el<string>(-2060987993), GH_ParamAccess.tree);
        pManager.AddMeshParameter(Module.eh<string>(163596587),    Module.ei<string>(-520011689),    Module.eh<string>(163596587),  GH_ParamAccess.tree);
        pManager.AddCurveParameter(Module.ei<string>(-736263461),     Module.eh<string>(-1697948065),     Module.el<string>(808601588),  GH_ParamAccess.list);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        if (_license.licAvailability == SYRONIXLicense.LicenseAvailability.Expired)
        {
            this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, Module.ej<string>(830209904));


            return;
        }

        GH_Plane    aPlane_in     = new GH_Plane();
        GH_Box      Pattern_in    = new GH_Box();
        GH_Brep     BOM_in        = new GH_Brep();
        // An `as` cast yields null if the element at that index has another type, and the first
        // access to CurrentValue then throws.
        Builtin_Slider_UI posOffset = ElementElementGroups[0].UIElements[1] as Builtin_Slider_UI;
        Builtin_Slider_UI heightOffset = ElementElementGroups[0].UIElements[2] as Builtin_Slider_UI;
        Builtin_Switch_UI Sw_SplitDirection = ElementElementGroups[0].UIElements[0] as Builtin_Switch_UI;

        GH_Number   posOffset_out    = new GH_Number(posOffset.CurrentValue);
        GH_Number   heightOffset_out = new GH_Number(heightOffset.CurrentValue);
        // An off switch gives 0, which selects divide-by-count; on gives 1, which selects
        // divide-by-length.
        GH_Integer  Sw_SplitDir_out  = new GH_Integer(Convert.ToInt32(Sw_SplitDirection.Values[0]));
        // All three inputs are required; if any is missing, the component produces no output.
        if (!DA.GetData(0, ref aPlane_in)) return;
        if (!DA.GetData(1, ref Pattern_in)) return;
        if(!DA.GetData(2, ref BOM_in)) return;

        GH_Number patternZLength = new GH_Number(Pattern_in.Value.Z.Length);
        GH_Number patternYLength = new GH_Number(Pattern_in.Value.Y.Length);
        // Sets the contour spacing. For example, a box 40 tall with a height offset of 10 gives
        // courses 50 apart.
        GH_Number patternYHeight = new GH_Number(patternZLength.Value + heightOffset_out.Value);
        // Sets the slot pitch along a contour. For example, a box 50 deep with a position offset
        // of 10 gives one slot every 60.
        GH_Number patternYUnit   = new GH_Number(patternYLength.Value + posOffset_out.Value);
        GH_Mesh   patternMesh    = new GH_Mesh(Mesh.CreateFromBox(Pattern_in.Value, 1, 1, 1));
        // The box is aligned to the input plane, so its corners follow that plane's axes rather
        // than the world axes.
        BOM_in.Value.GetBoundingBox(aPlane_in.Value, out Box Bom_box);

        Point3d[] finShape         = Bom_box.GetCorners();
        // The first contour sits half a block height above the lowest corner. The offset is added
        // to world Z, not along the plane normal.
        Point3d contourStart = new Point3d(finShape[0].X, finShape[0].Y, finShape[0].Z + patternZLength.Value * .5);
        // Corner 4 lies above corner 0, so the contours run from bottom to top of the bounding
        // box.
        Curve[] SplitCNTR = Brep.CreateContourCurves(BOM_in.Value, contourStart, finShape[4], patternYHeight.Value);

        GH_Structure<GH_Mesh> BlockTree = new GH_Structure<GH_Mesh>();
        GH_Structure<GH_Plane> BlockTreePlane = new GH_Structure<GH_Plane>();

        int used_block;

        if (Sw_SplitDir_out.Value == 0)
        {
            for (int i = 0; i < SplitCNTR.Length; i++)
            {
                // Each contour gets its own branch numbered by its index. A contour that yields no
                // divisions is skipped and leaves a missing branch number.
                GH_Path aPath = new GH_Path(i);
                
                // Even courses place a block at every division point; odd courses place one
                // between each pair of points, so the blocks stagger.
                if (ContourLevel(SplitCNTR[i], contourStart, finShape[4], patternYHeight.Value) % 2 == 0)
                {
                    
                    // The count is the rounded ratio of contour length to pitch. For example, 300
                    // / 60 gives 5 spans, which is 6 points with ends on an open curve. A contour
                    // shorter than half the pitch rounds to 0, and the null result is skipped
                    // below.
                    double[] divCrv = SplitCNTR[i].DivideByCount((int)Math.Round((SplitCNTR[i].GetLength() / patternYUnit.Value)), true);
                    if (divCrv == null) continue;
                    for (int j = 0; j < divCrv.Length; j++)
                    {
                        // The tangent crossed with world Z gives a horizontal vector perpendicular
                        // to the contour; it becomes the block's X axis.
                        Vector3d sideAxScreen = Vector3d.CrossProduct(SplitCNTR[i].TangentAt(divCrv[j]),Plane.WorldXY.ZAxis);
                        // This is the slot's position projected onto XY and taken from the world
                        // origin; it is only used to test which way the side axis faces.
                        Vector3d oriVec = new Vector3d (new Point3d( SplitCNTR[i].PointAt(divCrv[j]).X,
                                                                     SplitCNTR[i].PointAt(divCrv[j]).Y, 0));
                        
                        // With X perpendicular to the contour and Y along it, the plane normal
                        // points up on a horizontal contour.
                        Plane altPlane = new Plane(SplitCNTR[i].PointAt(divCrv[j]), sideAxScreen, SplitCNTR[i].TangentAt(divCrv[j]));
                        // If the side axis points toward the world Z axis, a half turn about the
                        // normal flips it outward, so all blocks face the same way relative to the
                        // origin.
                        if (Vector3d.Multiply(sideAxScreen, oriVec) < 0)
                        {
                            altPlane.Rotate(Math.PI, altPlane.ZAxis);
                        }
                        GH_Mesh tempMesh        = patternMesh.DuplicateMesh();
                        // The mesh is mapped while the plane still lies on the contour. The plane
                        // is shifted only after this, so only the output plane moves to
                        // mid-height.
                        tempMesh.Transform(Transform.PlaneToPlane(aPlane_in.Value, altPlane));
                        BlockTree.Append(new GH_Mesh(tempMesh), aPath);
                        // The output plane is raised half a block height along its normal, to the
                        // block's vertical centre.
                        altPlane.Translate(altPlane.ZAxis * (patternZLength.Value * .5));

                        BlockTreePlane.Append(new GH_Plane(altPlane), aPath);
                    }
                }
                else
                {
                    double[] divCrv = SplitCNTR[i].DivideByCount((int)Math.Round((SplitCNTR[i].GetLength() / patternYUnit.Value)), true);
                    if (divCrv == null) continue;
                    // Stopping one short keeps j + 1 in range. For example, 6 points give 5
                    // midpoint slots, so an odd course has one block fewer.
                    for (int j = 0; j < divCrv.Length - 1; j++)
                    {
                        // The average of the two parameters is the midpoint in parameter space,
                        // which matches the length midpoint only on a uniformly parameterized
                        // curve.
                        double cntrDivCrv = (divCrv[j] + divCrv[j + 1]) / 2;
                        Vector3d sideAxScreen = Vector3d.CrossProduct(SplitCNTR[i].TangentAt(cntrDivCrv), Plane.WorldXY.ZAxis);
                        Vector3d oriVec = new Vector3d(new Point3d(SplitCNTR[i].PointAt(cntrDivCrv).X,
                                                                   SplitCNTR[i].PointAt(cntrDivCrv).Y, 0));
                        Plane altPlane = new Plane(SplitCNTR[i].PointAt(cntrDivCrv), sideAxScreen, SplitCNTR[i].TangentAt(cntrDivCrv));
                        if (Vector3d.Multiply(sideAxScreen, oriVec) < 0)
                        {
                            altPlane.Rotate(Math.PI, altPlane.ZAxis);
                        }

                        GH_Mesh tempMesh = patternMesh.DuplicateMesh();
                        tempMesh.Transform(Transform.PlaneToPlane(aPlane_in.Value, altPlane));
                        BlockTree.Append(new GH_Mesh(tempMesh), aPath);
                        altPlane.Translate(altPlane.ZAxis * (patternZLength.Value * .5));
                        BlockTreePlane.Append(new GH_Plane(altPlane), aPath);
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < SplitCNTR.Length; i++)
            {
                GH_Path aPath = new GH_Path(i);
                if (ContourLevel(SplitCNTR[i], contourStart, finShape[4], patternYHeight.Value) % 2 == 0)
                {

                    // Points fall at an exact pitch, so any leftover length collects at the end of
                    // the contour instead of being spread evenly. The result is null when the
                    // contour is shorter than the pitch.
                    double[] divCrv = SplitCNTR[i].DivideByLength(patternYUnit.Value, true);
                    if (divCrv == null) continue;
                    for (int j = 0; j < divCrv.Length; j++)
                    {
                        Vector3d sideAxScreen = Vector3d.CrossProduct(SplitCNTR[i].TangentAt(divCrv[j]), Plane.WorldXY.ZAxis);
                        Vector3d oriVec = new Vector3d(new Point3d(SplitCNTR[i].PointAt(divCrv[j]).X,
                                                                   SplitCNTR[i].PointAt(divCrv[j]).Y, 0));

                        Plane altPlane = new Plane(SplitCNTR[i].PointAt(divCrv[j]), sideAxScreen, SplitCNTR[i].TangentAt(divCrv[j]));
                        if (Vector3d.Multiply(sideAxScreen, oriVec) < 0)
                        {
                            altPlane.Rotate(Math.PI, altPlane.ZAxis);
                        }
                        GH_Mesh tempMesh = patternMesh.DuplicateMesh();
                        tempMesh.Transform(Transform.PlaneToPlane(aPlane_in.Value, altPlane));
                        BlockTree.Append(new GH_Mesh(tempMesh), aPath);
                        altPlane.Translate(altPlane.ZAxis * (patternZLength.Value * .5));

                        BlockTreePlane.Append(new GH_Plane(altPlane), aPath);
                    }
                }
                else
                {
                    double[] divCrv = SplitCNTR[i].DivideByLength(patternYUnit.Value, true);
                    if (divCrv == null) continue;
                    for (int j = 0; j < divCrv.Length - 1; j++)
                    {
                        double cntrDivCrv = (divCrv[j] + divCrv[j + 1]) / 2;
                        Vector3d sideAxScreen = Vector3d.CrossProduct(SplitCNTR[i].TangentAt(cntrDivCrv), Plane.WorldXY.ZAxis);
                        Vector3d oriVec = new Vector3d(new Point3d(SplitCNTR[i].PointAt(cntrDivCrv).X,
                                                                   SplitCNTR[i].PointAt(cntrDivCrv).Y, 0));
                        Plane altPlane = new Plane(SplitCNTR[i].PointAt(cntrDivCrv), sideAxScreen, SplitCNTR[i].TangentAt(cntrDivCrv));
                        if (Vector3d.Multiply(sideAxScreen, oriVec) < 0)
                        {
                            altPlane.Rotate(Math.PI, altPlane.ZAxis);
                        }

                        GH_Mesh tempMesh = patternMesh.DuplicateMesh();
                        tempMesh.Transform(Transform.PlaneToPlane(aPlane_in.Value, altPlane));
                        BlockTree.Append(new GH_Mesh(tempMesh), aPath);
                        altPlane.Translate(altPlane.ZAxis * (patternZLength.Value * .5));

                        BlockTreePlane.Append(new GH_Plane(altPlane), aPath);
                    }
                }
            }
        }

        // One plane is appended per mesh, so this count equals the number of placed blocks.
        used_block = BlockTreePlane.DataCount;
        DA.SetData(0, used_block);
        DA.SetDataTree(1, BlockTreePlane);
        DA.SetDataTree(2, BlockTree);
        // All contours are output, including those that received no blocks.
        DA.SetDataList(3, SplitCNTR);
    }

    /// <summary>
    /// Finds a contour's course index by projecting its start point onto the unit direction from
    /// start to end and dividing by the spacing. For example, a start point 100 along that
    /// direction with spacing 50 gives level 2, which is even. Rounding absorbs small offsets of
    /// the curve's start point.
    /// </summary>
    private static int ContourLevel(Curve crv, Point3d start, Point3d end, double spacing)
    {
        Vector3d dir = end - start;
        dir.Unitize();
        return (int)Math.Round(((crv.PointAtStart - start) * dir) / spacing);
    }
}
