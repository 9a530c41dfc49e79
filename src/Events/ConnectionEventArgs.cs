using System;

namespace Pr22.Events
{
    /*! Device connection event handling class
    */
    public class ConnectionEventArgs : EventArgs
    {
        /*! New count of attached devices
        */
        public int DeviceCount;

        /*! Device connection event handling class
        */
        public ConnectionEventArgs(int deviceCount)
        {
            DeviceCount = deviceCount;
        }
    }
}
