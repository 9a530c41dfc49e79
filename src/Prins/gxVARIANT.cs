using System;

namespace Pr22.Prins
{
    /*! Handle of a tree node (variant) held by the native API
    */
    internal struct gxVARIANT
    {
        public IntPtr _variant;
    }
}
