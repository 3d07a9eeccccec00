using System;
using System.Globalization;
using Rhino.Geometry;

namespace SYRONIX.ABB_DataTypes
{
    /// <summary>
    /// This class establishes the ABB_DataTypes - and whether it is Valid or not. 
    /// </summary>
    public abstract class ABB_DataType
    {
        public abstract bool IsValid { get; }

        /// <summary>
        /// Instruments a Duplicate of the following ABB_DataType.
        /// </summary>
        public abstract ABB_DataType Duplicate();
        public abstract string Write_ABBType_Declaration();

        /// <summary>The RAPID declaration, as the parameters show it.</summary>
        public override string ToString() => Write_ABBType_Declaration().Trim();
    }




    public class ArcData : ABB_DataType
    {

        private int weldSchedule;
        private int weldMode;
        private double weldVoltage;
        private double weldWireFeed;
        private double weldControl;
        private double current;
        private double weldVoltage2;
        private double weldWireFeed2;
        private double weldControl2;

        public ArcData()
        {
            weldSchedule = 0;
            weldMode = 0;
            weldVoltage = 0.0;
            weldWireFeed = 0.0;
            weldControl = 0.0;
            current = 0.0;
            weldVoltage2 = 0.0;
            weldWireFeed2 = 0.0;
            weldControl2 = 0.0;
        }


        public ArcData(
            int weldSchedule,
            int weldMode,
            double weldVoltage,
            double weldWireFeed,
            double weldControl,
            double current,
            double weldVoltage2,
            double weldWireFeed2,
            double weldControl2)
        {
            this.weldSchedule = weldSchedule;
            this.weldMode = weldMode;
            this.weldVoltage = weldVoltage;
            this.weldWireFeed = weldWireFeed;
            this.weldControl = weldControl;
            this.current = current;
            this.weldVoltage2 = weldVoltage2;
            this.weldWireFeed2 = weldWireFeed2;
            this.weldControl2 = weldControl2;
        }


        public ArcData(
            int weldSchedule,
            int weldMode,
            double weldVoltage,
            double weldWireFeed,
            double weldControl,
            double current)
        {
            this.weldSchedule = weldSchedule;
            this.weldMode = weldMode;
            this.weldVoltage = weldVoltage;
            this.weldWireFeed = weldWireFeed;
            this.weldControl = weldControl;
            this.current = current;
            this.weldVoltage2 = 0.0;
            this.weldWireFeed2 = 0.0;
            this.weldControl2 = 0.0;
        }


        /// <summary>
        /// The array needs at least 9 entries, or it throws. The first two are cast to int, which
        /// drops any fraction: 2.9 becomes 2.
        /// </summary>
        public ArcData(double[] arr)
        {
            this.weldSchedule = (int)arr[0];
            this.weldMode = (int)arr[1];
            this.weldVoltage = arr[2];
            this.weldWireFeed = arr[3];
            this.weldControl = arr[4];
            this.current = arr[5];
            this.weldVoltage2 = arr[6];
            this.weldWireFeed2 = arr[7];
            this.weldControl2 = arr[8];
        }

        public ArcData(ArcData conf)
        {
            this.weldSchedule = conf.Schedule;
            this.weldMode = conf.Mode;
            this.weldVoltage = conf.Voltage;
            this.weldWireFeed = conf.WireFeed;
            this.weldControl = conf.Control;
            this.current = conf.Current;
            this.weldVoltage2 = conf.Voltage2;
            this.weldWireFeed2 = conf.WireFeed2;
            this.weldControl2 = conf.Control2;
        }

        public override string ToString()
        {
            if (!IsValid) return "ArcData_null";
            return "[WeldSchedule, WeldMode, Voltage, WireFeed, Control, Current, Voltage2, WireFeed2, Control2]";
        }


        /// <summary>
        /// Calls Copy Constructor to return a new ArcData with the same properties as the base ArcData.
        /// </summary>
        /// <returns>An ArcDat object with identical properties of the input ArcData.</returns>
        public override ABB_DataType Duplicate()
        {
            return new ArcData(this);
        }

        public override string Write_ABBType_Declaration()
        {
            string rapidCode = "[" + weldSchedule + ", " + weldMode + ", " +
            weldVoltage.ToString(CultureInfo.InvariantCulture) + ", " + weldWireFeed.ToString(CultureInfo.InvariantCulture) + ", " + weldControl.ToString(CultureInfo.InvariantCulture) +
            ", " + current.ToString(CultureInfo.InvariantCulture) + ", " + weldVoltage2.ToString(CultureInfo.InvariantCulture) + ", " + weldWireFeed2.ToString(CultureInfo.InvariantCulture) + ", " + weldControl2.ToString(CultureInfo.InvariantCulture) + "]";
            return rapidCode;

        }

        public override bool IsValid => true;

        public int Schedule { get => weldSchedule; set => weldSchedule = value; }
        public int Mode { get => weldMode; set => weldMode = value; }
        public double Voltage { get => weldVoltage; set => weldVoltage = value; }
        public double WireFeed { get => weldWireFeed; set => weldWireFeed = value; }
        public double Control { get => weldControl; set => weldControl = value; }
        public double Current { get => current; set => current = value; }
        public double Voltage2 { get => weldVoltage2; set => weldVoltage2 = value; }
        public double WireFeed2 { get => weldWireFeed2; set => weldWireFeed2 = value; }
        public double Control2 { get => weldControl2; set => weldControl2 = value; }

    }


    public class Confdata : ABB_DataType
    {
        private int cf1;
        private int cf4;
        private int cf6;
        private int cfx;
        /// <summary>
        /// Holds the same four values as the separate fields. Setting ConfValues later changes only
        /// this array, which is what Write_ABBType_Declaration reads.
        /// </summary>
        private int[] Conf;

        public Confdata()
        {
            cf1 = 0;
            cf4 = 0;
            cf6 = 0;
            cfx = 0;
            Conf = new int[] { cf1, cf4, cf6, cfx };
        }

        public Confdata(int cf1, int cf4, int cf6, int cfx)
        {
            this.cf1 = cf1;
            this.cf4 = cf4;
            this.cf6 = cf6;
            this.cfx = cfx;
            this.Conf = new int[]{ cf1, cf4, cf6, cfx };
        }

        public Confdata(int[] arr)
        {
           cf1 = arr[0];
           cf4 = arr[1];
           cf6 = arr[2];
           cfx = arr[3];
           // Keeps the caller's array, so later changes to that array show up through ConfValues.
           // It needs at least 4 entries.
           this.Conf = arr;
        }

        public Confdata(Confdata conf)
        {
            this.cf1 = conf.ConfValues[0];
            this.cf4 = conf.ConfValues[1];
            this.cf6 = conf.ConfValues[2];
            this.cfx = conf.ConfValues[3];
            // The copy shares the source's array rather than cloning it.
            this.Conf = conf.ConfValues;
        }

        public override string ToString()
        {
            if (!IsValid ) return "confdata_null";
            return "[confValues]";
        }


        /// <summary>
        /// Calls Copy Constructor to return a new Confdata with the same properties as the base Confdata.
        /// </summary>
        /// <returns>A Confdata object with identical properties of the input Confdata.</returns>
        public override ABB_DataType Duplicate()
        {
            return new Confdata(this);
        }

        public override string Write_ABBType_Declaration()
        {
            string rapidCode = "[" + Conf[0] + ", " + Conf[1] + ", " +
            Conf[2] + ", " + Conf[3] + "]";
            return rapidCode;

        }

        public override bool IsValid => true;
        public int[] ConfValues { get => Conf; set => Conf = value; }
    }

    public class Extjoint : ABB_DataType
    {
        private string eax_a;
        private string eax_b;
        private string eax_c;
        private string eax_d;
        private string eax_e;
        private string eax_f;

        public string _eax_a { get => eax_a; set => eax_a = value; }
        public string _eax_b { get => eax_b; set => eax_b = value; }
        public string _eax_c { get => eax_c; set => eax_c = value; }
        public string _eax_d { get => eax_d; set => eax_d = value; }
        public string _eax_e { get => eax_e; set => eax_e = value; }
        public string _eax_f { get => eax_f; set => eax_f = value; }

        /// <summary>
        /// Creates a default extJoint Data type.
        /// </summary>
        public Extjoint()
        {
            // Stored as text so the 9E9 marker of an unused axis is written straight into the
            // declaration.
            this._eax_a = "9E9";
            this._eax_b = "9E9";
            this._eax_c = "9E9";
            this._eax_d = "9E9";
            this._eax_e = "9E9";
            this._eax_f = "9E9";
        }

        /// <summary>
        /// Creates an extJoint with the given positions on its second and third axis. 
        /// </summary>
        public Extjoint(double eax_a, double eax_b)
        {
            // The two arguments go to the second and third axes, b and c, not to a and b.
            this._eax_a = "9E9";
            this._eax_b = eax_a.ToString(CultureInfo.InvariantCulture);
            this._eax_c = eax_b.ToString(CultureInfo.InvariantCulture);
            this._eax_d = "9E9";
            this._eax_e = "9E9";
            this._eax_f = "9E9";
        }

        /// <summary>
        /// Creates an extJoint with knwon positions for ALL six axis. 
        /// </summary>
        public Extjoint(double eax_a, double eax_b, double eax_c, double eax_d, double eax_e, double eax_f)
        {
            this._eax_a = eax_a.ToString(CultureInfo.InvariantCulture);
            this._eax_b = eax_b.ToString(CultureInfo.InvariantCulture);
            this._eax_c = eax_c.ToString(CultureInfo.InvariantCulture);
            this._eax_d = eax_d.ToString(CultureInfo.InvariantCulture);
            this._eax_e = eax_e.ToString(CultureInfo.InvariantCulture);
            this._eax_f = eax_f.ToString(CultureInfo.InvariantCulture);
        }



        /// <summary>
        /// Copy constructor for Extjoint.
        /// </summary>
        public Extjoint(Extjoint extJoint)
        {

            this._eax_a = extJoint._eax_a;
            this._eax_b = extJoint._eax_b;
            this._eax_c = extJoint._eax_c;
            this._eax_d = extJoint._eax_d;
            this._eax_e = extJoint._eax_e;
            this._eax_f = extJoint._eax_f;
        }





        public override string ToString()
        {
            if (!IsValid) return "Extjoint_null";
            return "[extJoint]";
        }


        /// <summary>
        /// Calls Copy Constructor to return a new ExtJoint with the same properties as the base ExtJoint.
        /// </summary>
        /// <returns>An Extjoint object with identical properties of the input ExtJoint.</returns>
        public override ABB_DataType Duplicate()
        {

            return new Extjoint(this);
        }
        public override string Write_ABBType_Declaration()
        {
            string rapidCode = "[" + _eax_a + ", " + _eax_b + ", " + _eax_c + ", " +
            _eax_d + ", " + _eax_e + ", " + _eax_f + "]";
            return rapidCode;
        }

        public override bool IsValid => true;
    }



    /// <summary>
    /// JointTarget specifies a target position that does not require any configuration or singularity handling.
    /// </summary>
    public class JointTarget : ABB_DataType
    {
        private string extJoint = "";
        private RobJoint robJoint;
        private Extjoint extJoint2;

        public JointTarget() { }
        public JointTarget(JointTarget jointTarget)
        {
            this.extJoint = jointTarget.extJoint;
            this.robJoint = jointTarget.robJoint;
            this.extJoint2 = jointTarget.extJoint2;

        }

        public override string ToString()
        {
            if (!IsValid)
                return "JointTarget_null";
            return "[robJoint, extJoint]";
        }

        /// <summary>
        /// Calls Copy Constructor to return a new JointTarget with the same properties as the base JointTarget.
        /// </summary>
        /// <returns>A JointTarget object with identical properties of the input JointTarget.</returns>
        public override ABB_DataType Duplicate()
        {
            return new JointTarget(this);
        }

        public override string Write_ABBType_Declaration()
        {
            throw new NotImplementedException();
        }

        public override bool IsValid
        {
            get
            {
                // robJoint and extJoint2 are never assigned by the constructors shown, so when
                // extJoint is non-empty these checks dereference null.
                if (extJoint == "" || extJoint == null) return false;
                if (!robJoint.IsValid) return false;
                if (!extJoint2.IsValid) return false;

                return true;
            }
        }

    }



    /// <summary>
    /// Using the RAPID loaddata an identification of a particular tool is created. This includes the mass of the tool, and its centre of gravity.
    /// </summary>
    public class LoadData : ABB_DataType
    {
        private double mass;
        private Point3d cog;
        /// <summary>
        /// Static, so every LoadData shares one identity orientation, and AoM has no setter.
        /// </summary>
        private static Orient aom = new Orient(1, 0, 0, 0);
        private Point3d inertia;


        /// <summary>
        /// Creates a loaddata with the given mass, centre of gravity and inertia.
        /// </summary>
        public LoadData(double mass, Point3d cog, Point3d inertia)
        {
            this.mass = mass;
            this.cog = cog;
            this.inertia = inertia;
        }

        public LoadData(LoadData loadData)
        {
            this.mass = loadData.Mass;
            this.cog = loadData.CoG;
            this.inertia = loadData.Inertia;
        }

        public override string ToString()
        {
            if (!IsValid) return "LoadData_null";
            return "[Mass, CoG[x,y,z], Inertia]";
        }

        /// <summary>
        /// Calls Copy Constructor to return a new LoadData with the same properties as the base LoadData.
        /// </summary>
        /// <returns>A LoadData object with identical properties of the input LoadData.</returns>
        public override ABB_DataType Duplicate()
        {
            return new LoadData(this);
        }

        /// <summary>
        /// For instrutions where my_mass is the name of the variable identifier: 
        /// VAR loaddata my_mass:= [5.6, [0, 0, 50], [1, 0, 0, 0], 0, 0, 0];
        /// 
        /// OR 
        /// 
        /// PERS loaddata my_mass:= [5.6, [0, 0, 50], [1, 0, 0, 0], 0, 0, 0];
        /// </summary>
        public override string Write_ABBType_Declaration()
        {
            // The inertia values follow the orientation, matching the layout shown in the summary
            // example.
            string rapidCode = "[" + mass.ToString(CultureInfo.InvariantCulture) + ", [" +
                cog[0].ToString(CultureInfo.InvariantCulture) + ", " + cog[1].ToString(CultureInfo.InvariantCulture) + ", " + cog[2].ToString(CultureInfo.InvariantCulture) + "], " +
                AoM.Write_ABBType_Declaration() + ", " +
                inertia[0].ToString(CultureInfo.InvariantCulture) + ", " + inertia[1].ToString(CultureInfo.InvariantCulture) + ", " + inertia[2].ToString(CultureInfo.InvariantCulture) + "]";
            return rapidCode;

        }


        public override bool IsValid => true;
        public double Mass { get => mass; set => mass = value; }
        public Point3d CoG { get => cog; set => cog = value; }
        public Orient AoM { get => aom; }
        public Point3d Inertia { get => inertia; set => inertia = value; }
    }



    /// <summary>
    /// Represents the rotation of an object given in a RAPID program as a Quaternion. s represents the real part, x, y and z represent the imaginary part.
    /// 
    /// s - Sets the real part of the object’s orientation as a Quaternion.
    /// x - Sets imaginary part 1 (along x-axis, i.e. i component) of the object’s orientation as a Quaternion.
    ///  y - Sets imaginary part 2 (along y-axis, i.e. j component) of the object’s orientation as a Quaternion.
    ///  z - Sets imaginary part 3 (along z-axis, i.e. k component) of the object’s orientation as a Quaternion.
    /// </summary>
    public class Orient : ABB_DataType
    {
        private double real, I, J, K;

        public Orient()
        {
            this.real = 1.0;
            this.I = 0.0;
            this.J = 0.0;
            this.K = 0.0;
        }

        public Orient(double real, double I, double J, double K)
        {
            this.real = real;
            this.I = I;
            this.J = J;
            this.K = K;
        }

        public Orient(Orient oq)
        {
            this.real = oq.real;
            this.I = oq.I;
            this.J = oq.J;
            this.K = oq.K;
        }

        public override string ToString()
        {
            if (!IsValid) return "Orient_null";
            return "[real, I, J, K]";
        }



        /// <summary>
        /// Calls Copy Constructor to return a new Orient Quaternion with the same properties as the base Quaternion.
        /// </summary>
        /// <returns>An Orient Quaternion with identical properties of the input Quaternion.</returns>
        public override ABB_DataType Duplicate()
        {
            return new Orient(this);
        }



        /// <summary>
        /// For Instruction: VAR orient my_ori1 := [0.5, 0.1, 0.2, 0.3];
        /// 
        /// OR 
        /// 
        /// CONST orient my_ori1 := [0.5, 0.1, 0.2, 0.3];
        /// </summary>
        public override string Write_ABBType_Declaration()
        {
            string rapidCode = "[" + real.ToString(CultureInfo.InvariantCulture) + ", " + I.ToString(CultureInfo.InvariantCulture) + ", " + J.ToString(CultureInfo.InvariantCulture) + ", " + K.ToString(CultureInfo.InvariantCulture) + "]";
            return rapidCode;

        }

        /// <summary>
        /// Always true, so the "_null" branch of ToString is never taken.
        /// </summary>
        public override bool IsValid => true;
    }



}
