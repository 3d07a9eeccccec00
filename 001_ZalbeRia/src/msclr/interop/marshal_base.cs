/*
 * A marshal context that keeps a list of cleanup objects and, when the context is disposed,
 * disposes each entry that implements IDisposable, in list order. NativeHandle frees a native byte
 * buffer through DeleteArray. HGlobalString copies a managed string into unmanaged memory as
 * UTF-16, writes that pointer out to the caller, and frees it with FreeHGlobal. A string handed
 * out this way stays usable only until its node is disposed.
 */
namespace msclr.interop
{
    partial class marshal_context : System.IDisposable
    {
        /// <summary>
        /// Entries that are not IDisposable are skipped during cleanup; the list is not cleared
        /// afterwards, so disposing the context again disposes the same entries again.
        /// </summary>
        internal readonly System.Collections.Generic.LinkedList<object> _clean_up_list = new System.Collections.Generic.LinkedList<object>();

        public marshal_context()
        {
        }


        /// <summary>
        /// Walks from first to last; an exception thrown by one Dispose ends the walk and leaves
        /// the later entries undisposed.
        /// </summary>
        private void CleanUp()
        {
            System.IDisposable i;
            System.Collections.Generic.LinkedList<object>.Enumerator s = _clean_up_list.GetEnumerator();
            if (s.MoveNext())
            {
                do
                {
                    i = s.Current as System.IDisposable;

                    if (i != null)
                    {
                        i.Dispose();
                    }
                }
                while (s.MoveNext());
            }
        }

        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]bool disposing)
        {
            // With disposing false the list is left untouched.
            if (disposing)
            {
                this.CleanUp();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }

    class NativeHandle : context_node_base, System.IDisposable
    {
        /// <summary>
        /// Every release path passes this to DeleteArray, and none of them resets it afterwards.
        /// </summary>
        private unsafe sbyte* _ptr;

        private unsafe void ReleaseResources()
        {
            NativeMethods.DeleteArray(this._ptr);
        }

        private unsafe void ReleaseNative()
        {
            NativeMethods.DeleteArray(this._ptr);
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
        protected virtual unsafe void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]bool disposing)
        {
            if (disposing)
            {
                NativeMethods.DeleteArray(this._ptr);
            }
            else
            {
                this.ReleaseNative();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

    }

    class HGlobalString : context_node_base, System.IDisposable
    {
        private System.IntPtr _ip;

        /// <summary>
        /// StringToHGlobalUni allocates a null-terminated UTF-16 copy, and a null string yields a
        /// zero pointer, which ReleaseNative later skips.
        /// </summary>
        public unsafe HGlobalString(char** _to_object, string _from_object)
        {
            System.IntPtr i = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(_from_object);

            this._ip = i;
            *_to_object = (char*)this._ip.ToPointer();
        }

        private void ReleaseResources()
        {
            this.ReleaseNative();
        }

        private void ReleaseNative()
        {
            // A zero handle is skipped, and after freeing the handle is reset, so a repeated
            // Dispose does nothing.
            if (this._ip != System.IntPtr.Zero)
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(this._ip);
                this._ip = System.IntPtr.Zero;
            }
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]bool disposing)
        {
            // Both branches call ReleaseNative, so freeing works the same whether or not disposing
            // is true.
            if (disposing)
            {
                this.ReleaseNative();
            }
            else
            {
                this.ReleaseNative();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }

}
