/*
 * Wraps any ABB_DataType value as Grasshopper goo; the typed wrappers in this folder produce it
 * when asked for GH_ABB_DataType. It converts only between the bare ABB_DataType and itself.
 * Getting back a specific type such as SpeedData is left to that type's own wrapper, which unwraps
 * this goo in its CastFrom.
 */
using System;
using Grasshopper.Kernel.Types;
using SYRONIX.ABB_DataTypes;

namespace SYRONIX.GH.Goos
{
    /// <summary>
    /// Base goo for every SYRONIX data type; the typed wrappers cast to and from it so mixed data can
    /// share one parameter.
    /// </summary>
    public class GH_ABB_DataType : GH_Goo<ABB_DataType>
    {
        public GH_ABB_DataType()
        {
            this.Value = null;
        }
        public GH_ABB_DataType(ABB_DataType a)
        {
            this.Value = a;
        }
        public GH_ABB_DataType(GH_ABB_DataType a)
        {
            this.Value = a.Value;
        }
        /// <summary>
        /// Validity defers to the wrapped value's own IsValid once a value is present.
        /// </summary>
        public override bool IsValid => Value != null && Value.IsValid;
        public override string TypeName => "SYRONIX.Type";
        public override string TypeDescription => "Data type of a SYRONIX Robot";
        public override IGH_Goo Duplicate()
        {
            return new GH_ABB_DataType(this);
        }
        public override string ToString()
        {
            if (Value == null)
                return "null";
            else
                return Value.ToString();
        }
        /// <summary>
        /// The first matching branch wins, and an object target receives the bare value rather than
        /// a wrapper. With no value the cast still returns true and leaves the target at default.
        /// </summary>
        public override bool CastTo<Q>(ref Q target)

        {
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
        public override bool CastFrom(object source)
        {
            if (source == null)
            {
                return false;
            }
            if (typeof(ABB_DataType).IsAssignableFrom(source.GetType()))
            {
                this.Value = (ABB_DataType)source;
                return true;
            }
            // Copies the other goo's Value as it is, so an empty source gives an empty goo but
            // still reports success.
            if (typeof(GH_ABB_DataType).IsAssignableFrom(source.GetType()))
            {
                GH_ABB_DataType item = source as GH_ABB_DataType;
                this.Value = item.Value;
                return true;
            }
            return false;
        }
    }
}
