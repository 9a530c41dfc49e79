using System;

namespace Pr22.Events
{
    /*! Device update event handling class
    */
    public class UpdateEventArgs : EventArgs
    {
        /*! Type of the update
        */
        public int Type;

        /*! Device update event handling class
        */
        public UpdateEventArgs(int type)
        {
            Type = type;
        }
    }
}
