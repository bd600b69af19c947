/*
 * Reaches the manager's private MarhsalCallToDefaultAppDomain by reflection and checks that it
 * calls the function held in a NativeClassBlock, and that Destroy then zeroes the block.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using garreno;
using std;
using Xunit;

namespace Program.Tests
{
    public class NativeTests
    {
        delegate int Answer();

        [Fact]
        public unsafe void ManagerCallsTheBlocksFunctionAndDestroyClearsIt()
        {
            Answer answer = () => 42;
            NativeClassBlock block;
            byte* bytes = (byte*)&block;
            // Filling every byte with 0xFF first means the all-zero check at the end shows that
            // Destroy cleared the whole block, not only its function slot.
            for (int i = 0; i < sizeof(NativeClassBlock); i++)
                bytes[i] = 0xFF;
            *(IntPtr*)&block = Marshal.GetFunctionPointerForDelegate(answer);
            BraneZaAppDomainManager.InitializeSingleton(null);
            MethodInfo call = typeof(BraneZaAppDomainManager).GetMethod("MarhsalCallToDefaultAppDomain", BindingFlags.Instance | BindingFlags.NonPublic);

            Assert.Equal(42, call.Invoke(BraneZaAppDomainManager.gManager, new object[] { (IntPtr)(&block) }));
            // A function pointer does not keep its delegate alive, so the delegate is held until
            // after the call.
            GC.KeepAlive(answer);

            NativeClassBlock.Destroy(&block);
            for (int i = 0; i < sizeof(NativeClassBlock); i++)
                Assert.Equal(0, bytes[i]);
        }
    }
}
