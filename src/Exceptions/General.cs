using System;

namespace Pr22.Exceptions
{
    /*! Base of the exceptions that the library throws
    */
    public class General : Exception
    {
        public General(string message) : base(message) { }
    }
}
