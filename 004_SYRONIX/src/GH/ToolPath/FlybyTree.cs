/*
 * Builds flyby transitions between consecutive toolpaths. Each filled input is flattened into one
 * branch. Its first and last planes are pushed outward along the chosen offset directions and
 * distances, and the end of each path is paired with the start of the next in a shared branch. For
 * every pair, a Rhino blend curve joins the two offset points, and planes are sampled along it
 * with orientations interpolated through quaternions taken relative to the first plane.
 * SolveInstance reads the UI groups built in CreateAttributes by position, and the solved tree is
 * cached in outputPlanes for viewport preview.
 */
using SYRONIX.GH.CustomUI;
using SYRONIX.GH.CustomUI.Containers;
using SYRONIX.GH.ToolPathHelper;
using SYRONIX.Utils;
using SYRONIX.Enum;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel.Data;
using Rhino.Geometry;
using System.Linq;
using System.ComponentModel;
using System.Text.Json;
using System.Windows.Forms;



namespace SYRONIX.GH.ToolPath
{
    /// <summary>
    /// Takes a growable list of plane-tree inputs; the variable-parameter members at the end keep
    /// each input optional and tree-accessed, so any of them can be left empty.
    /// </summary>
    public class FlybyTree : GH_Component, IGH_VariableParameterComponent
    {
        /// <summary>
        /// Loaded once in the constructor; SolveInstance only checks licAvailability against the
        /// expired state.
        /// </summary>
        private SYRONIXLicense licenseCheck;
        private GH_String licenseStatus;
        private SYRONIXLicenseData_Json licenseData;

        /// <summary>
        /// Returns count evenly spaced values from 0 to 1 inclusive, each num/(count-1); for count
        /// 10 that is 0, 1/9, 2/9 … 1. SolveInstance never passes less than 2, because a count of 1
        /// would divide zero by zero.
        /// </summary>
        public double[] NormalizedFRange(int count)
        {
            double[] normalized = new double[count];
            for (int num = 0; num < count; num++)
            {
                normalized[num] = (double)num / (double)(count - 1);
            }
            return normalized;
        }
        public Plane GetFlybyPlane_at_Parameter(Plane fromPln, Plane toPln, double parameter, Point3d origin)
        {
            // Re-expresses toPln in fromPln's own coordinates, so fromPln acts as the world frame
            // and its rotation is the identity quaternion below; Plane is a struct, so the
            // caller's plane is untouched.
            toPln.Transform(Transform.ChangeBasis(Plane.WorldXY, fromPln));

            //determine quaternion of plane
            var fromQuaternion = new Quaternion(1, 0, 0, 0); //default quaternion of origin
            var toQuaternion = QuaternionABB(toPln);

            //transition with interpolation between quaternions
            double aa = fromQuaternion.A + (toQuaternion.A - fromQuaternion.A) * parameter;
            double bb = fromQuaternion.B + (toQuaternion.B - fromQuaternion.B) * parameter;
            double cc = fromQuaternion.C + (toQuaternion.C - fromQuaternion.C) * parameter;
            double dd = fromQuaternion.D + (toQuaternion.D - fromQuaternion.D) * parameter;
            Quaternion newQ = new Quaternion(aa, bb, cc, dd);

            //convert quaternion to plane
            newQ.GetRotation(out Plane fpln);

            //transform plane to the source coordinate system    
            fpln.Transform(Transform.ChangeBasis(fromPln, Plane.WorldXY));

            // The plane is moved so its origin lands exactly on the given curve point; only its
            // orientation comes from the quaternion.
            var ideal_origin = new Vector3d(origin - fpln.Origin);
            fpln.Translate(ideal_origin);

            return fpln;
        }

        /// <summary>
        /// Rhino's own quaternion for the rotation from WorldXY to the target plane; the flyby code
        /// calls QuaternionABB instead.
        /// </summary>
        public Quaternion QuaternionRhino(Plane targetPlane)
        {
            var Q = Quaternion.Rotation(Plane.WorldXY, targetPlane);
            return Q;
        }
        /// <summary>
        /// Treats the plane's X, Y and Z axes as the columns of a rotation matrix and returns (w,
        /// x, y, z). Magnitudes come from the diagonal, and signs come from the off-diagonal
        /// differences.
        /// </summary>
        public Quaternion QuaternionABB(Plane targetPL)
        {
            double[] q = new double[4];
            // Math.Abs keeps rounding noise from giving a slightly negative radicand. For a plane
            // turned 90° about Z (X=(0,1,0), Y=(-1,0,0)) this gives w = sqrt(2)/2 ≈ 0.707, x = y =
            // 0, z ≈ 0.707.
            q[0] = Math.Sqrt(Math.Abs(targetPL.XAxis.X + targetPL.YAxis.Y + targetPL.ZAxis.Z + 1)) * 0.5;
            q[1] = Math.Sqrt(Math.Abs(targetPL.XAxis.X - targetPL.YAxis.Y - targetPL.ZAxis.Z + 1)) * 0.5;
            q[2] = Math.Sqrt(Math.Abs(targetPL.YAxis.Y - targetPL.XAxis.X - targetPL.ZAxis.Z + 1)) * 0.5;
            q[3] = Math.Sqrt(Math.Abs(targetPL.ZAxis.Z - targetPL.XAxis.X - targetPL.YAxis.Y + 1)) * 0.5;
            // w is never negative; a component only flips when its difference is strictly
            // negative, so a zero difference leaves it positive.
            if (Math.Sign(targetPL.YAxis.Z - targetPL.ZAxis.Y) < 0)
            {
                q[1] = -1 * q[1];
            }
            if (Math.Sign(targetPL.ZAxis.X - targetPL.XAxis.Z) < 0)
            {
                q[2] = -1 * q[2];
            }
            if (Math.Sign(targetPL.XAxis.Y - targetPL.YAxis.X) < 0)
            {
                q[3] = -1 * q[3];
            }
            var quat = new Quaternion(q[0], q[1], q[2], q[3]);
            return quat;
        }

        /// <summary>
        /// Reads the license file from the license directory, decrypts it, deserializes the JSON
        /// and sets licAvailability; outputPlanes is created here so the preview has a non-null,
        /// empty tree before the first solve.
        /// </summary>
        public FlybyTree() : base("FlybyTree", "FBTree", "Generates flyby path with tree structure", "SYRONIX", "ToolPath")
        {

            //license check
            licenseCheck = new SYRONIXLicense();
            licenseStatus = new GH_String(SYRONIXLicense.SYRONIXDecrypt(SYRONIXLicense.licenseRead(new GH_String(SYRONIXDirectory.SYRONIXLicDir()))));
            licenseData = JsonSerializer.Deserialize<SYRONIXLicenseData_Json>(licenseStatus.Value);
            licenseCheck.licenseAvailability(licenseData);

            outputPlanes = new GH_Structure<GH_Plane>();
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.FlyBy;
        public override Guid ComponentGuid => new Guid("4C392391-2175-4639-AA43-6379772B0BA1");
        
        /// <summary>
        /// Enum names in declaration order; SolveInstance casts the selected list position straight
        /// back to FlyByOffsetDir, so positions and enum values must stay aligned.
        /// </summary>
        List<List<string>> offsetOptions = new List<List<string>>()
        {
            System.Enum.GetValues(typeof(FlyByOffsetDir)).Cast<FlyByOffsetDir>().ToList().ConvertAll(x => x.ToString()) //plane and branch percentile items

        };

        //FilletType plane and branch percentile items, continuity of plane, Vertices, arc or segmented
        List<List<string>> filletWhere = new List<List<string>>()
        {
            new List<string>(){"Positional", "Vertices",  false.ToString()}
        };
        /// <summary>
        /// SolveInstance reads these groups by index (group 0 elements 0–4, group 1 elements 0–2),
        /// so reordering them would make its casts yield null.
        /// </summary>
        List<Builtin_UI_Group> UIGroups;

        public override void CreateAttributes()
        {
            UIGroups = new List<Builtin_UI_Group>()
            {
                new Builtin_UI_Group("FlyBy Parameter",
                    new List<UI_Element>()
                    {
                        new Builtin_Dropdown_UI(this, new List<string>() {"offsetstart"}, new List<int>(){1}, offsetOptions, "Plane Dir", true),
                        new Builtin_Dropdown_UI(this, new List<string>() {"offsetend"}, new List<int>(){1}, offsetOptions, "Plane Dir", true),
                        new Builtin_Slider_UI("offsetstartdistance", 0.0, 100.0, 50.0, 1),
                         new Builtin_Slider_UI("offsetenddistance", 0.0, 100.0, 50.0, 1),
                        new Builtin_Slider_UI("filletpercentage", 2, 50, 10, 0, false)
                    }, true),
                    new Builtin_UI_Group("Custom Fillet",
                    new List<UI_Element>()
                    {
                        new Builtin_Dropdown_UI(this, new List<string>() {"FilletType"}, new List<int>(){0}, filletWhere, "Fillet Where", true),
                        new Builtin_Slider_UI("BlendContinuity", 0, 1, 1, 1, false),
                        new Builtin_Slider_UI("BlendTangentFactor", 0, 1, 1, 1, false),
                    }, false)
            };

            // Hands the groups to the custom attributes, which draw and edit them on the canvas.
            m_attributes = new Builtin_UI_Attributes(this, UIGroups);
        }

        /// <summary>
        /// Both inputs are optional; more are added through the variable-parameter handlers, which
        /// later rename all of them.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddPlaneParameter("toolpath", "toolpath", "toolpath from sculpt/drag", GH_ParamAccess.tree);
            pManager.AddPlaneParameter("TargetBranches", "TargetBranches", "Target Branches Planes", GH_ParamAccess.tree);
            pManager[0].Optional = true;
            pManager[1].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddPlaneParameter("plane", "plane", "flyby path", GH_ParamAccess.tree);
        }

        /// <summary>
        /// Also drops the cached preview tree so stale flybys are not drawn after the data is
        /// cleared.
        /// </summary>
        public override void ClearData()
        {
            base.ClearData();
            outputPlanes.Clear();
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Stops before reading any input; only the expired state blocks solving.
            if (licenseCheck.licAvailability == SYRONIXLicense.LicenseAvailability.Expired)
            {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "License has Expired");
                return;
            }

            #region params
            //read UI parameters
            Builtin_Dropdown_UI OffsetStardDirUI = UIGroups[0].UIElements[0] as Builtin_Dropdown_UI;
            Builtin_Dropdown_UI OffsetEndDirUI = UIGroups[0].UIElements[1] as Builtin_Dropdown_UI;
            Builtin_Slider_UI OffsetStartDistSlider = UIGroups[0].UIElements[2] as Builtin_Slider_UI;
            Builtin_Slider_UI OffsetEndDistSlider = UIGroups[0].UIElements[3] as Builtin_Slider_UI;
            Builtin_Slider_UI FilletPercSlider = UIGroups[0].UIElements[4] as Builtin_Slider_UI;

            #region drSolve parameters
            // The dropdown position is cast directly to the enum, relying on offsetOptions
            // following the enum's order.
            var OffsetStart = (SYRONIX.Enum.FlyByOffsetDir)(OffsetStardDirUI.SelectionsID[0]);
            var OffsetEnd = (SYRONIX.Enum.FlyByOffsetDir)(OffsetEndDirUI.SelectionsID[0]);
            var OffsetStartDist = OffsetStartDistSlider.CurrentValue;
            var OffsetEndDist = OffsetEndDistSlider.CurrentValue;
            // The slider range already starts at 2, and the clamp guarantees it, so
            // NormalizedFRange always gets at least two values, the two endpoints.
            var FilletVertices = Math.Max(2, (int)FilletPercSlider.CurrentValue);
            #endregion




            Builtin_Dropdown_UI FilletTypeDropDown = UIGroups[1].UIElements[0] as Builtin_Dropdown_UI;
            Builtin_Slider_UI FilletContinuitySlider = UIGroups[1].UIElements[1] as Builtin_Slider_UI;
            Builtin_Slider_UI FilletTangentSlider = UIGroups[1].UIElements[2] as Builtin_Slider_UI;
            #region SSCFillet Parameters
            // Positions 0, 1 and 2 of filletWhere are cast to BlendContinuity when the blend curve
            // is built.
            int FilletType = FilletTypeDropDown.SelectionsID[0];
            var FilletCont = FilletContinuitySlider.CurrentValue;
            var FilletTan = FilletTangentSlider.CurrentValue;
            #endregion


            #endregion

            Grasshopper.Kernel.Data.GH_Structure<GH_Plane> newOutputPlanes = new Grasshopper.Kernel.Data.GH_Structure<GH_Plane>();
            Grasshopper.Kernel.Data.GH_Structure<GH_Vector> targetPlaneNormalVectors = new Grasshopper.Kernel.Data.GH_Structure<GH_Vector>();

            //Parse input data tree
            GH_Structure<GH_Plane> inputTree = new GH_Structure<GH_Plane>(); //clear and set empty GH_Structure
            // Counts only non-empty inputs, so an empty input leaves no gap: if input 0 is empty
            // and inputs 1 and 2 are filled, they become branches {0} and {1}.
            var currentBranchColumn = 0;
            for(int i = 0; i < this.Params.Input.Count; i++)
            {
                DA.GetDataTree<GH_Plane>(i, out var currentBranch);
                if (currentBranch != null && !currentBranch.IsEmpty)
                {
                    // All paths of one input are merged into one list, so its first and last
                    // planes are taken across the whole input.
                    inputTree.AppendRange(currentBranch.FlattenData(), new GH_Path(currentBranchColumn));
                    currentBranchColumn++;
                }
            }


            //Create flyby tree
            for(int i = 0; i < inputTree.Paths.Count; i++)
            {
                // With a single plane in the branch, source and target are the same plane.
                var sourcePlane = inputTree.get_DataList(i)[0].Value;
                var targetPlane = inputTree.get_DataList(i)[inputTree.get_DataList(i).Count - 1].Value;

                //create vector target planes for from and to side of flyby
                Vector3d fromOffestDir;
                Vector3d toOffsetDir;

                switch (OffsetStart)
                {
                    case FlyByOffsetDir.Motion_Dir:
                        // Points from the second plane back to the first, so the start offset
                        // moves away from the path's direction of travel; a one-plane branch falls
                        // back to the Z axis.
                        fromOffestDir = inputTree.Branches[i].Count > 1 ? new Vector3d(sourcePlane.Origin - inputTree.get_DataList(i)[1].Value.Origin) : sourcePlane.ZAxis;
                        fromOffestDir.Unitize();
                        break;
                    case FlyByOffsetDir.X_Axis:
                        fromOffestDir = sourcePlane.XAxis;
                        break;
                    case FlyByOffsetDir.Y_Axis:
                        fromOffestDir = sourcePlane.YAxis;
                        break;
                    case FlyByOffsetDir.Negative_X_Axis:
                        fromOffestDir = -1 * sourcePlane.XAxis;
                        break;
                    case FlyByOffsetDir.Negative_Y_Axis:
                        fromOffestDir = -1 * sourcePlane.YAxis;
                        break;
                    case FlyByOffsetDir.Negative_Z_Axis:
                        fromOffestDir = -1 * sourcePlane.ZAxis;
                        break;
                    // Any other value, including members not listed in this switch, offsets along
                    // the plane's Z axis.
                    default:
                        fromOffestDir = sourcePlane.ZAxis;
                        break;
                }
                switch (OffsetEnd)
                {
                    case FlyByOffsetDir.Motion_Dir:
                        // Points from the second-to-last plane to the last, continuing forward
                        // past the path's end.
                        toOffsetDir = inputTree.Branches[i].Count > 1 ? new Vector3d(targetPlane.Origin - inputTree.get_DataList(i)[inputTree.get_DataList(i).Count - 2].Value.Origin) : targetPlane.ZAxis;
                        toOffsetDir.Unitize();
                        break;
                    case FlyByOffsetDir.X_Axis:
                        toOffsetDir = targetPlane.XAxis;
                        break;
                    case FlyByOffsetDir.Y_Axis:
                        toOffsetDir = targetPlane.YAxis;
                        break;
                    case FlyByOffsetDir.Negative_X_Axis:
                        toOffsetDir = -1 * targetPlane.XAxis;
                        break;
                    case FlyByOffsetDir.Negative_Y_Axis:
                        toOffsetDir = -1 * targetPlane.YAxis;
                        break;
                    case FlyByOffsetDir.Negative_Z_Axis:
                        toOffsetDir = -1 * targetPlane.ZAxis;
                        break;
                    default:
                        toOffsetDir = targetPlane.ZAxis;
                        break;
                }

                //create flyby tree
                sourcePlane.Translate(fromOffestDir * OffsetStartDist);
                targetPlane.Translate(toOffsetDir * OffsetEndDist);
                // Pairs each path's end with the next path's start: with three inputs, branch {2}
                // holds end 0 and start 1, and branch {4} holds end 1 and start 2. A single input
                // yields an empty output.
                if (i != 0)
                {
                    newOutputPlanes.Append(new GH_Plane(sourcePlane), new GH_Path(2 *i));
                    targetPlaneNormalVectors.Append(new GH_Vector(fromOffestDir), new GH_Path(2 * i));
                }
                // The matching offset vector goes to the same path in the parallel tree, so index
                // i below addresses the same pair in both structures.
                if (i != inputTree.Paths.Count - 1)
                {
                    newOutputPlanes.Append(new GH_Plane(targetPlane), new GH_Path(2 * i + 2));
                    targetPlaneNormalVectors.Append(new GH_Vector(toOffsetDir), new GH_Path(2 * i + 2));
                }

                
            }

            //SSC Fillet
            for (int i = 0; i < newOutputPlanes.Branches.Count; i++)
            {
                // Only complete pairs get a blend; each path 2i+2 receives one plane from path i
                // and one from path i+1.
                if (newOutputPlanes.get_DataList(i).Count == 2)
                {
                    var fromPlane = newOutputPlanes.get_DataList(i)[0].Value; 
                    var toPlane = newOutputPlanes.get_DataList(i)[1].Value;

                    var fromVec = targetPlaneNormalVectors.get_DataList(i)[0].Value;
                    var toVec = targetPlaneNormalVectors.get_DataList(i)[1].Value;

                    // Line of length |fromVec| ending at the first origin, and one starting at the
                    // second origin heading along -toVec. The blend leaves along the end offset
                    // and arrives heading toward the next path.
                    var fromLnCrv = new LineCurve(fromPlane.Origin - fromVec, fromPlane.Origin);
                    var toLnCrv = new LineCurve(toPlane.Origin, toPlane.Origin - toVec);

                    // Blends from the end of the first line to the start of the second. The two
                    // sliders are passed as the bulge factors at the start and at the end.
                    var blendCrvSSC = Rhino.Geometry.Curve.CreateBlendCurve(fromLnCrv, toLnCrv, (BlendContinuity)FilletType, FilletCont, FilletTan);
                    List<GH_Plane> filletBranch = new List<GH_Plane>();
                    
                    //precompute normalized parameters starting from index 0 - smallest num and ending at 1 - biggest num
                    var parameters = NormalizedFRange(FilletVertices);
                    // Skips the first and last parameters because the paired planes already sit at
                    // those ends.
                    for (int j = 1; j < parameters.Length - 1; j++)
                    {
                        // Maps the normalized value into the curve's domain, so spacing follows
                        // the curve's parameterization rather than arc length.
                        var pt = blendCrvSSC.PointAt(blendCrvSSC.Domain.ParameterAt(parameters[j]));
                        var fPlane = GetFlybyPlane_at_Parameter(fromPlane, toPlane, parameters[j], pt);
                        filletBranch.Add(new GH_Plane(fPlane));
                    }
                    // Inserts after the from plane, so with the slider at 10 each branch becomes
                    // from, 8 interior planes, then to: 10 planes.
                    newOutputPlanes.get_DataList(i).InsertRange(1, filletBranch);
                }
            }

            DA.SetDataTree(0, newOutputPlanes);
            // Kept for DrawViewportWires, which has no access to DA.
            this.outputPlanes = newOutputPlanes;
        }

        

        Grasshopper.Kernel.Data.GH_Structure<GH_Plane> outputPlanes;
        /// <summary>
        /// Draws nothing while hidden, locked or before any flyby has been produced.
        /// </summary>
        public override void DrawViewportWires(IGH_PreviewArgs args)
        {
            if (Hidden == true) return;
            if (this.Locked == true) return;
            if (outputPlanes.DataCount == 0) return;
            SYRONIXCustomPreview.SetTargetPlanesPreview(outputPlanes, args, 1, Attributes.Selected);
        }

        #region Variable Section

        /// <summary>
        /// Input 0 keeps its position; new inputs can only go after it.
        /// </summary>
        bool IGH_VariableParameterComponent.CanInsertParameter(GH_ParameterSide side, int index)
        {
            if (side == GH_ParameterSide.Input && index > 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Removal is refused at two inputs or fewer, so at least two inputs remain, and input 0
        /// cannot be removed.
        /// </summary>
        bool IGH_VariableParameterComponent.CanRemoveParameter(GH_ParameterSide side, int index)
        {
            if (side == GH_ParameterSide.Input && Params.Input.Count > 2 && index > 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// The blank nickname is replaced when VariableParameterMaintenance renumbers the inputs.
        /// </summary>
        IGH_Param IGH_VariableParameterComponent.CreateParameter(GH_ParameterSide side, int index)
        {
            Param_Plane Input = new Param_Plane();
            Input.NickName = string.Empty;

            return Input;
        }
        bool IGH_VariableParameterComponent.DestroyParameter(GH_ParameterSide side, int index)
        {
            return true;
        }
        /// <summary>
        /// Renames every input Toolpath[n] by position and re-applies tree access and Optional,
        /// including the two registered inputs, so numbering stays consistent after inserts or
        /// removals.
        /// </summary>
        void IGH_VariableParameterComponent.VariableParameterMaintenance()
        {
            for (int count = 0; count < Params.Input.Count; count++)
            {
                IGH_Param param = Params.Input[count];
                param.NickName = String.Format("Toolpath[{0}]", count);
                param.Name = String.Format("Toolpath[{0}]", count);
                param.Description = "Toolpath";
                param.Access = GH_ParamAccess.tree;
                param.Optional = true;
            }
        }
        #endregion
    }
}
