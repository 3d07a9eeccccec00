using System;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;

using SYRONIX.Enum;

namespace SYRONIX.ABB_DataTypes
{
    public partial class WeaveData : ABB_DataType, IProgramData
    {
        /// <summary>
        /// The ID is static, so it is shared by every WeaveData instance and is set once, before
        /// first use of the type.
        /// </summary>
        static WeaveData()
        {
            _programDataID = ProgramDataID.WeaveData;
        }

        public WeaveData()
        {
            //Use Instance Variables for the first default value.
            orgWeaveWidth = 0;
            // These three are written last in the declaration and stay zero unless set elsewhere
            // in the partial class.
            orgWeaveHeight = 0;
            orgWeaveBias = 0;
        }

        public WeaveData(String name, ArcWeaveShape shape, ArcWeaveType weaveType, double weaveLength, double weaveWidth, double weaveHeight)
        {
            //Use Instance Variables for the first default value.
            orgWeaveWidth = 0;
            orgWeaveHeight = 0;
            orgWeaveBias = 0;

            m_name = name;
            m_weaveShape = shape;
            m_weaveType = weaveType;
            // Each size keeps one decimal place, and the cut is toward zero, with no rounding:
            // 12.37 gives 12.3 and -4.56 gives -4.5.
            this.weaveLength = Truncate(weaveLength * 10) / 10;
            this.weaveWidth = Truncate(weaveWidth * 10) / 10;
            this.weaveHeight = Truncate(weaveHeight * 10) / 10;

            // Dwell, direction, tilt, orientation and bias always start at zero here; no
            // constructor shown takes them.
            dwellLeft = 0;
            dwellCenter = 0;
            dwellRight = 0;
            weaveDir = 0;
            weaveTilt = 0;
            weaveOri = 0;
            weaveBias = 0;
        }

        /// <summary>
        /// The copy takes the name, shape, type and the three sizes. Dwell, angle and bias values
        /// are reset to zero, not carried over.
        /// </summary>
        public WeaveData(WeaveData weaveData)
        {
            //Use Instance Variables for the first default value.
            orgWeaveWidth = 0;
            orgWeaveHeight = 0;
            orgWeaveBias = 0;

            // A null weaveData throws a NullReferenceException on this line.
            m_name = weaveData.Name;
            m_weaveShape = weaveData.WeaveShape;
            m_weaveType = weaveData.WeaveType;
            this.weaveLength = weaveData.WeaveLength;
            this.weaveWidth = weaveData.WeaveWidth;
            this.weaveHeight = weaveData.WeaveHeight;
            this.dwellLeft = 0;
            this.dwellCenter = 0;
            this.dwellRight = 0;
            this.weaveDir = 0;
            this.weaveTilt = 0;
            this.weaveOri = 0;
            this.weaveBias = 0;
        }

        public override ABB_DataType Duplicate()
        {
            return new WeaveData(this);
        }

        public IProgramData DuplicateProgramData()
        {
            return new WeaveData(this);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override string Write_ABBType_Declaration()
        {
            // The fields follow the order of the 15-value weave record: shape and type as integer
            // enum values, then length, width, height, dwells, angles and bias, then the three
            // orgWeave values. Numbers are written with the invariant culture, so the decimal
            // separator never clashes with the commas between fields.
            string Decl_Str = String.Concat(new string[]
              {
                "PERS weavedata ",
                m_name,
                " := [",
                ((int) m_weaveShape).ToString(),
                ",",
                ((int) m_weaveType).ToString(),
                ",",
                weaveLength.ToString(CultureInfo.InvariantCulture),
                ",",
                weaveWidth.ToString(CultureInfo.InvariantCulture),
                ",",
                weaveHeight.ToString(CultureInfo.InvariantCulture),
                ",",
                dwellLeft.ToString(CultureInfo.InvariantCulture),
                ",",
                dwellCenter.ToString(CultureInfo.InvariantCulture),
                ",",
                dwellRight.ToString(CultureInfo.InvariantCulture),
                ",",
                weaveDir.ToString(CultureInfo.InvariantCulture),
                ",",
                weaveTilt.ToString(CultureInfo.InvariantCulture),
                ",",
                weaveOri.ToString(CultureInfo.InvariantCulture),
                ",",
                weaveBias.ToString(CultureInfo.InvariantCulture),
                ",",
                orgWeaveWidth.ToString(CultureInfo.InvariantCulture),
                ",",
                orgWeaveHeight.ToString(CultureInfo.InvariantCulture),
                ",",
                orgWeaveBias.ToString(CultureInfo.InvariantCulture),
                "];"
              });
            return Decl_Str;
        }

        public override bool IsValid
        {
            // No range is checked; every WeaveData counts as valid.
            get { return true; }
        }



        #region IABB_ProgramData

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }
        #endregion

        public ArcWeaveShape WeaveShape
        {
            get { return m_weaveShape; }
            set { m_weaveShape = value; }
        }

        public ArcWeaveType WeaveType
        {
            get { return m_weaveType; }
            set { m_weaveType = value; }
        }

        public double WeaveLength
        {
            get { return weaveLength; }
            set { weaveLength = value; }
        }

        public double WeaveWidth
        {
            get { return weaveWidth; }
            set { weaveWidth = value; }
        }

        public double WeaveHeight
        {
            get { return weaveHeight; }
            set { weaveHeight = value; }
        }

        public ProgramDataID ProgramDataID
        {
            get
            {
                return _programDataID;
            }
        }

        static double Truncate(double v)
        {
            return Math.Truncate(v);
        }


    }
}
