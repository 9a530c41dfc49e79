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
        public int ProcessId;
        public int Status;
    };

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

}
