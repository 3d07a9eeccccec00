/*
 * Wraps a WobjData so Grasshopper can carry it between components, and converts it to and from the
 * plain data type, this wrapper, ABB_DataType and GH_ABB_DataType. The constructors, Duplicate and
 * the casts pass along the same WobjData instance instead of cloning it, so edits made through one
 * wrapper show in the others.
 */
using SYRONIX.ABB_DataTypes;

namespace SYRONIX.GH.Goos
{
    public class GH_ABB_WobjData : Grasshopper.Kernel.Types.GH_Goo< WobjData >
    {
        public GH_ABB_WobjData()
        {
            this.Value = null;
        }

        public GH_ABB_WobjData(WobjData a)
        {
            this.Value = a;
        }

        public GH_ABB_WobjData(GH_ABB_WobjData a)
        {
            this.Value = a.Value;
        }

        /// <summary>
        /// False when nothing is wrapped, so a goo from the parameterless constructor never counts
        /// as valid.
        /// </summary>
        public override bool IsValid => Value != null && Value.IsValid;
        public override string TypeName => "GH_ABB_WobjData";

        public override string TypeDescription => "ABB work object data";

        public override Grasshopper.Kernel.Types.IGH_Goo Duplicate()
        {
            // Shallow: the duplicate points at the same WobjData.
            return new GH_ABB_WobjData(this);
        }

        public override string ToString()
        {
            if (Value == null)
                return "GH_ABB_WobjData <null>";
            else
                return $"{Value}";
        }

        /// <summary>
        /// Targets are tried in order, starting with WobjData itself. A null Value still returns
        /// true with a default target, so callers must check the target for null rather than trust
        /// the return value.
        /// </summary>
        public override bool CastTo<Q>(ref Q target)
        {
            if(typeof(Q).IsAssignableFrom(typeof(WobjData)))
            {
                if(Value==null)
                {
                    target = default;
                }
                else
                {
                    target = (Q)(object)Value;
                }
                return true;
                
            }
            else if (typeof(Q).IsAssignableFrom(typeof(GH_ABB_WobjData)))
            {
                if (Value == null)
                {
                    target = default;
                }
                else
                {
                    // A fresh wrapper is returned, but it shares the same WobjData.
                    target = (Q)(object)new GH_ABB_WobjData(Value);
                }
                return true;
            }
            else if (typeof(Q).IsAssignableFrom(typeof(ABB_DataType)))
            {
                if (Value == null)
                {
                    target = default;
                }
                else
                {
                    target = (Q)(object)Value;
                }
                return true;
            }
            else if (typeof(Q).IsAssignableFrom(typeof(GH_ABB_DataType)))
            {
                if (Value == null)
                {
                    target = default;
                }
                else
                {
                    target = (Q)(object)new GH_ABB_DataType(Value);
                }
                return true;
            }
            else
            {
                // Unsupported target: the target is reset and false reports that the cast failed.
                target = default;
                return false;
            }
        }

        /// <summary>
        /// Accepts a WobjData, an ABB_DataType object that is a WobjData, or a GH_ABB_DataType
        /// wrapping one. Any other input returns false and leaves Value unchanged.
        /// </summary>
        public override bool CastFrom(object source)
        {
            if (source == null)
            {
                return false;
            }

            if (typeof(WobjData).IsAssignableFrom(source.GetType()))
            {
                Value = (WobjData)source;
                return true;
            }
            if (typeof(ABB_DataType).IsAssignableFrom(source.GetType()))
            {
                if (source as WobjData is WobjData o)
                {
                    Value = o;
                    return true;
                }
            }
            if (typeof(GH_ABB_DataType).IsAssignableFrom(source.GetType()))
            {
                if (source as GH_ABB_DataType is GH_ABB_DataType x)
                {
                    // The generic goo may hold another ABB data type, so its inner value is
                    // type-tested before it is taken.
                    if (x.Value as WobjData is WobjData y)
                    {
                        Value = y;
                        return true;
                    }
                }
            }
            return false;
        }
    }

}
