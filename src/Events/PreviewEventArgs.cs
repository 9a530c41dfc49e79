using System;

namespace Pr22.Events
{
    /*! Preview captured event handling class
    */
    public class PreviewEventArgs : EventArgs
    {
    }
}
