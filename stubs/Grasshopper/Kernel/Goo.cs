// Stand-in for Grasshopper's goo (Grasshopper.Kernel.Types): the wrappers that carry values
// through parameters, with the casts that let one kind of data feed another kind of input.
using System;
using Rhino.Geometry;

namespace Grasshopper.Kernel.Types
{
    /// <summary>
    /// Grasshopper's IGH_Goo also declares IsValidWhyNot and EmitProxy and carries Write/Read
    /// serialisation; this interface has none of these.
    /// </summary>
    public interface IGH_Goo
    {
        bool IsValid { get; }
        string TypeName { get; }
        string TypeDescription { get; }
        IGH_Goo Duplicate();
        bool CastTo<Q>(ref Q target);
        bool CastFrom(object source);
        object ScriptVariable();
    }

    public abstract class GH_Goo<T> : IGH_Goo
    {
        protected T m_value;

        protected GH_Goo() { }
        protected GH_Goo(T internal_data) { m_value = internal_data; }
        protected GH_Goo(GH_Goo<T> other) { m_value = other.m_value; }

        public virtual T Value
        {
            get => m_value;
            set => m_value = value;
        }

        public abstract bool IsValid { get; }
        public abstract string TypeName { get; }
        public abstract string TypeDescription { get; }
        public abstract IGH_Goo Duplicate();
        public abstract override string ToString();

        /// <summary>Hands the value on when the target type can hold it.</summary>
        public virtual bool CastTo<Q>(ref Q target)
        {
            if (m_value is Q value)
            {
                target = value;
                return true;
            }
            return false;
        }

        public virtual bool CastFrom(object source)
        {
            if (source is T value)
            {
                m_value = value;
                return true;
            }
            return false;
        }

        public virtual object ScriptVariable() => m_value;
    }

    /// <summary>
    /// Grasshopper's IGH_GeometricGoo also carries the referencing members, such as ReferenceID and
    /// IsReferencedGeometry, which this interface lacks.
    /// </summary>
    public interface IGH_GeometricGoo : IGH_Goo
    {
        BoundingBox Boundingbox { get; }
        BoundingBox GetBoundingBox(Transform xform);
        IGH_GeometricGoo DuplicateGeometry();
        IGH_GeometricGoo Transform(Transform xform);
        IGH_GeometricGoo Morph(SpaceMorph xmorph);
    }

    public abstract class GH_GeometricGoo<T> : GH_Goo<T>, IGH_GeometricGoo
    {
        protected GH_GeometricGoo() { }
        protected GH_GeometricGoo(T internal_data) : base(internal_data) { }

        public abstract BoundingBox Boundingbox { get; }
        public abstract BoundingBox GetBoundingBox(Transform xform);
        public abstract IGH_GeometricGoo DuplicateGeometry();
        public abstract IGH_GeometricGoo Transform(Transform xform);
        public abstract IGH_GeometricGoo Morph(SpaceMorph xmorph);
        public override IGH_Goo Duplicate() => DuplicateGeometry();
    }

    /// <summary>Carries any object that has no goo of its own.</summary>
    public class GH_ObjectWrapper : GH_Goo<object>
    {
        public GH_ObjectWrapper() { }
        public GH_ObjectWrapper(object value) : base(value) { }

        public override bool IsValid => m_value != null;
        public override string TypeName => m_value == null ? "Object" : m_value.GetType().Name;
        public override string TypeDescription => "Wrapped " + TypeName;
        public override IGH_Goo Duplicate() => new GH_ObjectWrapper(m_value);
        public override string ToString() => m_value == null ? "Null" : m_value.ToString();

        public override bool CastFrom(object source)
        {
            m_value = source is IGH_Goo goo ? goo.ScriptVariable() : source;
            return true;
        }
    }
}
