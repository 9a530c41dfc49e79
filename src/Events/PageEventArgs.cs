using System;

namespace Pr22.Events
{
    /*! Page event handling class
    */
    public class PageEventArgs : EventArgs
    {
        /*! Page number
        */
        public int Page;

        /*! Page event handling class
        */
        public PageEventArgs(int page)
        {
            Page = page;
        }
    }
}
