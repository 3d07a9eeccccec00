/*
 * Slices a list of input geometry into layered deposition toolpaths, but only when a locally
 * stored license allows it. The constructor reads and parses the license once and sets two flags,
 * which decide where the component is shown and whether SolveInstance runs. Each solve reads the
 * slider groups built in CreateAttributes by index, together with the geometry and zero-plane
 * inputs, and ComputeData passes everything to Offset.CreateShells_SolidSlicing. In parallel mode
 * the work is queued as a task during pre-solve and collected in the output pass; otherwise it
 * runs inline. The output pass caches target planes, polylines and their endpoints, which
 * DrawViewportWires draws and ClearData empties.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using SYRONIX.GH.CustomUI;
using SYRONIX.GH.CustomUI.Containers;
using SYRONIX.GH.Goos;
using SYRONIX.GH.Params;
using GH_IO.Serialization;
using SYRONIX.GH.ToolPathHelper;
using SYRONIX.Utils;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace SYRONIX.GH.ToolPath
{
    /// <summary>
    /// Task-capable, so SolveInstance can queue ComputeData on a worker during pre-solve and fetch
    /// a SolveResults afterwards. The variable-parameter interface is implemented only to refuse
    /// every change, which keeps the parameter list fixed.
    /// </summary>
    public class Slicer_Shell_Solid : GH_TaskCapableComponent<Slicer_Shell_Solid.SolveResults>, IGH_VariableParameterComponent
    {
        #region License
        //License
        private SYRONIXLicense license;
        /// <summary>
        /// Decrypted license text read in the constructor; it is deserialized into licenseDataJson,
        /// whose Package and Authority values set the two flags below.
        /// </summary>
        private GH_String licenseData;
        private SYRONIXLicenseData_Json licenseDataJson;
        /// <summary>
        /// True when any entry of the license Package array is 1 or 2. Together with licenseMemFlag
        /// it gates SolveInstance, and Exposure uses it to hide the component.
        /// </summary>
        private GH_Boolean licenseFlag;
        /// <summary>
        /// True when the license Authority is 0 or 1; this alone is enough to run and show the
        /// component, whatever the packages are.
        /// </summary>
        private GH_Boolean licenseMemFlag;
        #endregion
        
        #region GlobalData
        /// <summary>
        /// Preview caches, filled at the end of each output pass of SolveInstance and read by
        /// DrawViewportWires. Every pass replaces them, so only the latest solve is drawn.
        /// </summary>
        List<Plane> planes_Total;
        DataTree<Polyline> curve_Total;
        private List<Point3d> points;

        #endregion
        
        /// <summary>
        /// Built in CreateAttributes and read by SolveInstance through fixed group and element
        /// indices, so reordering groups or sliders changes which value feeds which argument.
        /// </summary>
        private List<Builtin_UI_Group> UIGroup_List;
        

        #region Component-Specific

        /// <summary>
        /// Initializes a new instance of the Slicer_Shell_Solid class.
        /// </summary>
        public Slicer_Shell_Solid() : base("Slicer (Solid)", "Shell_Solid",
            "Slicing closed planar meshes into horizontal polylines.",
            CategoryName.Name(), SubCategoryName.Cat2())
        {
            
            // The license file is read from its directory, decrypted and deserialized, and the
            // parsed data is handed to licenseAvailability; SolveInstance later checks
            // license.licAvailability before doing anything.
            license = new SYRONIXLicense();
            licenseData = new GH_String( SYRONIXLicense.SYRONIXDecrypt( SYRONIXLicense.licenseRead( new GH_String( SYRONIXDirectory.SYRONIXLicDir() ) ) ) );
            licenseDataJson = JsonSerializer.Deserialize<SYRONIXLicenseData_Json>(licenseData.Value);
            license.licenseAvailability(licenseDataJson);
            licenseFlag = new GH_Boolean( false );
            licenseMemFlag = new GH_Boolean( false );
            // Stops at the first Package entry equal to 1 or 2; for example, {3, 2, 5} sets the
            // flag at index 1. An empty array leaves the flag false.
            for (int p = 0; p < licenseDataJson.Package.Length; p++)
            {
                if ( licenseDataJson.Package[p] == 2 || licenseDataJson.Package[p] == 1 )
                {
                    licenseFlag = new GH_Boolean( true );
                    break;
                }
                else
                {
                    licenseFlag = new GH_Boolean( false );
                }
            }
            if ( licenseDataJson.Authority == 0 || licenseDataJson.Authority == 1 )
                licenseMemFlag = new GH_Boolean( true );
            else
                licenseMemFlag = new GH_Boolean( false );
            
            // Created here so ClearData and DrawViewportWires find non-null collections before the
            // first solve.
            planes_Total = new List<Plane>();
            curve_Total = new DataTree<Polyline>();
            points = new List<Point3d>();
        }

        public override GH_Exposure Exposure
        {
            get
            {
                // Authority 0 or 1 always places the component in the quarternary section. Any
                // other authority shows it there only when licenseFlag is set, and hides it
                // otherwise.
                if (licenseDataJson.Authority == 0 || licenseDataJson.Authority == 1)
                {
                    return GH_Exposure.quarternary;
                }
                else if (!licenseFlag.Value)
                {
                    return GH_Exposure.hidden;
                }
                else
                {
                    return GH_Exposure.quarternary;
                }
            }
        }

        protected override Bitmap Icon => Properties.Resources.slicer;
        public override Guid ComponentGuid => new Guid("7eb0295f-8619-47a8-bf05-098ff2c74acb");

        public override void CreateAttributes()
        {
            // Three groups, in the order SolveInstance indexes them: group 0 holds seven sliders
            // (indices 0 to 6), group 1 three and group 2 two. CreateAttributes must run before
            // SolveInstance, which dereferences this list.
            UIGroup_List = new List<Builtin_UI_Group>()
            {
                new Builtin_UI_Group("工具头设置", new List<UI_Element>()
                {
                    new Builtin_Slider_UI("工具头半径", -3, 10,0,0),
                    new Builtin_Slider_UI("工具头末端最大修边角",1,5,1,0),
                    new Builtin_Slider_UI("直线段上最大设置点数量",0,10,5,0),
                    new Builtin_Slider_UI("允许修边的最大半径百分比",0,5,0.5,1),
                    new Builtin_Slider_UI("工具头末端最大修边退让(x%工具头半径k)",0.4,10,10,1),
                    new Builtin_Slider_UI("工具头末端最大修边退让触发比",0.1,0.5,0.5,1),
                    new Builtin_Slider_UI("公差",0,1,0,2),
                }, true),
                new Builtin_UI_Group("起止点/线设置", new List<UI_Element>()
                {
                    new Builtin_Slider_UI("曲线外扩距离（曲线起始点）", 0,15,0,1),
                    new Builtin_Slider_UI("曲线外扩距离（曲线末尾点）", 1,4,1,0),
                    new Builtin_Slider_UI("启用起止点/连接线倾角变化",0,1,0,2)
                },true),
                new Builtin_UI_Group("几何设置", new List<UI_Element>()
                {
                    new Builtin_Slider_UI("层高度", 1,10,5,0),
                    new Builtin_Slider_UI("拔模角度（度数）", 0,10,0,0)
                },true),
            };
            // Replaces the default attributes so the component carries the slider groups that
            // supply its settings.
            m_attributes = new Builtin_UI_Attributes( this, UIGroup_List );
        }

        /// <summary>
        /// Beyond the base reset, empties the preview caches; DrawViewportWires returns early on an
        /// empty planes_Total, so a cleared component draws nothing until the next output pass.
        /// </summary>
        public override void ClearData()
        {
            base.ClearData();
            planes_Total.Clear();
            curve_Total.Clear();
            points.Clear();
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Accepted as general GeometryBase items rather than being restricted to meshes; a
            // list with no items stops the solve.
            pManager.AddGeometryParameter("Input_Meshes", "Meshes", "Input closed planar meshes.",
                GH_ParamAccess.list);
            // Defaults to World XY when nothing is connected.
            pManager.AddPlaneParameter("Toolpath_ZeroPlane", "ZPln", "Initial Tool Path Generation Plane",
                GH_ParamAccess.item, Plane.WorldXY );
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // SolveInstance writes outputs 0, 1 and 3 by position and the shell data by name, so
            // inserting or reordering outputs here shifts those writes. The Curves output receives
            // the polyline tree.
            pManager.AddParameter(new Param_DepositionToolPath(), "DepositionToolPath", "dToolpath",
                "Generated horizontal slicing contours.",
                GH_ParamAccess.tree);
            pManager.AddBooleanParameter("IsBottomMost", "BottMost", "Whether Current Polyline Is Bottom-Most",
                GH_ParamAccess.item);
            pManager.AddParameter(new Param_SYRONIX_ShellData(), "SYRONIX_ShellData", "ShellData",
                "Current Layer's SYRONIX Shell Data", GH_ParamAccess.item);
            pManager.AddCurveParameter("Curves", "Crvs", "Boundary Curves For Each Polyline",
                GH_ParamAccess.tree );
        }

        /// <summary>
        /// Carries one solve's outputs from ComputeData, possibly produced on a worker task, to the
        /// output pass. A new instance is created on every call.
        /// </summary>
        public class SolveResults
        {
            public DataTree<Polyline> Plines { get; set; }
            public GH_Structure<GH_DepositionToolPath> DepositionToolPath { get; set; }
            public GH_SYRONIX_ShellData SYRONIXShellData { get; set; }
            public bool IsBottMost { get; set; }
        }
        
        
        /// <summary>
        /// Builds fresh output containers and a shell-data record seeded with the layer, tolerance,
        /// partition and order settings and an empty contour structure.
        /// Offset.CreateShells_SolidSlicing then fills or replaces them through its ref parameters.
        /// The method reads and writes no component fields, which is what allows it to run inside
        /// Task.Run.
        /// </summary>
        private SolveResults ComputeData(List<GeometryBase> _geometries, Plane _plane, double _toolRadius, int _activeUIInt1, double _layerWidth, double _maxSegLen,
             double _layerHeight, double _tolerance, double _tiltVal, double _morphDist, 
            int startP2, double _startP, 
             int _partition, int _order )
        {
            SolveResults D = new SolveResults();
            DataTree<Polyline> outline_Regions = new DataTree<Polyline>();
            GH_Structure<GH_DepositionToolPath> outDTP = new GH_Structure<GH_DepositionToolPath>();
            GH_SYRONIX_ShellData baseDTP = new GH_SYRONIX_ShellData( new SYRONIXShellData()
            {
                LayerHeight = _layerHeight,
                LayerWidth = _layerWidth,
                Tolerance = _tolerance,
                TiltVal = _tiltVal,
                Partition = _partition,
                Order = _order,
                SYRONIXContourData = new GH_Structure<GH_SYRONIX_Contour>(),
            } );
            Offset.CreateShells_SolidSlicing( _geometries, _plane, _toolRadius, 
                _activeUIInt1, _layerWidth, 
            _maxSegLen, _layerHeight, _tolerance, _tiltVal, 
            _morphDist, 
            _partition, _order,
            ref outline_Regions, ref outDTP, ref baseDTP, startP2, _startP );
            D.Plines = outline_Regions;
            D.DepositionToolPath = outDTP;
            D.SYRONIXShellData = baseDTP;
            // Bottom-most when _order is an exact multiple of _partition. For example, order 6
            // with partition 3 leaves remainder 0 and gives true, while order 7 leaves 1 and gives
            // false. A partition of 0 throws DivideByZeroException.
            if ((_order % _partition) == 0)
            {
                D.IsBottMost = true;
            }
            else
            {
                D.IsBottMost = false;
            }
            return D;
        }
            
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Nothing is computed or output unless the license is available; otherwise only an
            // error message is raised.
            if ( license.licAvailability == SYRONIXLicense.LicenseAvailability.Available )
            {
                // Either flag is enough: a matching package or a matching authority.
                if (licenseFlag.Value || licenseMemFlag.Value)
                {
                    SolveResults results;
                    // Pre-solve pass of parallel solving: inputs are read and the work is queued,
                    // and outputs are written in the later pass.
                    if (InPreSolve)
                    {
                        List<GeometryBase> geometries = new List<GeometryBase>();
                            
                        GH_Plane zeroPlane = new GH_Plane();
                        
                        GH_Number _toolRadius = new GH_Number();
                        GH_Integer _activeUIInt1 = new GH_Integer();
                        GH_Number _maxSegLen = new GH_Number();
                        GH_Number _morph  = new GH_Number();
                        GH_Number _morphDist = new GH_Number();
                        GH_Number _morphMin = new GH_Number();
                        GH_Number _tolerance = new GH_Number();
                        
                        GH_Integer _layerHeight = new GH_Integer();
                        GH_Integer _tiltVal = new GH_Integer ();
                        
                        GH_Number _startP1 = new GH_Number();
                        GH_Integer _startP2 = new GH_Integer();
                        GH_Number _startP3 = new GH_Number();
                        
                        //Slider0
                        var uiToolRadius = UIGroup_List[0].UIElements[0] as Builtin_Slider_UI;
                        var uiToolMaxRoundRadius = UIGroup_List[0].UIElements[1] as Builtin_Slider_UI;
                        var uiMaxSegmentCount = UIGroup_List[0].UIElements[2] as Builtin_Slider_UI;
                        var uiMaxRoundingRadiusPercentage = UIGroup_List[0].UIElements[3] as Builtin_Slider_UI;
                        var uiMaxMorphDist = UIGroup_List[0].UIElements[4] as Builtin_Slider_UI;
                        var uiMaxMorphMin = UIGroup_List[0].UIElements[5] as Builtin_Slider_UI;
                        var uiTolerance = UIGroup_List[0].UIElements[6] as Builtin_Slider_UI;
                        //Slider1
                        var uiStartPo1 = UIGroup_List[1].UIElements[0] as Builtin_Slider_UI;
                        var uiStartPo2 = UIGroup_List[1].UIElements[1] as Builtin_Slider_UI;
                        var uiStartPo3 = UIGroup_List[1].UIElements[2] as Builtin_Slider_UI;
                        //Slider2
                        var uilayerHeight = UIGroup_List[2].UIElements[0] as Builtin_Slider_UI;
                        var uitiltVal = UIGroup_List[2].UIElements[1] as Builtin_Slider_UI;
                        
                        // Sliders hold doubles, and the integer settings are truncated toward zero
                        // by these casts; for example, 4.9 becomes 4.
                        _toolRadius = new GH_Number(uiToolRadius.CurrentValue);
                        _activeUIInt1 = new GH_Integer((int) uiToolMaxRoundRadius.CurrentValue);
                        _maxSegLen = new GH_Number( uiMaxSegmentCount.CurrentValue );
                        _morph = new GH_Number( uiMaxRoundingRadiusPercentage.CurrentValue );
                        _morphDist = new GH_Number( uiMaxMorphDist.CurrentValue );
                        _morphMin = new GH_Number( uiMaxMorphMin.CurrentValue );
                        _tolerance = new GH_Number( uiTolerance.CurrentValue );
                        
                        _startP1 = new GH_Number( uiStartPo1.CurrentValue );
                        // Abs is applied before truncation, so -2.7 becomes 2.
                        _startP2 = new GH_Integer( (int)Math.Abs(uiStartPo2.CurrentValue) );
                        _startP3 = new GH_Number( Math.Abs(uiStartPo3.CurrentValue) );
                        
                        _layerHeight = new GH_Integer( (int)uilayerHeight.CurrentValue );
                        _tiltVal = new GH_Integer( (int)uitiltVal.CurrentValue );
                        
                        // A missing input ends this pass without queuing a task.
                        if (!DA.GetDataList("Input_Meshes", geometries)) return;
                        if (!DA.GetData( "Toolpath_ZeroPlane", ref zeroPlane ))
                            return;
                        
                        Task<SolveResults> task = null;
                        // The lambda captures this iteration's locals, so each queued task works
                        // on its own inputs. CancelToken lets the solver cancel pending tasks.
                        task = Task.Run( () => ComputeData(geometries, zeroPlane.Value, _toolRadius.Value, _activeUIInt1.Value,
                                    _maxSegLen.Value, _morph.Value, _morphDist.Value, _morphMin.Value, _tolerance.Value,
                                    _startP1.Value, _startP2.Value, _startP3.Value, _layerHeight.Value, _tiltVal.Value
                                ), CancelToken );
                        // Registering the task lets the output pass retrieve its result through
                        // GetSolveResults.
                        TaskList.Add( task );
                        return;

                    }
                    else
                    {
                        List<GeometryBase> geometries = new List<GeometryBase>();
                            
                        GH_Plane zeroPlane = new GH_Plane();
                        
                        GH_Number _toolRadius = new GH_Number();
                        GH_Integer _activeUIInt1 = new GH_Integer();
                        GH_Number _maxSegLen = new GH_Number();
                        GH_Number _morph  = new GH_Number();
                        GH_Number _morphDist = new GH_Number();
                        GH_Number _morphMin = new GH_Number();
                        GH_Number _tolerance = new GH_Number();
                        
                        GH_Integer _layerHeight = new GH_Integer();
                        GH_Integer _tiltVal = new GH_Integer ();
                        
                        GH_Number _startP1 = new GH_Number();
                        GH_Integer _startP2 = new GH_Integer();
                        GH_Number _startP3 = new GH_Number();
                        // When no queued result is available, for example when the solve is not
                        // parallel, the same inputs are read here and ComputeData runs inline.
                        if (!base.GetSolveResults( DA, out results))
                        {
                            //Slider0
                            var uiToolRadius = UIGroup_List[0].UIElements[0] as Builtin_Slider_UI;
                            var uiToolMaxRoundRadius = UIGroup_List[0].UIElements[1] as Builtin_Slider_UI;
                            var uiMaxSegmentCount = UIGroup_List[0].UIElements[2] as Builtin_Slider_UI;
                            var uiMaxRoundingRadiusPercentage = UIGroup_List[0].UIElements[3] as Builtin_Slider_UI;
                            var uiMaxMorphDist = UIGroup_List[0].UIElements[4] as Builtin_Slider_UI;
                            var uiMaxMorphMin = UIGroup_List[0].UIElements[5] as Builtin_Slider_UI;
                            var uiTolerance = UIGroup_List[0].UIElements[6] as Builtin_Slider_UI;
                            
                            //Slider1
                            var uiStartPo1 = UIGroup_List[1].UIElements[0] as Builtin_Slider_UI;
                            var uiStartPo2 = UIGroup_List[1].UIElements[1] as Builtin_Slider_UI;
                            var uiStartPo3 = UIGroup_List[1].UIElements[2] as Builtin_Slider_UI;
                            //Slider2
                            var uilayerHeight = UIGroup_List[2].UIElements[0] as Builtin_Slider_UI;
                            var uitiltVal = UIGroup_List[2].UIElements[1] as Builtin_Slider_UI;
                            
                            _toolRadius = new GH_Number(uiToolRadius.CurrentValue);
                            _activeUIInt1 = new GH_Integer((int) uiToolMaxRoundRadius.CurrentValue);
                            _maxSegLen = new GH_Number( uiMaxSegmentCount.CurrentValue );
                            _morph = new GH_Number( uiMaxRoundingRadiusPercentage.CurrentValue );
                            _morphDist = new GH_Number( uiMaxMorphDist.CurrentValue );
                            _morphMin = new GH_Number( uiMaxMorphMin.CurrentValue );
                            _tolerance = new GH_Number( uiTolerance.CurrentValue );
                            
                            _startP1 = new GH_Number( uiStartPo1.CurrentValue );
                            _startP2 = new GH_Integer( (int)Math.Abs(uiStartPo2.CurrentValue) );
                            _startP3 = new GH_Number( Math.Abs(uiStartPo3.CurrentValue) );
                            
                            _layerHeight = new GH_Integer( (int)uilayerHeight.CurrentValue );
                            _tiltVal = new GH_Integer( (int)uitiltVal.CurrentValue );
                            
                            if (!DA.GetDataList("Input_Meshes", geometries)) return;
                            if (!DA.GetData( "Toolpath_ZeroPlane", ref zeroPlane ))
                                return;
                
                            // Same argument list as the queued call, so serial and parallel solves
                            // compute identical results.
                            results = ComputeData(geometries, zeroPlane.Value, _toolRadius.Value, _activeUIInt1.Value, _maxSegLen.Value, _morph.Value, _morphDist.Value, _morphMin.Value, _tolerance.Value,
                    _startP1.Value, _startP2.Value, _startP3.Value, _layerHeight.Value, _tiltVal.Value);
                        }
                        //Output
                        if (results != null)
                        {
                            // The toolpath tree goes to output 0, the flag to 1, the shell data by
                            // name and the polylines to output 3.
                            DA.SetDataTree(0, results.DepositionToolPath );
                            DA.SetData(1, results.IsBottMost);
                            DA.SetData("SYRONIX_ShellData", results.SYRONIXShellData);
                            DA.SetDataTree(3, results.Plines);
                            // Flattens the target planes of every toolpath in the structure for
                            // the selection preview.
                            planes_Total = results.DepositionToolPath.SelectMany(a => a.Value.TargetPlanes).ToList();
                            curve_Total = results.Plines;
                            // Each polyline adds its first and last point, so n polylines give 2n
                            // points; a closed polyline contributes the same point twice.
                            points = results.Plines.AllData().Select( a => new Point3d[]
                            {
                                a.First,
                                a.Last
                            } ).SelectMany( a => a ).ToList();
                        }
                    }
                }
                else if (!licenseFlag.Value && !licenseMemFlag.Value)
                {
                    // Reached only when both flags are off, because the branch above handles
                    // either flag being set.
                    AddRuntimeMessage( GH_RuntimeMessageLevel.Error, "没有此功能" );
                }
                return;
            }
            else
            {
                // Raised when the license is not available; no outputs are set, so downstream
                // components receive nothing from this solve.
                AddRuntimeMessage( GH_RuntimeMessageLevel.Error, "许可证过期" );
            }
        }

        #endregion

        /// <summary>
        /// Adds nothing to the base serialization; this method writes no slider values.
        /// </summary>
        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            return base.Write( writer );
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            return base.Read(reader);
        }

        /// <summary>
        /// Refusing insertion and removal on both sides keeps the parameter indices used by
        /// SolveInstance stable.
        /// </summary>
        bool IGH_VariableParameterComponent.CanInsertParameter(GH_ParameterSide side, int index)
        {
            return false;
        }

        bool IGH_VariableParameterComponent.CanRemoveParameter(GH_ParameterSide side, int index)
        {
            return false;
        }

        IGH_Param IGH_VariableParameterComponent.CreateParameter(GH_ParameterSide side, int index)
        {
            // Returns no parameter; insertion is refused for every side and index anyway.
            return null;
        }

        bool IGH_VariableParameterComponent.DestroyParameter(GH_ParameterSide side, int index)
        {
            return false;
        }

        /// <summary>
        /// Left empty because no parameter changes are allowed.
        /// </summary>
        void IGH_VariableParameterComponent.VariableParameterMaintenance()
        {

        }

        public override void DrawViewportWires(IGH_PreviewArgs args)
        {
            // Draws only when the component is visible, unlocked and has cached target planes from
            // a solve.
            if ( Hidden ) return;
            if ( Locked ) return;
            if (planes_Total.Count == 0) return;
            
            // Target planes appear only while the component is selected, whereas endpoints and
            // polylines are drawn whenever the checks above pass.
            if (Attributes.Selected)
                SYRONIXCustomPreview.SetTargetPlanesPreview(planes_Total, args, 1, false);
            
            SYRONIXCustomPreview.SetPointsPreview( points, args );
            // Alpha 175 of 255 draws the toolpath polylines partly transparent over the model.
            SYRONIXCustomPreview.SetToolPathPolylinePreview(curve_Total.AllData(), args, Color.FromArgb(175,7, 89, 139), 1 );
        }
    }
}
