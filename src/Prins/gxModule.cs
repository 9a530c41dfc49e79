using System;
using System.Runtime.InteropServices;

namespace Pr22.Prins
{
    /*! A module of the native API, opened with a property group
    */
    internal class gxModule
    {
        private IntPtr handle;

        /*! Opens a module; properties is "default" or the path of a properties file
        */
        public gxModule(string module, string properties)
        {
            GX_CALL.Check(GX_CALL.gx_open(module, properties, out handle));
        }

        /*! Calls a function of the module with a parameter block, and gives the block back
        */
        public object Call(int code, object parm)
        {
            return GX_CALL.Call(handle, code, parm);
        }

        public void SetProperty(string name, string value)
        {
            GX_CALL.gx_setprop(handle, name, value);
        }

        public void SetIntProperty(string name, int value)
        {
            SetProperty(name, value.ToString());
        }

        public string GetProperty(string name)
        {
            return Marshal.PtrToStringUTF8(GX_CALL.gx_getprop(handle, name));
        }

        public bool IsValid()
        {
            return handle != IntPtr.Zero;
        }

        /*! Closes the module
        */
        public void Close()
        {
            lock (this)
            {
                if (IsValid())
                    GX_CALL.gx_close(handle);
                handle = IntPtr.Zero;
            }
        }
    }
}
