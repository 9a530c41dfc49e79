/*
 * Defines the parameter blocks handed to native module calls by code number. Fields are laid out
 * sequentially in declared order, so order and types must match what the native side expects.
 * Callers set the input fields, pass the struct boxed, and read outputs from the returned copy.
 */
using System;
using System.Runtime.InteropServices;
using Pr22.Exceptions;
using Pr22.Util;

namespace Pr22.Prins
{
    internal struct PR_PARM_PRAPI_BEGIN_WINDOW_MESSAGING
    {
        public IntPtr HWnd;
        public int BaseMsg;
    }

    internal struct PR_PARM_PRAPI_GETLIGHTLIST
    {
        public IntPtr Lightbuf;
        public int LightsCount;
    }

    internal struct PR_PARM_PRAPI_GETLIGHTNUMBER
    {
        public int LightsCount;
    }

    internal struct PR_PARM_PRAPI_GETMRZ
    {
        public int Page;
        public int Light;
        public int Type;
        public gxVARIANT Doc;
    }

    internal struct PR_PARM_PRAPI_GETSTATUS
    {
        /// <summary>
        /// ProcessId is input; Status is filled by the call and returned by GetProcessState.
        /// </summary>
        public int ProcessId;
        public int Status;
    };

    /// <summary>
    /// Unicode charset makes any string marshalling in this struct use UTF-16.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct PR_PARM_PRAPI_LOADDOCUMENT_V
    {
        public SysString FileName;
        public gxVARIANT Document;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct PR_PARM_PRAPI_READMAGSTRIPE
    {
        public IntPtr Tracks;
        public int NTracks;
    };

    internal struct PR_PARM_PRAPI_RECOGNIZE_V
    {
        public int Page;
        public gxVARIANT Document;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct PR_PARM_PRAPI_RESOLVEMAGSTRIPE
    {
        public IntPtr Tracks;
        public int NTracks;
        public gxVARIANT Doc;
    }

    internal struct PR_PARM_PRAPI_GETDEVICELIST
    {
        /// <summary>
        /// Devices points to an array of DevicesCount string pointers, read one IntPtr.Size step at
        /// a time. The buffer is then released through the realloc call with Size 0.
        /// </summary>
        public IntPtr Devices;
        public int DevicesCount;
        public IntPtr Calibrated;
    }

    internal struct GX_PARM_GLOBALREALLOC
    {
        public IntPtr Buffer;
        public int Size;
    }

    internal struct PR_PARM_PRAPI_USEDEVICE
    {
        public SysString Device;
        public int Mode;
    }

    internal struct PR_PARM_PRAPI_LOADDOCUMENTFROMMEM
    {
        /// <summary>
        /// Buffer is a caller-allocated unmanaged copy of BufLen bytes, freed by the caller after
        /// the call; Doc receives the loaded document.
        /// </summary>
        public IntPtr Buffer;
        public int BufLen;
        public gxVARIANT Doc;
    }

    internal struct PR_PARM_PRAPI_GETDEVICEINFO
    {
        public gxVARIANT DevInfo;
    }

    internal struct PR_PARM_PRAPI_SETEVENTFUNCTION
    {
        /// <summary>
        /// Func is the unmanaged pointer for a delegate, which must stay referenced for as long as
        /// the callback is registered.
        /// </summary>
        public IntPtr Func;
        public IntPtr Param;
    }

    internal struct PR_PARM_PRAPI_SCAN_WAIT
    {
        /// <summary>
        /// ReqId carries the process id the wait call blocks on.
        /// </summary>
        public int ReqId;
    }

    internal struct PR_PARM_PRAPI_SET_STATUS_LED
    {
        /// <summary>
        /// LedMask is a one-bit mask per LED; the field order here, not the assignment order, fixes
        /// the layout.
        /// </summary>
        public int LedMask;
        public int Color;
    }

    internal struct PR_PARM_PRAPI_BLINK_STATUS
    {
        public int Coding;
        public int Mask;
        public int Type;
        public int Iteration;
        /// <summary>
        /// DataLength counts ints, not bytes; Data points to 4 * DataLength bytes.
        /// </summary>
        public int DataLength;
        public IntPtr Data;
    }

    internal struct PR_PARM_PRAPI_SAVEDOCUMENTTOMEM
    {
        public IntPtr Buffer;
        public IntPtr Buflen;
        public int FileType;
        public gxVARIANT Doc;
    }

    internal struct PR_PARM_PRAPI_MERGEDOCUMENTS
    {
        public gxVARIANT Doc1;
        public gxVARIANT Doc2;
        public int Relation;
        public gxVARIANT NDoc;
    }

    internal struct GX_PARM_GETCHILD
    {
        public gxVARIANT Parent;
        public int Flags;
        public int Id;
        public int Index;
        public gxVARIANT Target;
    }

    internal struct GX_PARM_GETITEMBYPATH
    {
        public gxVARIANT Parent;
        public SysString Path;
        public gxVARIANT Target;
    }

    internal struct GX_PARM_NCHILDREN
    {
        public gxVARIANT Variant;
        public int N;
    }

    internal struct GX_PARM_GETVALUE
    {
        public gxVARIANT Variant;
        public int Type;
        public int Value;
        public IntPtr Data;
    }

}
