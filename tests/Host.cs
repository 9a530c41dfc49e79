using System;
using System.Runtime.InteropServices;
using Xunit;

// The stand-in's device-action log is shared by all readers: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Pr22.Tests
{
    /*! The stand-in's exports that play the hardware's part in the tests
    */
    static class Host
    {
        [DllImport("nativeapi")]
        private static extern IntPtr stub_takelog();

        [DllImport("nativeapi")]
        public static extern void stub_fire(int eventid, int param1, int param2);

        /*! Device actions since the last call, one line each
        */
        public static string TakeLog()
        {
            return Marshal.PtrToStringUTF8(stub_takelog());
        }
    }
}
