// Stand-in for RhinoCommon (Rhino.Geometry.Interval): a parameter domain [T0, T1].
using System;

namespace Rhino.Geometry
{
    [Serializable]
    public struct Interval : IEquatable<Interval>
    {
        public Interval(double t0, double t1) { T0 = t0; T1 = t1; }

        public double T0 { get; set; }
        public double T1 { get; set; }
        /// <summary>
        /// Any index but 0 gives T1 in this stub, and there is no setter; RhinoCommon throws for an
        /// index other than 0 or 1.
        /// </summary>
        public double this[int index] => index == 0 ? T0 : T1;
        public static Interval Unset => new Interval(RhinoMath.UnsetValue, RhinoMath.UnsetValue);

        public double Min => Math.Min(T0, T1);
        public double Max => Math.Max(T0, T1);
        public double Mid => 0.5 * (T0 + T1);
        public double Length => T1 - T0;
        public bool IsValid => RhinoMath.IsValidDouble(T0) && RhinoMath.IsValidDouble(T1);

        public double ParameterAt(double normalizedParameter) => T0 + normalizedParameter * (T1 - T0);
        public double NormalizedParameterAt(double parameter) => T1 == T0 ? 0 : (parameter - T0) / (T1 - T0);
        public bool IncludesParameter(double t) => t >= Min && t <= Max;

        public static bool operator ==(Interval a, Interval b) => a.T0 == b.T0 && a.T1 == b.T1;
        public static bool operator !=(Interval a, Interval b) => !(a == b);
        public bool Equals(Interval other) => this == other;
        public override bool Equals(object obj) => obj is Interval i && this == i;
        public override int GetHashCode() => T0.GetHashCode() ^ (T1.GetHashCode() * 397);
        public override string ToString() => Format.Of(T0, T1);
    }
}
