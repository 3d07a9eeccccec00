/*
 * Fixed-length circular buffers that keep a running sum, so the average of the most recent values
 * can be read without rescanning the array. Each base class owns the array, sum, fill count and
 * write position, and leaves summing, averaging and resetting the sum to subclasses. The base
 * constructors call ResetAccum and SubtractAdd, so those overrides run before any subclass
 * constructor body. AddValue takes the overwritten slot out of the sum, adds the new value, and
 * advances the position with wraparound. The int and double variants use plain arithmetic, while
 * the point variant passes boxed ValueType values.
 */
using System;
using System.Drawing;

namespace BrataLix
{
    public abstract class IntRoundRobinBase : IDisposable
    {
        /// <summary>
        /// Ring storage. In the length-only constructor, unwritten slots hold 0, so subtracting
        /// them in AddValue while the buffer fills leaves the sum correct.
        /// </summary>
        protected int[] values;
        /// <summary>
        /// Running total of every slot in values. int arithmetic is unchecked by default, so a
        /// total past int.MaxValue wraps around.
        /// </summary>
        protected int sum;
        /// <summary>
        /// Number of slots holding real data, capped at the array length; CalcAverage divides by
        /// it.
        /// </summary>
        protected int count;
        /// <summary>
        /// Next slot to overwrite, which is the oldest value once the buffer is full.
        /// </summary>
        protected int pos;

        protected abstract int SubtractAdd(int accum, int subtract, int add);
        protected abstract int CalcAverage();
        protected abstract void ResetAccum();

        /// <summary>
        /// Example: length 3 and initVal 5 give values {5,5,5}, sum 15 and count 3, so AverageValue
        /// is 5 before any AddValue.
        /// </summary>
        public IntRoundRobinBase(int length, int initVal)
        {
            ResetAccum();
            count = 0;
            pos = 0;
            values = new int[length];
            // Preloaded values count in the sum and the count, as if they had been added.
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = initVal;
                sum = SubtractAdd(sum, 0, initVal);
            }
            count = values.Length;
        }

        /// <summary>
        /// Starts empty with count 0, so the average has nothing to divide by until the first
        /// AddValue.
        /// </summary>
        public IntRoundRobinBase(int length)
        {
            ResetAccum();
            count = 0;
            pos = 0;
            values = new int[length];
        }

        public virtual void AddValue(int v)
        {
            // Example: length 3 holding {2,4,6} with sum 12 and pos 0. AddValue(9) gives sum
            // 12-2+9=19, values {9,4,6}, pos 1 and count still 3, so the int average is 19/3=6.
            sum = SubtractAdd(sum, values[pos], v);
            values[pos] = v;
            pos++;
            if (pos >= values.Length)
                pos = 0;
            // Count grows by one per call until it reaches the array length and then stays there.
            count = Math.Min(values.Length, count + 1);
        }

        public int AverageValue
        {
            get { return CalcAverage(); }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                values = null;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public class IntRoundRobin : IntRoundRobinBase
    {
        public IntRoundRobin(int length, int initVal) : base(length, initVal)
        {
        }

        public IntRoundRobin(int length) : base(length)
        {
        }

        protected override int SubtractAdd(int accum, int subtract, int add)
        {
            return accum - subtract + add;
        }

        protected override int CalcAverage()
        {
            // With count 0 this throws DivideByZeroException. Integer division truncates toward
            // zero, so sum -7 with count 2 gives -3.
            return sum / count;
        }

        protected override void ResetAccum()
        {
            sum = 0;
        }
    }

    public abstract class DoubleRoundRobinBase : IDisposable
    {
        protected double[] values;
        protected double sum;
        protected int count;
        protected int pos;

        protected abstract double SubtractAdd(double accum, double subtract, double add);
        protected abstract double CalcAverage();
        protected abstract void ResetAccum();

        public DoubleRoundRobinBase(int length, double initVal)
        {
            ResetAccum();
            count = 0;
            pos = 0;
            values = new double[length];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = initVal;
                sum = SubtractAdd(sum, 0, initVal);
            }
            count = values.Length;
        }

        public DoubleRoundRobinBase(int length)
        {
            ResetAccum();
            count = 0;
            pos = 0;
            values = new double[length];
        }

        public virtual void AddValue(double v)
        {
            sum = SubtractAdd(sum, values[pos], v);
            values[pos] = v;
            pos++;
            if (pos >= values.Length)
                pos = 0;
            count = Math.Min(values.Length, count + 1);
        }

        public double AverageValue
        {
            get { return CalcAverage(); }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                values = null;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public class DoubleRoundRobin : DoubleRoundRobinBase
    {
        public DoubleRoundRobin(int length, double initVal) : base(length, initVal)
        {
        }

        public DoubleRoundRobin(int length) : base(length)
        {
        }

        protected override double CalcAverage()
        {
            // With count 0 and sum 0 this gives NaN rather than an exception.
            return sum / count;
        }

        protected override void ResetAccum()
        {
            sum = 0d;
        }

        protected override double SubtractAdd(double accum, double subtract, double add)
        {
            return accum - subtract + add;
        }
    }

    public abstract class ValueTypeRoundRobinBase : IDisposable
    {
        protected ValueType[] values;
        protected ValueType sum;
        protected int count;
        protected int pos;

        protected abstract ValueType SubtractAdd(ValueType accum, ValueType subtract, ValueType add);
        protected abstract ValueType CalcAverage();
        protected abstract void ResetAccum();

        public ValueTypeRoundRobinBase(int length, ValueType initVal)
        {
            ResetAccum();
            count = 0;
            pos = 0;
            values = new ValueType[length];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = initVal;
                // Null stands for "nothing to remove" while preloading, so SubtractAdd overrides
                // must accept a null subtract. The same holds in AddValue while the length-only
                // buffer fills, since unwritten ValueType slots are null.
                sum = SubtractAdd(sum, null, initVal);
            }
            count = values.Length;
        }

        public ValueTypeRoundRobinBase(int length)
        {
            ResetAccum();
            count = 0;
            pos = 0;
            values = new ValueType[length];
        }

        public virtual void AddValue(ValueType v)
        {
            sum = SubtractAdd(sum, values[pos], v);
            values[pos] = v;
            pos++;
            if (pos >= values.Length)
                pos = 0;
            count = Math.Min(values.Length, count + 1);
        }

        public ValueType AverageValue
        {
            get { return CalcAverage(); }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                values = null;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public partial class PointFRoundRobin : ValueTypeRoundRobinBase
    {
        public PointFRoundRobin(int length, ValueType initVal) : base(length, initVal)
        {
            // If sum is still null after the base constructor, it starts as a zero PointF.
            if (sum == null)
                sum = new PointF();
        }
    }
}
