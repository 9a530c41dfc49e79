using System;
using Pr22.Exceptions;
using Pr22.Imaging;

namespace Pr22.Events
{
    /*! Image scanning event handling class
    */
    public class ImageEventArgs : EventArgs
    {
        /*! Page number
        */
        public int Page;

        /*! Light of the scanned image
        */
        public Light Light;

        /*! Result of the page scan
        */
        public ErrorCodes Result;

        /*! Image scanned event object
        */
        public ImageEventArgs(int page, Light light)
        {
            Page = page;
            Light = light;
        }

        /*! Page scanned event object
        */
        public ImageEventArgs(int page, ErrorCodes result)
        {
            Page = page;
            Result = result;
        }
    }
}
