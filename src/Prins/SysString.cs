using System;
using System.Runtime.InteropServices;

namespace Pr22.Prins
{
    /*! Zero-terminated UTF-8 string in unmanaged memory, as the native API takes and gives it
    */
    internal struct SysString : IDisposable
    {
        public IntPtr indata;

        /*! Copies a string to unmanaged memory, freed by Dispose
        */
        public SysString(string value)
        {
            indata = Marshal.StringToCoTaskMemUTF8(value);
        }

        /*! Frees the string that the constructor allocated
        */
        public void Dispose()
        {
            Marshal.FreeCoTaskMem(indata);
            indata = IntPtr.Zero;
        }

        /*! Reads the string
        */
        public override string ToString()
        {
            return Marshal.PtrToStringUTF8(indata);
        }
    }
}
