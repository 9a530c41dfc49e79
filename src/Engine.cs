using System;
using Pr22.Prins;

namespace Pr22
{
    /*! Engine of the current device
    */
    public class Engine : IDisposable
    {
        internal readonly gxModule ApiHandle;

        internal Engine(gxModule handle)
        {
            ApiHandle = handle;
        }

        /*! Releases the object
        */
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
    }
}
