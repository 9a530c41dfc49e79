using System;
using Pr22.Prins;
using Pr22.Exceptions;
using Pr22.ECardHandling;

using Pr22.Util;

namespace Pr22.Events
{
    /*! Motion detection event handling class
    */
    public class MotionEventArgs : EventArgs
    {
        /*! Document presence state enumeration value
        */
        public PresenceState State;

        /*! Motion event object for using in event handlers
        */
        public MotionEventArgs(PresenceState state)
        {
            // DocumentReader.EventFunc casts the event's first parameter to this state.
            State = state;
        }
    }
}
