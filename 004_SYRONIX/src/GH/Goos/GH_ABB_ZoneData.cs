/*
 * Wraps ZoneData as Grasshopper goo and converts it between its bare form, this wrapper, and the
 * shared GH_ABB_DataType wrapper. It can also create a ZoneData from an integer, through
 * ZoneData's integer constructor. Outgoing casts give the bare value or a new wrapper by target
 * type. Incoming casts check the bare type, then GH_Integer, then the base forms.
 */
using Grasshopper.Kernel.Types;
using SYRONIX.ABB_DataTypes;

namespace SYRONIX.GH.Goos
{
    public class GH_ABB_ZoneData : GH_Goo<ZoneData>
    {
        public GH_ABB_ZoneData()
        {
            this.Value = null;
        }
        public GH_ABB_ZoneData(ZoneData a)
        {
            this.Value = a;
        }
        /// <summary>
        /// Builds a new ZoneData from the number held by the GH_Integer; that number is interpreted
        /// by the ZoneData(int) constructor.
        /// </summary>
        public GH_ABB_ZoneData(GH_Integer a)
        {
            this.Value = new ZoneData(a.Value);
        }
        public GH_ABB_ZoneData(int a)
        {
            this.Value = new ZoneData(a);
        }
        /// <summary>
        /// The new wrapper shares the other wrapper's ZoneData instead of creating one.
        /// </summary>
        public GH_ABB_ZoneData(GH_ABB_ZoneData a)
        {
            this.Value = a.Value;
        }
        /// <summary>
        /// Invalid when empty; otherwise the ZoneData's own IsValid decides.
        /// </summary>
        public override bool IsValid => Value != null && Value.IsValid;
        public override string TypeName => "SYRONIX.ZoneData";
        public override string TypeDescription => "ZoneData of a SYRONIX Robot";
        public override IGH_Goo Duplicate()
        {
            return new GH_ABB_ZoneData(this);
        }
        public override string ToString()
        {
            if (Value == null)
                return "null";
            else
                return Value.ToString();
        }
        /// <summary>
        /// The first match wins: an object target gets the bare ZoneData, and a GH_ABB_DataType
        /// target reaches the last branch and gets a new base goo around the same value. An empty
        /// goo returns true with the target at default.
        /// </summary>
        public override bool CastTo<Q>(ref Q target)

        {
            if (typeof(Q).IsAssignableFrom(typeof(ZoneData)))
            {
                if (Value == null)
                    target = default;
                else
                    target = (Q)(object)Value;
                return true;
            }
            if (typeof(Q).IsAssignableFrom(typeof(GH_ABB_ZoneData)))
            {
                if (Value == null)
                    target = default;
                else
                    target = (Q)(object)new GH_ABB_ZoneData(Value);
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
        /// Unlike the speed wrapper, GH_Integer is tried second, before the base types. A boxed int
        /// that is not a GH_Integer matches no branch and returns false.
        /// </summary>
        public override bool CastFrom(object source)
        {
            if (source == null)
            {
                return false;
            }
            if (typeof(ZoneData).IsAssignableFrom(source.GetType()))
            {
                this.Value = (ZoneData)source;
                return true;
            }
            if (typeof(GH_Integer).IsAssignableFrom(source.GetType()))
            {
                // Example: a GH_Integer holding 10 becomes new ZoneData(10), and success is
                // reported for any number.
                this.Value = new ZoneData((source as GH_Integer).Value);
                return true;
            }
            if (typeof(ABB_DataType).IsAssignableFrom(source.GetType()))
            {
                if (source is ZoneData zone)
                {
                    this.Value = zone;
                    return true;
                }
            }
            if (typeof(GH_ABB_DataType).IsAssignableFrom(source.GetType()))
            {
                GH_ABB_DataType ghType = source as GH_ABB_DataType;
                // Keeps the base goo's content only if it is a ZoneData; any other content ends in
                // false.
                if (ghType.Value is ZoneData zone)
                {
                    this.Value = zone;
                    return true;
                }
            }
            return false;
        }
    }
}
