/*
 * Tests marshal_context and its cleanup list: marshalers added to the list write native copies of
 * managed strings through the pointers they are given, and disposing the context disposes the
 * list's IDisposable entries.
 */
using System;
using System.Runtime.InteropServices;
using msclr.interop;
using Xunit;

namespace Program.Tests
{
    public class MarshalTests
    {
        class Recorder : IDisposable
        {
            public int Disposed;

            public void Dispose()
            {
                Disposed++;
            }
        }

        [Fact]
        public unsafe void MarshalersGiveNativeCopiesOfTheStrings()
        {
            using (marshal_context context = new marshal_context())
            {
                ushort* unicode;
                sbyte* ansi;
                // The constructors fill in the pointers, and the non-ASCII text checks that the
                // UTF-16 copy keeps every character.
                context._clean_up_list.AddLast(new UnicodeStringMarshaler(&unicode, "Grüße"));
                context._clean_up_list.AddLast(new NativeBuffer(&ansi, "plain text"));

                Assert.Equal("Grüße", Marshal.PtrToStringUni((IntPtr)unicode));
                Assert.Equal("plain text", Marshal.PtrToStringAnsi((IntPtr)ansi));

                // The using block disposes the context a second time.
                context.Dispose();
            }
        }

        [Fact]
        public void ContextDisposesOnlyItsDisposableEntries()
        {
            Recorder recorder = new Recorder();
            marshal_context context = new marshal_context();
            // The plain string entry has to be passed over without an error, while the recorder
            // counts exactly one dispose.
            context._clean_up_list.AddLast("not disposable");
            context._clean_up_list.AddLast(recorder);

            context.Dispose();

            Assert.Equal(1, recorder.Disposed);
        }
    }
}
