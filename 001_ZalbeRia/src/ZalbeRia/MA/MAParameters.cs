/*
 * Managed parameters object over a native parameter block, exposing only an Enabled switch. The
 * pointer starts out null; while it stays null, Enabled reads false and writes to it are dropped.
 * Dispose does nothing, so the native block is never freed from here.
 */
using System;

namespace ZalbeRia.MA
{
    [Serializable()]
    public partial class MAParameters : IMAParameters, IDisposable
    {
        /// <summary>
        /// Protected, so derived types can set it; Dispose in this class does not free it.
        /// </summary>
        protected unsafe MachineAudioLib.CMAParameters* _maParams;

        public unsafe MAParameters()
        {
            this._maParams = null;
        }

        private void ReleaseResources()
        {
        }

        public virtual bool Enabled
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                // The native flag passes through an int and a byte before becoming the bool: 1
                // when a block exists and reports enabled, 0 otherwise.
                int i;
                unsafe
                {
                    MachineAudioLib.CMAParameters* p = this._maParams;
                    if (p != null && NativeMethods.GetParametersEnabled(p))
                    {
                        i = 1;
                    }
                    else
                    {
                        i = 0;
                    }
                }
                return (byte)i != 0;
            }
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            set
            {
                unsafe
                {
                    MachineAudioLib.CMAParameters* p = this._maParams;
                    // A write made when there is no native block is dropped without any error.
                    if (p != null)
                    {
                        NativeMethods.SetParametersEnabled(p, value);
                    }
                }
            }
        }

        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]bool disposing)
        {
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
