using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace msclr.interop
{
    internal class context_node_base
    {
        public context_node_base()
        {
        }

        public static bool _Needs_Context = true;
    }

    internal class marshal_context : IDisposable
    {
        internal readonly LinkedList<object> _clean_up_list = new LinkedList<object>();

        public marshal_context()
        {
        }

        private void InternalDispose()
        {
            // Only entries that implement IDisposable are released; the list itself is not
            // cleared, so a second Dispose reaches them again and each must free only once.
            foreach (object item in _clean_up_list)
            {
                IDisposable disposable = item as IDisposable;
                if (null != disposable)
                {
                    disposable.Dispose();
                }
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.InternalDispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    internal class NativeBuffer : context_node_base, IDisposable
    {
        /// <summary>
        /// Native buffer released through Module1.abf on either dispose path, then cleared so
        /// that a second dispose frees nothing.
        /// </summary>
        private unsafe sbyte* _ptr;

        /// <summary>
        /// Allocates a null-terminated ANSI copy in unmanaged memory and writes its address to the
        /// caller's pointer; the caller must not use that pointer after this object is disposed.
        /// </summary>
        public unsafe NativeBuffer(sbyte** _to_object, string _from_object)
        {
            _ptr = (sbyte*)Marshal.StringToHGlobalAnsi(_from_object).ToPointer();
            *_to_object = _ptr;
        }

        private unsafe void InternalDispose()
        {
            Module1.abf(_ptr);
        }

        /// <summary>
        /// Lets corrupted-state exceptions raised while freeing native memory reach managed
        /// handlers instead of tearing down the process unseen.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose(bool disposing)
        {
            if (disposing)
            {
                Module1.abf(_ptr);
            }
            else
            {
                this.InternalDispose();
            }
            _ptr = null;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    internal class UnicodeStringMarshaler : context_node_base, IDisposable
    {
        private IntPtr _ip;

        /// <summary>
        /// Allocates a null-terminated UTF-16 copy in unmanaged memory and writes its address to
        /// the caller's pointer; the caller must not use that pointer after this object is
        /// disposed.
        /// </summary>
        public unsafe UnicodeStringMarshaler(ushort** _to_object, string _from_object)
        {
            _ip = Marshal.StringToHGlobalUni(_from_object);
            *_to_object = (ushort*)_ip.ToPointer();
        }

        private void InternalDispose()
        {
            // The handle is cleared once freed, so a second dispose frees nothing.
            if (_ip != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_ip);
                _ip = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Both branches free the same memory because the block is unmanaged and must be released
        /// whether or not disposal was explicit.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.InternalDispose();
            }
            else
            {
                this.InternalDispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
