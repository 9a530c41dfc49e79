using System;

namespace Pr22.Events
{
    /*! Device button event handling class
    */
    public class ButtonEventArgs : EventArgs
    {
        /*! Key code
        */
        public int Key;

        /*! Key state: pressed or released
        */
        public int State;

        /*! Device button event handling class
        */
        public ButtonEventArgs(int key, int state)
        {
            Key = key;
            State = state;
        }
    }
}
