/*
 * Represents one robot target. A world plane is turned half a turn about its own Y axis, mapped
 * onto the work object's frame, and split into the translation and quaternion orientation that the
 * RAPID robtarget declaration writes, alongside the configuration and external-axis data. Every
 * constructor except the parameterless one calls DefaultSet, which reads the work object, so the
 * work object has to be assigned before DefaultSet runs. A second plane is kept for the solver.
 * For a positioner target it is either the world plane moved by the external-axis transform or an
 * explicitly given plane.
 */
using System.Globalization;
using Rhino;
using Rhino.Geometry;

using SYRONIX.ABB_Helper;
using SYRONIX.Enum;

namespace SYRONIX.ABB_DataTypes
{
    public class RobTarget : ABB_DataType, IProgramData
    {
        private static ProgramDataID _programDataID;
        private string _name;
        private Plane _target_On_World;
        private Plane _target_On_World_Solver;
        private Plane _flipped_Target_on_World;
        private WobjData _wobjData;
        private Point3d _trans;
        private Orient _rotation;

        //Constructors
        public RobTarget() => OnPositioner = false;
        /// <summary>
        /// Plain target: the solver plane is the world plane itself, and the target gets fresh
        /// configuration and external-axis data.
        /// </summary>
        public RobTarget(string name, Plane target, WobjData wobjData)
        {
            OnPositioner = false;
            _name = name;
            _target_On_World = target;
            _wobjData = wobjData;
            DefaultSet();
            ConfData = new Confdata();
            this.Extjoint = new Extjoint();
            _target_On_World_Solver = _target_On_World;
        }
        /// <summary>
        /// Positioner target: the solver plane starts as a copy of the world plane, since Plane is
        /// a struct. Only that copy is moved by transformForExtjointAngles, so Trans and Rotation
        /// still come from the unmoved world plane. OnPositioner is set false and then true, so it
        /// ends true.
        /// </summary>
        public RobTarget(string name, Plane target, WobjData wobjData, Extjoint eAxes, Transform transformForExtjointAngles)
        {
            OnPositioner = false;
            _name = name;
            _target_On_World = target;
            _wobjData = wobjData;
            ConfData = new Confdata();
            this.transformForExtjointAngles = transformForExtjointAngles;
            this.Extjoint = eAxes;
            OnPositioner = true;
            DefaultSet();
            _target_On_World_Solver = _target_On_World;
            _target_On_World_Solver.Transform(transformForExtjointAngles);
        }
        /// <summary>
        /// Same as the positioner constructor above, but the solver plane is taken as given rather
        /// than derived from the transform.
        /// </summary>
        public RobTarget(string name, Plane target, Plane targetForSolver, WobjData wobjData, Extjoint eAxes, Transform transformForExtjointAngles)
        {
            OnPositioner = false;
            _name = name;
            _target_On_World = target;
            _wobjData = wobjData;
            ConfData = new Confdata();
            this.transformForExtjointAngles = transformForExtjointAngles;
            this.Extjoint = eAxes;
            OnPositioner = true;
            DefaultSet();
            _target_On_World_Solver = targetForSolver;
        }
        /// <summary>
        /// The copy recomputes Trans and Rotation from the source's world plane and work object, so
        /// values set directly on the source's Trans or Rotation are not carried over. OnPositioner
        /// ends false and transformForExtjointAngles is left unset.
        /// </summary>
        public RobTarget(RobTarget a)
        {
            OnPositioner = false;
            _name = a.Name;
            _target_On_World = a.TargetPl_On_World;
            _target_On_World_Solver = a.TargetPl_On_World_for_Solver;
            _wobjData = a.WobjData;
            DefaultSet();
            ConfData = a.ConfData;
            this.Extjoint = a.Extjoint;
        }
        /// <summary>
        /// The 180-degree turn about the target's Y axis maps X to -X and Z to -Z while Y stays.
        /// For example, a plane with Z=(0,0,1) ends with Z=(0,0,-1). The result is then mapped
        /// through the change of basis between world XY and the work object frame before
        /// translation and orientation are read from it.
        /// </summary>
        private void DefaultSet()
        {
            _flipped_Target_on_World = new Plane(_target_On_World);
            _flipped_Target_on_World.Transform(Transform.Rotation(RhinoMath.ToRadians(180), _target_On_World.YAxis, _target_On_World.Origin));
            _flipped_Target_on_World.Transform(Transform.ChangeBasis(Plane.WorldXY, _wobjData.ObjectFramePl));
            Orient orient = Target_Helper.GetOrient_RhinoQuaternion(_flipped_Target_on_World);
            _trans = new Point3d(_flipped_Target_on_World.Origin);
            _rotation = new Orient(orient);
        }



        //Functions
        public override ABB_DataType Duplicate() { return new RobTarget(this); }
        public IProgramData DuplicateProgramData() { return new RobTarget(this); }
        /// <summary>
        /// Writes "[[x,y,z],orientation,config,external axes]"; the numbers use the invariant
        /// culture, so the decimal separator is always a point.
        /// </summary>
        public override string Write_ABBType_Declaration()
        {
            return "CONST robtarget " +
                _name +
                ":=" +
                "[" +
                "[" + _trans.X.ToString(CultureInfo.InvariantCulture) + "," + _trans.Y.ToString(CultureInfo.InvariantCulture) + "," + _trans.Z.ToString(CultureInfo.InvariantCulture) + "]" +
                "," +
                _rotation.Write_ABBType_Declaration() +
                "," +
                ConfData.Write_ABBType_Declaration() +
                "," +
                    this.Extjoint.Write_ABBType_Declaration()+
                "];\n";
        }



        //Properties
        public string Name { get => _name; set => _name = value; }
        public WobjData WobjData { get => _wobjData; set => _wobjData = value; }
        /// <summary>
        /// Setting the world plane here does not recompute Trans, Rotation or the flipped plane;
        /// those are derived only in DefaultSet during construction.
        /// </summary>
        public Plane TargetPl_On_World { get => _target_On_World; set => _target_On_World = value; }
        public Plane TargetPl_On_World_for_Solver { get => _target_On_World_Solver; set => _target_On_World_Solver = value; }
        public Plane FlippedTargetPl_BasedOn_Wobj { get => _flipped_Target_on_World; }
        public Point3d Trans { get => _trans; set => _trans = value; }
        public Orient Rotation { get => _rotation; set => _rotation = value; }
        public int ProgramDataID => (int)_programDataID;
        public Transform transformForExtjointAngles { get; set; }
        public Confdata ConfData { get; set; }
        public Extjoint Extjoint { get; set; }
        /// <summary>
        /// True for targets built with external axes; the solver gives each of them the next branch
        /// of positioner joint planes.
        /// </summary>
        public bool OnPositioner { get; set; }
        public override bool IsValid => _target_On_World.IsValid;
    }
}
