/*
 * Carries ToolData through Grasshopper as a goo, supplying validity, display text and two-way
 * conversion. CastTo answers requests for ToolData, this wrapper, ABB_DataType or GH_ABB_DataType.
 * CastFrom takes a bare ToolData, an ABB_DataType that is one, or a GH_ABB_DataType holding one.
 */
using System.Windows.Forms;

using SYRONIX.ABB_DataTypes;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace SYRONIX.GH.Goos
{
	public class GH_ABB_ToolData : GH_Goo<ToolData>
	{
		public GH_ABB_ToolData()
		{
			this.Value = null;
		}
		public GH_ABB_ToolData(ToolData _value)
		{
			this.Value = _value;
		}
		public GH_ABB_ToolData(GH_ABB_ToolData _value)
		{
			this.Value = _value.Value;
		}

		public override bool IsValid => Value != null && Value.IsValid;
		public override string TypeName => "ToolData";
		public override string TypeDescription => "ABB ToolData";
		public override IGH_Goo Duplicate()
		{
			return new GH_ABB_ToolData(this);
		}
		public override string ToString()
		{
			// Shows "Null" for an empty goo, so ToString is never called on a null value.
			if (this.Value == null) return "Null";
			else return this.Value.ToString();
		}
		/// <summary>
		/// A null Value counts as a successful cast in every supported branch: true comes back with
		/// target set to default(Q), so callers must still check the result for null.
		/// </summary>
		public override bool CastTo<Q>(ref Q target)
		{
			if (typeof(Q).IsAssignableFrom(typeof(ToolData)))
			{
				if (this.Value == null) target = default(Q);
				else target = (Q)(object)Value;
				return true;
			}
			else if (typeof(Q).IsAssignableFrom(typeof(GH_ABB_ToolData)))
			{
				if (this.Value == null) target = default(Q);
				else target = (Q)(object)new GH_ABB_ToolData(this.Value);
				return true;
			}
			else if (typeof(Q).IsAssignableFrom(typeof(ABB_DataType)))
			{
				if (this.Value == null) target = default(Q);
				else target = (Q)(object)this.Value;
				return true;
			}
			else if (typeof(Q).IsAssignableFrom(typeof(GH_ABB_DataType)))
			{
				if (this.Value == null) target = default(Q);
				else target = (Q)(object)new GH_ABB_DataType(this.Value);
				return true;
			}
			target = default(Q);
			return false;
		}
		public override bool CastFrom(object source)
		{
			// Null input fails at once and leaves the current Value in place.
			if (source == null) return false;
			else if (typeof(ToolData).IsAssignableFrom(source.GetType()))
			{
				Value = (ToolData)source;
				return true;
			}
			else if (typeof(ABB_DataType).IsAssignableFrom(source.GetType()))
			{
				ToolData casted_value = (source as ToolData);
				if (casted_value != null)
				{
					Value = casted_value;
					return true;
				}
			}
			// This check is not chained with else, so it also runs after an ABB_DataType source
			// that turned out not to be ToolData.
			if (typeof(GH_ABB_DataType).IsAssignableFrom(source.GetType()))
			{
				GH_ABB_DataType casted_goo = (source as GH_ABB_DataType);
				ToolData casted_value = ((object)casted_goo.Value) as ToolData;
				if (casted_value != null)
				{
					Value = casted_value;
					return true;
				}
			}
			return false;
		}
	}
}
