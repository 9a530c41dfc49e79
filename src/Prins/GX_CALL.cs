/*
 * Binds the native library's exports and wraps gx_call. A managed struct is copied into an
 * unmanaged block, the function runs, and the block is read back into a new object. Check turns
 * any nonzero return into an exception that carries the library's last error text. gxModule opens,
 * closes and reads properties through these bindings, and Variant reaches the native side through
 * CallDirect.
 */
using System;
using System.Runtime.InteropServices;
using Pr22.Exceptions;

namespace Pr22.Prins
{
    /*! Entry points of the native API
    */
    internal static class GX_CALL
    {
        private const string Library = "nativeapi";

        /// <summary>
        /// Strings are marshalled as UTF-8, matching the PtrToStringUTF8 reads used for results.
        /// </summary>
        [DllImport(Library)]
        internal static extern int gx_open([MarshalAs(UnmanagedType.LPUTF8Str)] string module,
            [MarshalAs(UnmanagedType.LPUTF8Str)] string properties, out IntPtr handle);

        [DllImport(Library)]
        internal static extern int gx_close(IntPtr handle);

        [DllImport(Library)]
        internal static extern int gx_setprop(IntPtr handle, [MarshalAs(UnmanagedType.LPUTF8Str)] string name,
            [MarshalAs(UnmanagedType.LPUTF8Str)] string value);

        [DllImport(Library)]
        internal static extern IntPtr gx_getprop(IntPtr handle, [MarshalAs(UnmanagedType.LPUTF8Str)] string name);

        [DllImport(Library)]
        private static extern int gx_call(IntPtr handle, int code, IntPtr parm);

        [DllImport(Library)]
        private static extern IntPtr gx_lasterror();

        /*! Calls a function that belongs to no module
        */
        public static object CallDirect(int code, object parm)
        {
            return Call(IntPtr.Zero, code, parm);
        }

        /*! Marshals the parameter block to the native call and back
        */
        internal static object Call(IntPtr handle, int code, object parm)
        {
            // It starts as zero so the finally block can always free it, and FreeHGlobal does
            // nothing for IntPtr.Zero.
            IntPtr block = IntPtr.Zero;
            try
            {
                if (parm != null)
                {
                    block = Marshal.AllocHGlobal(Marshal.SizeOf(parm));
                    // fDeleteOld is false because the freshly allocated block holds no earlier
                    // structure to release.
                    Marshal.StructureToPtr(parm, block, false);
                }
                // Check throws before the copy back, so on a native error the caller gets the
                // exception and finally still frees the block.
                Check(gx_call(handle, code, block));
                // This returns a new boxed copy read from the block, and the object passed in
                // keeps its old fields. That is why Variant.Child reassigns parm from this result.
                return parm == null ? null : Marshal.PtrToStructure(block, parm.GetType());
            }
            finally
            {
                Marshal.FreeHGlobal(block);
            }
        }

        /*! Turns a native error into its exception
        */
        internal static void Check(int error)
        {
            if (error == (int)ErrorCodes.ENOERR)
                return;
            // The error text is fetched only after a failure.
            string message = Marshal.PtrToStringUTF8(gx_lasterror());
            switch ((ErrorCodes)error)
            {
                // Only EINVAL and ENODEV map to their own types. ENOENT, ENOSYS and any unlisted
                // code become General.
                case ErrorCodes.EINVAL: throw new InvalidParameter(message);
                case ErrorCodes.ENODEV: throw new NoSuchDevice(message);
                default: throw new General(message);
            }
        }
    }
}
