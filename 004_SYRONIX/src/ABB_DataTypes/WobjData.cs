using System;
using System.Linq;
using SYRONIX.Enum;
using Rhino.Geometry;
using System.Runtime.CompilerServices;
using SYRONIX.ABB_Helper;

namespace SYRONIX.ABB_DataTypes
{
    public partial class WobjData : ABB_DataType, IProgramData
    {
        static WobjData()
        {
            _programDataID = ProgramDataID.WobjData;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public WobjData()
        {
            // With no name given, the optional argument stays empty, so instructions skip the
            // ObjectFrame argument.
            m_name = "workObject";
            m_optionalArgumentSyntax = "";
            m_robhold = false;
            // ufprog is true for a fixed user frame; only the positioner constructor sets it false
            // and names a mechanical unit.
            m_ufprog = true;
            m_ufmecunit = "";

            m_userframe_Pl = Plane.WorldXY;
            // The object frame starts equal to the user frame, so the object pose relative to it
            // is the identity.
            m_objectframe_Pl = new Plane(m_userframe_Pl);

            // The poses are derived from the planes once, here. Later changes through the plane
            // setters do not update the written poses.
            GenerateProgDataForValue(m_userframe_Pl, m_objectframe_Pl);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public WobjData(String name, Plane worldPlane)
        {
            m_name = name;
            m_optionalArgumentSyntax = "\\ObjectFrame:=" + name;
            m_robhold = false;
            m_ufprog = true;
            m_ufmecunit = "";

            m_userframe_Pl = worldPlane;
            m_objectframe_Pl = new Plane(m_userframe_Pl);

            GenerateProgDataForValue(m_userframe_Pl, m_objectframe_Pl);
        }


        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public WobjData(String name, Positioner positioner)
        {
            m_name = name;
            m_optionalArgumentSyntax = "\\ObjectFrame:=" + name;
            m_robhold = false;
            m_ufprog = false;
            m_ufmecunit = positioner.Name;

            //Rotate 180 because userframe of positioner cannot be rotatet
            Plane positionerFCPL = positioner.PositionerFCPl.Value;
            // Half a turn about Z flips the X and Y axes and keeps Z.
            positionerFCPL.Rotate(Math.PI, positionerFCPL.ZAxis);
      
            m_userframe_Pl = positionerFCPL;
            m_objectframe_Pl = new Plane(m_userframe_Pl);

            GenerateProgDataForValue(m_userframe_Pl, m_objectframe_Pl);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public WobjData(String name, Plane worldPlane, Plane objectFrame)
        {
            m_name = name;
            m_optionalArgumentSyntax = "\\ObjectFrame:=" + name;
            m_robhold = false;
            m_ufprog = true;
            m_ufmecunit = "";

            m_userframe_Pl = worldPlane;
            m_objectframe_Pl = objectFrame;

            GenerateProgDataForValue(worldPlane, objectFrame);
        }

        public WobjData(WobjData wobjData)
        {
            m_name = wobjData.Name;
            m_optionalArgumentSyntax = wobjData.OptionalArgumentSyntax;
            m_robhold = wobjData.RobHold;
            m_ufprog = wobjData.UFProgrammed;
            m_ufmecunit = wobjData.UfMecUnit;

            // Planes and poses are copied as stored, with no recompute, so any mismatch between
            // them carries over.
            m_userframe_Pl = wobjData.UserFramePl;
            m_objectframe_Pl = wobjData.ObjectFramePl;

            m_userFrame = wobjData.UserFramePose;
            m_objectFrame = wobjData.ObjectFramePose;
        }

        private void GenerateProgDataForValue(Plane userFramePlane, Plane objectFramePlane)
        {
            // The user frame pose is absolute; the object frame pose is expressed relative to the
            // user frame plane.
            Orient orient = Target_Helper.GetOrient_ABBQuaternion(userFramePlane);
            m_userFrame = new Pose(userFramePlane, orient);
            m_objectFrame = Target_Helper.GetPose_On_BasePlane(userFramePlane, objectFramePlane);
        }

        public override ABB_DataType Duplicate()
        {
            return new WobjData(this);
        }

        public IProgramData DuplicateProgramData()
        {
            return new WobjData(this);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override string Write_ABBType_Declaration()
        {
            string Decl_Str = String.Concat(new string[]
              {
                "PERS wobjdata ",
                m_name,
                ":=[",
                m_robhold.ToString().ToUpper(),
                ",",
                m_ufprog.ToString().ToUpper(),
                ",\"",
                m_ufmecunit,
                "\",",
                m_userFrame.Write_ABBType_Declaration(),
                ",",
                m_objectFrame.Write_ABBType_Declaration(),
                "];"
              });
            return Decl_Str;
        }

        public override bool IsValid
        {
            get
            {
                // Only the planes are checked, not the poses that are written out.
                if (!m_userframe_Pl.IsValid) return false;
                if (!m_objectframe_Pl.IsValid) return false;
                return true;
            }
        }


        #region IABB_ProgramData

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }
        #endregion

        public bool RobHold
        {
            get { return m_robhold; }
            set { m_robhold = value; }
        }

        public bool UFProgrammed
        {
            get { return m_ufprog; }
            set { m_ufprog = value; }
        }

        public string UfMecUnit
        {
            get { return m_ufmecunit; }
            set { m_ufmecunit = value; }
        }

        public Pose UserFramePose
        {
            get { return m_userFrame; }
            set { m_userFrame = value; }
        }

        public Pose ObjectFramePose
        {
            get { return m_objectFrame; }
            set { m_objectFrame = value; }
        }

        public string OptionalArgumentSyntax
        {
            get { return m_optionalArgumentSyntax; }
        }

        public Plane UserFramePl
        {
            get { return m_userframe_Pl; }
            set { m_userframe_Pl = value; }
        }

        public Plane ObjectFramePl
        {
            get { return m_objectframe_Pl; }
            set { m_objectframe_Pl = value; }
        }

        public ProgramDataID ProgramDataID
        {
            get { return _programDataID; }
        }
    }
}
