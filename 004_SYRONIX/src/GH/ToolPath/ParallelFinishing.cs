/*
 * Generates horizontal contour curves and offset target planes from input Breps or Meshes as a
 * Grasshopper component that can run its work as a background task. The constructor reads and
 * decrypts the license file once, and SolveInstance refuses to compute when that license is
 * expired. In the task pre-solve pass SolveInstance reads inputs and UI slider values and queues
 * Solver on a task; in the following pass it collects that result, or computes synchronously when
 * no queued result exists. Solver delegates all geometry work to
 * Contour.CreateHorizontalContourPolylines. The last outputs are kept in tar and pc so
 * DrawViewportWires can draw them until ClearData empties both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Grasshopper.Kernel;
using SYRONIX.GH.ToolPathHelper;
using SYRONIX.GH.CustomUI;
using SYRONIX.GH.CustomUI.Containers;
using SYRONIX.Utils;

namespace SYRONIX.GH.ToolPath
{
    public class ParallelFinishing : GH_TaskCapableComponent<ParallelFinishing.SolveResults>
    {
        /// <summary>
        /// Created and fed the license data in the constructor; SolveInstance later compares its
        /// licAvailability against Expired.
        /// </summary>
        private SYRONIXLicense LicenseChecker;
        /// <summary>
        /// Holds the decrypted license text wrapped in a GH_String; its Value is the JSON that gets
        /// deserialized.
        /// </summary>
        private Grasshopper.Kernel.Types.GH_String encryptedLicenseData;
        private SYRONIXLicenseData_Json licenseData;
        /// <summary>
        /// Last solved target planes and curves, kept only for the viewport preview; replaced on
        /// each successful solve and emptied by ClearData.
        /// </summary>
        private Grasshopper.Kernel.Data.GH_Structure<Grasshopper.Kernel.Types.GH_Plane> tar;
        private Grasshopper.Kernel.Data.GH_Structure<Grasshopper.Kernel.Types.GH_Curve> pc;

        /// <summary>
        /// Carries one task's two output trees from Solver back to the output pass of
        /// SolveInstance.
        /// </summary>
        public class SolveResults
        {
            public Grasshopper.Kernel.Data.GH_Structure<Grasshopper.Kernel.Types.GH_Curve> Total_plinecurve_result { get; set; }
            public Grasshopper.Kernel.Data.GH_Structure<Grasshopper.Kernel.Types.GH_Plane> Targets { get; set; }
        }

        /// <summary>
        /// Element order here is relied on by index in SolveInstance: 0 switch, 1 precision, 2
        /// interval, 3 offland.
        /// </summary>
        private List<Builtin_UI_Group> builtInUI; // custom UI Container. 

        public ParallelFinishing()
          : base("ToolPath - Horizontal Iso-plane", "Te.H-I", "從掃描點雲產生水平切片的等高線", "SYRONIX", "3-ToolPath_Template")
        {
            LicenseChecker = new SYRONIXLicense();
            // License loading happens once per component instance, so a license change is only
            // picked up by a newly created component.
            var readLicenseData = SYRONIXLicense.licenseRead(new Grasshopper.Kernel.Types.GH_String(SYRONIXDirectory.SYRONIXLicDir()));
            string? decryted_license_data = SYRONIXLicense.SYRONIXDecrypt(readLicenseData);
            encryptedLicenseData = new Grasshopper.Kernel.Types.GH_String(decryted_license_data);
            licenseData = JsonSerializer.Deserialize<SYRONIXLicenseData_Json>(encryptedLicenseData.Value);
            LicenseChecker.licenseAvailability(licenseData);
            tar = new Grasshopper.Kernel.Data.GH_Structure<Grasshopper.Kernel.Types.GH_Plane>();
            pc = new Grasshopper.Kernel.Data.GH_Structure<Grasshopper.Kernel.Types.GH_Curve>();
        }

        public override GH_Exposure Exposure => GH_Exposure.tertiary;
        protected override System.Drawing.Bitmap Icon
        {
            get { return Properties.Resources.ParallelFinishingMotion; }
        }
        public override Guid ComponentGuid
        {
            // Grasshopper identifies saved instances of this component by this Guid, so it must
            // stay unchanged.
            get { return new Guid("18E62626-E124-467C-9E3B-AC4ADA56B197"); }
        }
        public override void CreateAttributes()
        {
            builtInUI = new List<Builtin_UI_Group>
            {
                new Builtin_UI_Group("Toolpath Condition (每點必要屬性)", new List<UI_Element>
                {
                    new Builtin_Switch_UI(new List<string>
                    {
                        "Upward/Brushing"
                    }, new List<bool>
                    {
                       false
                    }),
                    new Builtin_Slider_UI("Precision, 切片水平解析度(高度)", 1, 10, 10, 1, true),
                    new Builtin_Slider_UI("Interval, 切片間隔(高度)", 0, 1, 0, 2),
                    new Builtin_Slider_UI("Offland, 區塊投影的離地距離", 0.01, 0.5, 0.5, 2)
                })
            };
            // Replaces the default attributes so the built-in UI group is drawn on the component
            // and its values can be read back.
            m_attributes = new Builtin_UI_Attributes(this, builtInUI);
        }
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGeometryParameter("Horizontal cutting Iso-plane, 掃描點雲的水平等高面", "Iso-Planes", "#Required #WantBrep #WantMesh #WantEmpty", GH_ParamAccess.list);
            // Defaults to World XY when nothing is connected.
            pManager.AddPlaneParameter("Input Plane, 輸入水平面", "Plane_const", "#Required 如果不是水平面，則會投影到水平面上產生等高線", GH_ParamAccess.item, Rhino.Geometry.Plane.WorldXY);
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Polyline-Curve, 輸出的封閉的等高線(網格搭接/平行掃描實驗性功能)", "Polyline-Curve, 輸出的封閉的等高線(網格搭接/平行掃描實驗性功能)", "Curve : 封閉的等高線", GH_ParamAccess.tree);
            pManager.AddPlaneParameter("Target-Plane(Offsetted), 輸出的目標平面，含離地距離", "Target-Plane(Offsetted), 輸出的目標平面，含離地距離", "Targets(Offsetted) : 輸出的目標平面，含離地距離", GH_ParamAccess.tree);
        }

        private SolveResults Solver(List<Rhino.Geometry.GeometryBase> Mesh_or_Brep, Rhino.Geometry.Plane Plane_const, double givenprecision, double givenOffsetDis, double process_ratio, bool givenBool)
        {
            SolveResults result = new SolveResults();

            var total_plinecurve_result = new Grasshopper.Kernel.Data.GH_Structure<Grasshopper.Kernel.Types.GH_Curve>();
            var Targets = new Grasshopper.Kernel.Data.GH_Structure<Grasshopper.Kernel.Types.GH_Plane>();
            // Both trees are filled by reference inside the contour routine; Solver only wraps
            // them in a SolveResults.
            Contour.CreateHorizontalContourPolylines(Mesh_or_Brep, Plane_const, givenprecision, givenOffsetDis, process_ratio, givenBool, ref total_plinecurve_result, ref Targets);

            result.Total_plinecurve_result = total_plinecurve_result;
            result.Targets = Targets;

            return result;
        }

        public override void ClearData()
        {
            base.ClearData();
            // Emptying tar makes DrawViewportWires return early until the next successful solve.
            tar.Clear();
            pc.Clear();
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (LicenseChecker.licAvailability == SYRONIXLicense.LicenseAvailability.Expired)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "License has been expired.");
            }
            else
            {
                // In the pre-solve pass, inputs are gathered and work is only queued; outputs are
                // set in the second pass from the queued results.
                if (InPreSolve)
                {
                    var a = new List<Rhino.Geometry.GeometryBase>();
                    // These casts depend on the element order built in CreateAttributes;
                    // reordering that list makes them null and the member access below throws.
                    var Para = (builtInUI[0].UIElements[0] as Builtin_Switch_UI);
                    var Precision = (builtInUI[0].UIElements[1] as Builtin_Slider_UI);

                    var process_ratio_ui = (builtInUI[0].UIElements[2] as Builtin_Slider_UI);
                    var Big_Offsetter = (builtInUI[0].UIElements[3] as Builtin_Slider_UI);
                    var PlaneRef = new Rhino.Geometry.Plane();

                    if (!DA.GetDataList(0, a)) { return; }
                    if (!DA.GetData(1, ref PlaneRef)) { return; }

                    // Any non-Brep, non-Mesh item stops the whole solve with a warning, so no task
                    // is queued for this iteration.
                    if (a.Any(x => !(x is Rhino.Geometry.Brep || x is Rhino.Geometry.Mesh)))
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input only Mesh and brep");
                        return;
                    }

                    // Clamped to the range 0 to 1, e.g. -0.2 becomes 0 and 1.3 becomes 1.
                    var process_ratio = process_ratio_ui.CurrentValue;
                    if (process_ratio < 0) process_ratio = 0;
                    if (process_ratio > 1) process_ratio = 1;

                    Task<SolveResults> task = null;
                    // CancelToken lets Grasshopper cancel the queued work when the solution is
                    // interrupted.
                    task = System.Threading.Tasks.Task.Run(() => Solver(a, PlaneRef, Precision.CurrentValue, Big_Offsetter.CurrentValue, process_ratio, Para.Values[0]), CancelToken);
                    TaskList.Add(task);


                }
                else
                {
                    SolveResults result;
                    // GetSolveResults returns false when no queued task result exists for this
                    // iteration, in which case everything is read and computed synchronously
                    // below.
                    if (!GetSolveResults(DA, out result))
                    {
                        var a = new List<Rhino.Geometry.GeometryBase>();

                        var Para = (builtInUI[0].UIElements[0] as Builtin_Switch_UI);
                        var Precision = (builtInUI[0].UIElements[1] as Builtin_Slider_UI);
                        var process_ratio_ui = (builtInUI[0].UIElements[2] as Builtin_Slider_UI);
                        var Big_Offsetter = (builtInUI[0].UIElements[3] as Builtin_Slider_UI);
                        // Unlike the pre-solve branch, the plane is read as a GH_Plane here and
                        // unwrapped with .Value when passed to Solver.
                        var PlaneRef = new Grasshopper.Kernel.Types.GH_Plane();

                        if (!DA.GetDataList(0, a)) return;
                        if (!DA.GetData(1, ref PlaneRef)) return;

                        if (a.Any(x => !(x is Rhino.Geometry.Brep || x is Rhino.Geometry.Mesh)))
                        {
                            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input only Mesh and brep");
                            return;
                        }

                        // Same clamp as the pre-solve branch, done through GH_Number wrappers.
                        Grasshopper.Kernel.Types.GH_Number process_ratio = new Grasshopper.Kernel.Types.GH_Number(process_ratio_ui.CurrentValue);
                        if (process_ratio.Value < 0) process_ratio = new Grasshopper.Kernel.Types.GH_Number(0);
                        if (process_ratio.Value > 1) process_ratio = new Grasshopper.Kernel.Types.GH_Number(1);

                        result = Solver(a, PlaneRef.Value, Precision.CurrentValue, Big_Offsetter.CurrentValue, process_ratio.Value, Para.Values[0]);
                    }

                    // A null result skips output and keeps the previous preview data in tar and
                    // pc.
                    if (result != null)
                    {
                        DA.SetDataTree(0, result.Total_plinecurve_result);
                        DA.SetDataTree(1, result.Targets);

                        // The output trees are also stored for the preview, so the next
                        // DrawViewportWires call shows this result.
                        tar = result.Targets;
                        pc = result.Total_plinecurve_result;
                    }
                }
            }
        }

        public override void DrawViewportWires(IGH_PreviewArgs args)
        {
            if (Hidden || Locked) return;

            // Only the target tree is checked; the curve preview is drawn whenever targets exist.
            if (tar.DataCount == 0) return;
            SYRONIXCustomPreview.SetTargetPlanesPreview(tar, args, 1, Attributes.Selected);
            SYRONIXCustomPreview.SetToolPathPolylinePreview(pc, args);
        }
    }
}
