/*
 * Declares opaque value types for native C++ classes that are handled through pointers;
 * NativeClassBlock reserves 40 bytes without fields, and its Destroy hands the block to
 * Module1.li.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using std;
using msclr.interop;

namespace std
{
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 40)]
    public struct NativeClassBlock
    {
        [SpecialName]
        public unsafe static void Destroy(NativeClassBlock* block)
        {
            Module1.li(block);
        }
    }

    [NativeCppClass]
    internal struct NativeValueType
    {
        [SpecialName]
        public unsafe static void Assign(NativeValueType* target, NativeValueType* source)
        {
        }
    }
}
