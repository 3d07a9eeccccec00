/*
 * Wraps TriggData as Grasshopper goo so it can pass between parameters, and can also build one
 * directly from a string. Validity and names feed the interface. CastTo hands the value out as
 * TriggData, as this wrapper, or through the ABB_DataType and GH_ABB_DataType forms, and CastFrom
 * accepts those forms back.
 */
using System.Windows.Forms;

using SYRONIX.ABB_DataTypes;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace SYRONIX.GH.Goos
{
	public class GH_ABB_TriggData : GH_Goo<TriggData>
	{
		public GH_ABB_TriggData()
		{
			this.Value = null;
		}
		public GH_ABB_TriggData(TriggData _value)
		{
			this.Value = _value;
		}
		/// <summary>
		/// The text goes unchanged to TriggData's own string constructor, which does any parsing; a
		/// null string is passed on as it is.
		/// </summary>
		public GH_ABB_TriggData(string _value)
		{
			this.Value = new TriggData(_value);
		}
		/// <summary>
		/// Duplicate uses this constructor, so a duplicate shares the same TriggData instance
		/// instead of holding a copy.
		/// </summary>
		public GH_ABB_TriggData(GH_ABB_TriggData _value)
		{
			this.Value = _value.Value;
		}

		public override bool IsValid => Value != null && Value.IsValid;
		public override string TypeName => "TriggData";
		public override string TypeDescription => "ABB TriggData";
		public override IGH_Goo Duplicate()
		{
			return new GH_ABB_TriggData(this);
		}
		public override string ToString()
		{
			if (this.Value == null) return "Null";
			else return this.Value.ToString();
		}
		public override bool CastTo<Q>(ref Q target)
		{
			if (typeof(Q).IsAssignableFrom(typeof(TriggData)))
			{
				if (this.Value == null) target = default(Q);
				else target = (Q)(object)Value;
				return true;
			}
			else if (typeof(Q).IsAssignableFrom(typeof(GH_ABB_TriggData)))
			{
				// Builds a new wrapper around the same TriggData rather than returning this goo.
				if (this.Value == null) target = default(Q);
				else target = (Q)(object)new GH_ABB_TriggData(this.Value);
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
			if (source == null) return false;
			else if (typeof(TriggData).IsAssignableFrom(source.GetType()))
			{
				Value = (TriggData)source;
				return true;
			}
			else if (typeof(ABB_DataType).IsAssignableFrom(source.GetType()))
			{
				// Holds null when the source is another ABB_DataType subtype; the method then
				// tries the wrapper case below.
				TriggData casted_value = (source as TriggData);
				if (casted_value != null)
				{
					Value = casted_value;
					return true;
				}
			}
			if (typeof(GH_ABB_DataType).IsAssignableFrom(source.GetType()))
			{
				GH_ABB_DataType casted_goo = (source as GH_ABB_DataType);
				TriggData casted_value = ((object)casted_goo.Value) as TriggData;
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
