/*
 * Exposes audio statistics held in the native results object that the MAResults base stores in
 * _maResults. Each feature has two accessors: a method that returns a managed float array and a
 * property that returns a single float read through a native pointer. Every accessor casts the
 * base pointer to the statistics type and calls the matching native getter. The array methods then
 * convert the result with GetDataVector, while the properties dereference the returned pointer.
 * The features cover MFCC0 to MFCC3, spectral centroid and flatness, RMS energy, zero-crossing
 * rate and MelBin0 to MelBin3.
 */
using MachineAudioLib;
using std;


namespace ZalbeRia.MA
{
    /// <summary>
    /// Managed class for exposing the underlying Audio Statistics results
    /// </summary>
    public partial class AudioStatsResults : MAResults
    {
        /// <summary>
        /// Holds nothing of its own to release; the results pointer lives in the base class field.
        /// </summary>
        private void ReleaseResources()
        {
        }

        /// <summary>
        /// The cast is not checked, so _maResults must point at statistics results; the native
        /// array pointer is passed to GetDataVector for conversion on every call.
        /// </summary>
        public unsafe float[] MFCC0()
        {
            std.NativeFloatArray* ds_ptr = NativeMethods.GetMFCC0((CAudioStatsResults*)this._maResults);

            return GetDataVector(ds_ptr);
        }


        /// <summary>
        /// The returned pointer is dereferenced directly, so the native getter must return a valid
        /// pointer to a float.
        /// </summary>
        public unsafe float AvgMFCC0
        {
            get
            {
                return *NativeMethods.GetAvgMFCC0((CAudioStatsResults*)this._maResults);
            }
        }

        /// <summary>
        /// Same cast, getter and conversion steps as MFCC0, applied to coefficient 1.
        /// </summary>
        public unsafe float[] MFCC1()
        {
            std.NativeFloatArray* ds_ptr = NativeMethods.GetMFCC1((CAudioStatsResults*)this._maResults);

            return GetDataVector(ds_ptr);
        }


        /// <summary>
        /// Read through a pointer in the same way as AvgMFCC0.
        /// </summary>
        public unsafe float AvgMFCC1
        {
            get
            {
                return *NativeMethods.GetAvgMFCC1((CAudioStatsResults*)this._maResults);
            }
        }

        public unsafe float[] MFCC2()
        {
            std.NativeFloatArray* ds_ptr = NativeMethods.GetMFCC2((CAudioStatsResults*)this._maResults);

            return GetDataVector(ds_ptr);
        }


        public unsafe float AvgMFCC2
        {
            get
            {
                return *NativeMethods.GetAvgMFCC2((CAudioStatsResults*)this._maResults);
            }
        }

        public unsafe float[] MFCC3()
        {
            std.NativeFloatArray* ds_ptr = NativeMethods.GetMFCC3((CAudioStatsResults*)this._maResults);

            return GetDataVector(ds_ptr);
        }


        public unsafe float AvgMFCC3
        {
            get
            {
                return *NativeMethods.GetAvgMFCC3((CAudioStatsResults*)this._maResults);
            }
        }

        /// <summary>
        /// The remaining array methods all follow MFCC0: an unchecked cast, the native getter, then
        /// GetDataVector.
        /// </summary>
        public unsafe float[] SpectralCentroid()
        {
            std.NativeFloatArray* ds_ptr = NativeMethods.GetSpectralCentroid((CAudioStatsResults*)this._maResults);

            return GetDataVector(ds_ptr);
        }


        /// <summary>
        /// Like AvgMFCC0, the float is read directly through the pointer that the native getter
        /// returns.
        /// </summary>
        public unsafe float AvgSpectralCentroid
        {
            get
            {
                return *NativeMethods.GetAvgSpectralCentroid((CAudioStatsResults*)this._maResults);
            }
        }

        public unsafe float[] SpectralFlatness()
        {
            std.NativeFloatArray* ds_ptr = NativeMethods.GetSpectralFlatness((CAudioStatsResults*)this._maResults);

            return GetDataVector(ds_ptr);
        }


        public unsafe float AvgSpectralFlatness
        {
            get
            {
                return *NativeMethods.GetAvgSpectralFlatness((CAudioStatsResults*)this._maResults);
            }
        }

        public unsafe float[] RootMeanSquareEnergy()
        {
            std.NativeFloatArray* ds_ptr = NativeMethods.GetRootMeanSquareEnergy((CAudioStatsResults*)this._maResults);

            return GetDataVector(ds_ptr);
        }


        public unsafe float AvgRootMeanSquareEnergy
        {
            get
            {
                return *NativeMethods.GetAvgRootMeanSquareEnergy((CAudioStatsResults*)this._maResults);
            }
        }



        /// <summary>
        /// Follows the same pattern; the result is one value per entry in the native array.
        /// </summary>
        public unsafe float[] ZeroCrossingRate()
        {
            std.NativeFloatArray* ds_ptr = NativeMethods.GetZeroCrossingRate((CAudioStatsResults*)this._maResults);

            return GetDataVector(ds_ptr);
        }


        public unsafe float AvgZeroCrossingRate
        {
            get
            {
                return *NativeMethods.GetAvgZeroCrossingRate((CAudioStatsResults*)this._maResults);
            }
        }

        

        /// <summary>
        /// The mel bin accessors repeat the same pairing of array method and pointer-read property
        /// for bins 0 to 3.
        /// </summary>
        public unsafe float[] MelBin0()
        {
            std.NativeFloatArray* ds_ptr = NativeMethods.GetMelBin0((CAudioStatsResults*)this._maResults);

            return GetDataVector(ds_ptr);
        }


        public unsafe float AvgMelBin0
        {
            get
            {
                return *NativeMethods.GetAvgMelBin0((CAudioStatsResults*)this._maResults);
            }
        }

        public unsafe float[] MelBin1()
        {
            std.NativeFloatArray* ds_ptr = NativeMethods.GetMelBin1((CAudioStatsResults*)this._maResults);

            return GetDataVector(ds_ptr);
        }


        public unsafe float AvgMelBin1
        {
            get
            {
                return *NativeMethods.GetAvgMelBin1((CAudioStatsResults*)this._maResults);
            }
        }

        public unsafe float[] MelBin2()
        {
            std.NativeFloatArray* ds_ptr = NativeMethods.GetMelBin2((CAudioStatsResults*)this._maResults);

            return GetDataVector(ds_ptr);
        }


        public unsafe float AvgMelBin2
        {
            get
            {
                return *NativeMethods.GetAvgMelBin2((CAudioStatsResults*)this._maResults);
            }
        }

        public unsafe float[] MelBin3()
        {
            std.NativeFloatArray* ds_ptr = NativeMethods.GetMelBin3((CAudioStatsResults*)this._maResults);


            return GetDataVector(ds_ptr);
        }


        public unsafe float AvgMelBin3
        {
            get
            {
                return *NativeMethods.GetAvgMelBin3((CAudioStatsResults*)this._maResults);
            }
        }

        /// <summary>
        /// The try block is empty, so both branches end in base.Dispose with the same disposing
        /// value.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
        protected override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]bool disposing)
        {
            if (disposing)
            {
                try
                {

                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
