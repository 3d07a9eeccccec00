/*
 * Result types that read specific native results through the _mvResults pointer held by the
 * MVResults base. Each reader casts that pointer to its own native type and checks it for null
 * first: the line-profile readers return 0, the weld-pool reader returns null, and IsTaught
 * throws. Each Dispose override calls the base so its cleanup still runs.
 */
using System;

namespace BrataLix.MV
{
    public class FourierTransformResults : MVResults
    {
        private static object lockObj = null;
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }

    public class LineProfileResults : MVResults
    {
        public int ProfileValue(int i)
        {
            unsafe
            {
                // The cast assumes _mvResults holds line-profile data. A null pointer gives 0, so
                // 0 also stands in as the sample value when there are no results.
                MachineVisionLib.CLineProfileResults* pResults =
                    (MachineVisionLib.CLineProfileResults*)_mvResults;
                
                return pResults == null ? 0 : (int)global::Module1.jub
                    (pResults, i);
            }
        }
        /// <summary>
        /// Reports 0 when no results are held, so a loop over ProfileValue from 0 to ProfileLength
        /// then runs no iterations.
        /// </summary>
        public int ProfileLength
        {
            get
            {
                unsafe
                {
                    MachineVisionLib.CLineProfileResults* pResults =
                     (MachineVisionLib.CLineProfileResults*)_mvResults;

                    return pResults == null ? 0 : (int)global::Module1.jua
                        (pResults);
                }
            }
        }
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }

    public class WeldPoolResults : MVResults
    {
        public MBlob GetBlob()
        {
            unsafe
            {
                LorlaviaCommon.XBlob* blob;
                MachineVisionLib.CMVResults* pResults = (MachineVisionLib.CMVResults*)_mvResults;
                if (pResults != null)
                {
                    // The base pointer is cast to the weld-pool type for the call. A null blob and
                    // a missing result both lead to a null return, so callers must check for null
                    // before use.
                    blob = global::Module1.jte((MachineVisionLib.CWeldPoolResults*)pResults);
                    if (blob == null)
                        return null;
                    else
                        return new MBlob(blob);
                }
                return null;
            }
        }
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }

    public class FeatureMatchingResults : MVResults
    {
        private static object lockObj = null;
        /// <summary>
        /// Acts only when lockObj holds an IDisposable; otherwise it returns without effect.
        /// </summary>
        public void ClearPoints()
        {
            if (lockObj is IDisposable id)
            {
                id.Dispose();
            }

        }

        /// <summary>
        /// Cleans up resources
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The finally block makes base cleanup run even if ClearPoints throws, and ClearPoints
            // runs only when disposing is true.
            try
            {
                if (disposing)
                {
                    ClearPoints();
                }

            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        public bool IsTaught
        {
            get
            {
                unsafe
                {
                    MachineVisionLib.CMVResults* pResults = (MachineVisionLib.CMVResults*)_mvResults;
                    // Unlike the other readers, a missing result throws here instead of returning
                    // a default value.
                    if (_mvResults != null)
                        return global::Module1.jsq((MachineVisionLib.CFeatureMatchingResults*)pResults);
                    throw new NullReferenceException("The tool has no results.");
                }
            }
        }

    }
}
