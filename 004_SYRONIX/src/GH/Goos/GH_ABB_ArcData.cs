/*
 * Wraps an ArcData object as Grasshopper goo so it can travel along wires. It converts between
 * this wrapper, the bare ArcData, and the shared GH_ABB_DataType wrapper. CastTo returns the bare
 * value or a new wrapper, depending on what the target type can hold. CastFrom takes a bare
 * ArcData, or unwraps a GH_ABB_DataType when that wrapper's content is an ArcData.
 */
using Grasshopper.Kernel.Types;
using SYRONIX.ABB_DataTypes;

namespace SYRONIX.GH.Goos
{
    public class GH_ABB_ArcData : GH_Goo<ArcData>
    {
        public GH_ABB_ArcData()
        {
            this.Value = null;
        }
        public GH_ABB_ArcData(ArcData a)
        {
            this.Value = a;
        }
        public GH_ABB_ArcData(GH_ABB_ArcData a)
        {
            this.Value = a.Value;
        }
        /// <summary>
        /// An empty goo is invalid; otherwise validity is whatever the wrapped ArcData reports
        /// about itself.
        /// </summary>
        public override bool IsValid => Value != null && Value.IsValid;
        public override string TypeName => "SYRONIX.ArcData";
        public override string TypeDescription => "ArcData of a SYRONIX Robot";
        /// <summary>
        /// The current Value is handed to a new wrapper through the copy constructor; no clone of
        /// the ArcData itself is made here.
        /// </summary>
        public override IGH_Goo Duplicate()
        {
            return new GH_ABB_ArcData(this);
        }
        public override string ToString()
        {
            if (Value == null)
                return "null";
            else
                return Value.ToString();
        }
        /// <summary>
        /// Branches are tried top to bottom and the first match wins. Q = object is assignable from
        /// ArcData, so an object target receives the bare ArcData, not a wrapper. An empty goo
        /// still returns true with target left at default, so callers must check the target for
        /// null.
        /// </summary>
        public override bool CastTo<Q>(ref Q target)

        {
            if (typeof(Q).IsAssignableFrom(typeof(ArcData)))
            {
                if (Value == null)
                    target = default;
                else
                    target = (Q)(object)Value;
                return true;
            }
            // Builds a fresh wrapper around the same value instead of returning this instance.
            if (typeof(Q).IsAssignableFrom(typeof(GH_ABB_ArcData)))
            {
                if (Value == null)
                    target = default;
                else
                    target = (Q)(object)new GH_ABB_ArcData(Value);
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
        public override bool CastFrom(object source)
        {
            if (source == null)
            {
                return false;
            }
            if (typeof(ArcData).IsAssignableFrom(source.GetType()))
            {
                this.Value = (ArcData)source;
                return true;
            }
            if(typeof(ABB_DataType).IsAssignableFrom(source.GetType()))
            {
                if(source is ArcData arcData)
                {
                    this.Value = arcData;
                    return true;
                }
            }
            // Opens the base goo and succeeds only if its content is an ArcData; a base goo
            // holding another data type, or nothing, falls through to false.
            if (typeof(GH_ABB_DataType).IsAssignableFrom(source.GetType()))
            {
                GH_ABB_DataType ghType=source as GH_ABB_DataType;
                if (ghType.Value is ArcData arcData)
                {
                    this.Value = arcData;
                    return true;
                }
            }
            return false;
        }
    }
}
