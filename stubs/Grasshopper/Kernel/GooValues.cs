// Stand-in for Grasshopper's value goo (Grasshopper.Kernel.Types): numbers, integers, text,
// booleans, colours and guids, each casting from and to the others as GH_Convert allows.
using System;
using System.Drawing;
using System.Globalization;

namespace Grasshopper.Kernel.Types
{
    public class GH_Number : GH_Goo<double>
    {
        public GH_Number() { }
        public GH_Number(double value) : base(value) { }
        public GH_Number(GH_Number other) : base(other.m_value) { }

        public override bool IsValid => !double.IsNaN(m_value);
        public override string TypeName => "Number";
        public override string TypeDescription => "A double precision number";
        public override IGH_Goo Duplicate() => new GH_Number(m_value);
        public override string ToString() => m_value.ToString(CultureInfo.InvariantCulture);

        public override bool CastFrom(object source)
        {
            if (!GH_Convert.ToDouble(source, out double value, GH_Conversion.Both)) return false;
            m_value = value;
            return true;
        }

        public override bool CastTo<Q>(ref Q target) => GH_Convert.CastValue(m_value, ref target);
    }

    public class GH_Integer : GH_Goo<int>
    {
        public GH_Integer() { }
        public GH_Integer(int value) : base(value) { }
        public GH_Integer(GH_Integer other) : base(other.m_value) { }

        public override bool IsValid => true;
        public override string TypeName => "Integer";
        public override string TypeDescription => "A 32-bit integer";
        public override IGH_Goo Duplicate() => DuplicateInteger();
        public GH_Integer DuplicateInteger() => new GH_Integer(m_value);
        public override string ToString() => m_value.ToString(CultureInfo.InvariantCulture);

        public override bool CastFrom(object source)
        {
            if (!GH_Convert.ToInt32(source, out int value, GH_Conversion.Both)) return false;
            m_value = value;
            return true;
        }

        public override bool CastTo<Q>(ref Q target) => GH_Convert.CastValue(m_value, ref target);
    }

    public class GH_String : GH_Goo<string>
    {
        public GH_String() : base(string.Empty) { }
        public GH_String(string value) : base(value) { }
        public GH_String(GH_String other) : base(other.m_value) { }

        public override bool IsValid => m_value != null;
        public override string TypeName => "Text";
        public override string TypeDescription => "A text string";
        public override IGH_Goo Duplicate() => new GH_String(m_value);
        public override string ToString() => m_value;

        public override bool CastFrom(object source)
        {
            if (!GH_Convert.ToString(source, out string value, GH_Conversion.Both)) return false;
            m_value = value;
            return true;
        }

        public override bool CastTo<Q>(ref Q target) => GH_Convert.CastValue(m_value, ref target);
    }

    public class GH_Boolean : GH_Goo<bool>
    {
        public GH_Boolean() { }
        public GH_Boolean(bool value) : base(value) { }
        public GH_Boolean(GH_Boolean other) : base(other.m_value) { }

        public override bool IsValid => true;
        public override string TypeName => "Boolean";
        public override string TypeDescription => "A true or false value";
        public override IGH_Goo Duplicate() => new GH_Boolean(m_value);
        public override string ToString() => m_value ? "True" : "False";

        public override bool CastFrom(object source)
        {
            if (!GH_Convert.ToBoolean(source, out bool value, GH_Conversion.Both)) return false;
            m_value = value;
            return true;
        }

        public override bool CastTo<Q>(ref Q target) => GH_Convert.CastValue(m_value, ref target);
    }

    public class GH_Colour : GH_Goo<Color>
    {
        public GH_Colour() { }
        public GH_Colour(Color value) : base(value) { }
        public GH_Colour(GH_Colour other) : base(other.m_value) { }

        public override bool IsValid => true;
        public override string TypeName => "Colour";
        public override string TypeDescription => "An ARGB colour";
        public override IGH_Goo Duplicate() => new GH_Colour(m_value);
        public override string ToString() => m_value.A + "," + m_value.R + "," + m_value.G + "," + m_value.B;

        public override bool CastFrom(object source)
        {
            if (!GH_Convert.ToColor(source, out Color value, GH_Conversion.Both)) return false;
            m_value = value;
            return true;
        }
    }

    public class GH_Guid : GH_Goo<Guid>
    {
        public GH_Guid() { }
        public GH_Guid(Guid value) : base(value) { }
        public GH_Guid(GH_Guid other) : base(other.m_value) { }

        public override bool IsValid => true;
        public override string TypeName => "Guid";
        public override string TypeDescription => "A globally unique identifier";
        public override IGH_Goo Duplicate() => new GH_Guid(m_value);
        public override string ToString() => m_value.ToString();

        public override bool CastFrom(object source)
        {
            if (!GH_Convert.ToGUID(source, out Guid value, GH_Conversion.Both)) return false;
            m_value = value;
            return true;
        }

        public override bool CastTo<Q>(ref Q target) => GH_Convert.CastValue(m_value, ref target);
    }

    public class GH_Time : GH_Goo<DateTime>
    {
        public GH_Time() { }
        public GH_Time(DateTime value) : base(value) { }
        public GH_Time(GH_Time other) : base(other.m_value) { }

        public override bool IsValid => true;
        public override string TypeName => "Time";
        public override string TypeDescription => "A date and time";
        public override IGH_Goo Duplicate() => new GH_Time(m_value);
        public override string ToString() => m_value.ToString(CultureInfo.InvariantCulture);

        public override bool CastFrom(object source)
        {
            object raw = source is IGH_Goo goo ? goo.ScriptVariable() : source;
            if (raw is DateTime time) { m_value = time; return true; }
            return raw is string text && DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out m_value);
        }
    }
}
