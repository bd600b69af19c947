using System;
using System.Runtime.InteropServices;
using std;

/// <summary>
/// The module's global native functions, which the managed classes call on native blocks and
/// buffers.
/// </summary>
class Module1
{
    /// <summary>
    /// The form of the function a block holds: no arguments, an int back, cdecl.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    delegate int NativeFunction();

    /// <summary>
    /// Calls the function whose address is the block's first slot. The call goes through
    /// DynamicInvoke because Mono hands back the original delegate for an address made from one,
    /// whatever its type.
    /// </summary>
    internal unsafe static int yg(NativeClassBlock* function)
    {
        Delegate call = Marshal.GetDelegateForFunctionPointer(*(IntPtr*)function, typeof(NativeFunction));
        return (int)call.DynamicInvoke();
    }

    /// <summary>
    /// Frees a buffer taken from the unmanaged heap; a null pointer frees nothing.
    /// </summary>
    internal unsafe static void abf(void* buffer)
    {
        if (buffer != null)
            Marshal.FreeHGlobal((IntPtr)buffer);
    }

    /// <summary>
    /// Destroys the block by clearing all of it, so it no longer holds a function.
    /// </summary>
    internal unsafe static void li(NativeClassBlock* function)
    {
        *function = new NativeClassBlock();
    }
}
