using System;
using Pr22.Prins;

namespace Pr22.ECardHandling
{
    /*! An electronic card reader of the device
    */
    public class ECardReader : IDisposable
    {
        private readonly gxModule ApiHandle;
        internal readonly string Name;
        internal readonly HWType Type;
        internal DocumentReader prapi;

        internal ECardReader(gxModule handle, string name, HWType type)
        {
            ApiHandle = handle;
            Name = name;
            Type = type;
        }

        /*! Closes the card reader in the device
        */
        public void Close()
        {
            SysString name = new SysString(Name);
            using (name)
                ApiHandle.Call(Calls.PRAPI_CLOSE_CARDREADER, name);
        }

        /*! Releases card reader object
        */
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        /*! Returns the card reader's name
        */
        public override string ToString()
        {
            return Name;
        }
    }
}
