using System;

namespace Pr22.Events
{
    /*! Power state event handling class
    */
    public class PowerEventArgs : EventArgs
    {
        /*! New power state
        */
        public int State;

        /*! Cause of the change
        */
        public int Cause;

        /*! Power state event handling class
        */
        public PowerEventArgs(int state, int cause)
        {
            State = state;
            Cause = cause;
        }
    }
}
