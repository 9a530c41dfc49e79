/*
 * Gives each native function its integer code for the code argument of GX_CALL. Codes in the first
 * group go through a module handle, as ECardReader.Close does with gxModule.Call.
 */
namespace Pr22.Prins
{
    /*! Function codes of the native API; module calls, then direct calls
    */
    internal static class Calls
    {
        public const int GETDEVICELIST = 0x20080001;
        public const int USEDEVICE = 0x20080002;
        public const int PRAPI_SETEVENTFUNCTION = 0x20080003;
        public const int WAIT = 0x20080004;
        public const int GETSTATUS = 0x20080005;
        public const int PRAPI_LOADDOCUMENTFROMMEM_V = 0x20080006;
        public const int PRAPI_SET_STATUS_LED = 0x20080007;
        public const int PR_LIGHTSOURCE_BLINK_LED = 0x20080008;
        public const int PR_POWER_SUSPEND = 0x20080009;
        public const int PR_POWER_WAKEUP = 0x2008000a;
        public const int PR_POWER_SEARCH_STOP = 0x2008000b;
        public const int PRAPI_CLOSE_CARDREADER = 0x2008000c;
        public const int GETDEVICEINFO_V = 0x2008c003;

        /// <summary>
        /// Variant passes these through CallDirect, which sends IntPtr.Zero as the module handle.
        /// </summary>
        public const int GLOBALREALLOC = 0x10020000;
        public const int REFVARIANT = 0x10020001;
        public const int LEAVEVARIANT = 0x10020002;
        public const int GETCHILD = 0x10020003;
        public const int GETITEMBYPATH = 0x10020004;
        public const int NCHILDREN = 0x10020005;
        public const int GETVALUE = 0x10020006;
    }
}
