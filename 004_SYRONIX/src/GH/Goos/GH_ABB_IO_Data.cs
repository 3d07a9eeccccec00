/*
 * Lets IO_Data values pass along Grasshopper wires and converts them to and from their bare form
 * and the shared GH_ABB_DataType wrapper. Outgoing casts return the bare value for targets that
 * can hold it, and a fresh wrapper for goo targets. Incoming casts accept a bare IO_Data, or pull
 * one out of a base goo whose content is IO_Data.
 */
using Grasshopper.Kernel.Types;
using SYRONIX.ABB_DataTypes;

namespace SYRONIX.GH.Goos
{
    public class GH_ABB_IO_Data : GH_Goo<IO_Data>
    {
        public GH_ABB_IO_Data()
        {
            this.Value = null;
        }
        public GH_ABB_IO_Data(IO_Data a)
        {
            this.Value = a;
        }
        public GH_ABB_IO_Data(GH_ABB_IO_Data a)
        {
            this.Value = a.Value;
        }
        /// <summary>
        /// An empty goo counts as invalid; a present value decides for itself through its own
        /// IsValid.
        /// </summary>
        public override bool IsValid => Value != null && Value.IsValid;
        public override string TypeName => "SYRONIX.IO_Data";
        public override string TypeDescription => "IO data of a SYRONIX Robot";
        /// <summary>
        /// Wraps the same Value in a new goo; nothing here clones the IO_Data.
        /// </summary>
        public override IGH_Goo Duplicate()
        {
            return new GH_ABB_IO_Data(this);
        }
        public override string ToString()
        {
            if (Value == null)
                return "null";
            else
                return Value.ToString();
        }
        /// <summary>
        /// Checks run in the written order and stop at the first match. Example: asking for
        /// GH_ABB_DataType fails the first three tests, since that wrapper is not assignable from
        /// GH_ABB_IO_Data, and reaches the last branch, which builds a base wrapper around the same
        /// value. An empty goo returns true with the target at default.
        /// </summary>
        public override bool CastTo<Q>(ref Q target)

        {
            if (typeof(Q).IsAssignableFrom(typeof(IO_Data)))
            {
                if (Value == null)
                    target = default;
                else
                    target = (Q)(object)Value;
                return true;
            }
            if (typeof(Q).IsAssignableFrom(typeof(GH_ABB_IO_Data)))
            {
                if (Value == null)
                    target = default;
                else
                    target = (Q)(object)new GH_ABB_IO_Data(Value);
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
        /// A null source is rejected, and a plain number or any unrelated object matches no branch
        /// and returns false.
        /// </summary>
        public override bool CastFrom(object source)
        {
            if (source == null)
            {
                return false;
            }
            if (typeof(IO_Data).IsAssignableFrom(source.GetType()))
            {
                this.Value = (IO_Data)source;
                return true;
            }
            if(typeof(ABB_DataType).IsAssignableFrom(source.GetType()))
            {
                if(source is IO_Data iO_Data)
                {
                    this.Value = iO_Data;
                    return true;
                }
            }
            // Takes the value out of the base goo and keeps it only if it is an IO_Data; other
            // contents fall through to false.
            if(typeof(GH_ABB_DataType).IsAssignableFrom(source.GetType()))
            {
                GH_ABB_DataType ghType=source as GH_ABB_DataType;
                if (ghType.Value is IO_Data iO_Data)
                {
                    this.Value = iO_Data;
                    return true;
                }
            }
            return false;
        }
    }
}
