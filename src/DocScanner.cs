using System;
using Pr22.Prins;

namespace Pr22
{
    /*! Document scanner of the current device
    */
    public class DocScanner : IDisposable
    {
        internal readonly gxModule ApiHandle;

        internal DocScanner(gxModule handle)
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
