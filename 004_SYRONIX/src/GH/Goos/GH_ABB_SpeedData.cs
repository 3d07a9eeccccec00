/*
 * Wraps SpeedData as Grasshopper goo and converts it to and from its bare form and the shared
 * GH_ABB_DataType wrapper. It also builds a SpeedData from an integer, either a raw int or a
 * GH_Integer, through SpeedData's integer constructor. CastTo returns the bare value for plain
 * targets and a fresh wrapper for goo targets. CastFrom tries typed and base forms before
 * integers.
 */
using Grasshopper.Kernel.Types;
using SYRONIX.ABB_DataTypes;

namespace SYRONIX.GH.Goos
{
    public class GH_ABB_SpeedData : GH_Goo<SpeedData>
    {
        public GH_ABB_SpeedData()
        {
            this.Value = null;
        }
        public GH_ABB_SpeedData(SpeedData a)
        {
            this.Value = a;
        }
        /// <summary>
        /// Builds a new SpeedData from the number inside the GH_Integer; the SpeedData(int)
        /// constructor decides what that number means.
        /// </summary>
        public GH_ABB_SpeedData(GH_Integer a)
        {
            this.Value = new SpeedData(a.Value);
        }
        public GH_ABB_SpeedData(int a)
        {
            this.Value = new SpeedData(a);
        }
        /// <summary>
        /// Shares the other wrapper's Value rather than building a new SpeedData.
        /// </summary>
        public GH_ABB_SpeedData(GH_ABB_SpeedData a)
        {
            this.Value = a.Value;
        }
        public override bool IsValid => Value != null && Value.IsValid;
        public override string TypeName => "SYRONIX.SpeedData";
        public override string TypeDescription => "SpeedData of a SYRONIX Robot";
        public override IGH_Goo Duplicate()
        {
            return new GH_ABB_SpeedData(this);
        }
        public override string ToString()
        {
            if (Value == null)
                return "null";
            else
                return Value.ToString();
        }
        /// <summary>
        /// The first matching branch wins, and an object target gets the bare SpeedData. Asking for
        /// GH_ABB_DataType falls through to the last branch, which wraps the same value in a base
        /// goo. An empty goo returns true with the target at default.
        /// </summary>
        public override bool CastTo<Q>(ref Q target)

        {
            if (typeof(Q).IsAssignableFrom(typeof(SpeedData)))
            {
                if (Value == null)
                    target = default;
                else
                    target = (Q)(object)Value;
                return true;
            }
            if (typeof(Q).IsAssignableFrom(typeof(GH_ABB_SpeedData)))
            {
                if (Value == null)
                    target = default;
                else
                    target = (Q)(object)new GH_ABB_SpeedData(Value);
                return true;
            }
            if (typeof(Q).IsAssignableFrom(typeof(ABB_DataType)))
            {
                if (Value == null)
                    target = default;
                else
                    target = (Q)(object)Value;
                return true;
            }
            if (typeof(Q).IsAssignableFrom(typeof(GH_ABB_DataType)))
            {
                if (Value == null)
                    target = default;
                else
                    target = (Q)(object)new GH_ABB_DataType(Value);
                return true;
            }
            target = default(Q);
            return false;
        }
        /// <summary>
        /// The order is bare SpeedData, bare base type, base goo, then GH_Integer. A boxed int that
        /// is not a GH_Integer matches nothing and returns false.
        /// </summary>
        public override bool CastFrom(object source)
        {
            if (source == null)
            {
                return false;
            }
            if (typeof(SpeedData).IsAssignableFrom(source.GetType()))
            {
                this.Value = (SpeedData)source;
                return true;
            }
            if (typeof(ABB_DataType).IsAssignableFrom(source.GetType()))
            {
                if (source is SpeedData speed)
                {
                    this.Value = speed;
                    return true;
                }
            }
            // Keeps the base goo's content only if it is a SpeedData; any other content moves on
            // to the integer check.
            if (typeof(GH_ABB_DataType).IsAssignableFrom(source.GetType()))
            {
                GH_ABB_DataType ghType = source as GH_ABB_DataType;
                if (ghType.Value is SpeedData speed)
                {
                    this.Value = speed;
                    return true;
                }
            }
            // Example: a GH_Integer holding 100 becomes new SpeedData(100), always reporting
            // success whatever the number.
            if(typeof(GH_Integer).IsAssignableFrom(source.GetType()))
            {
                this.Value = new SpeedData((source as GH_Integer).Value);
                return true;
            }
            return false;
        }
    }
}
