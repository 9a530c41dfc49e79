namespace Pr22.Exceptions
{
    /*! A parameter or the state that a call needs is invalid
    */
    public class InvalidParameter : General
    {
        public InvalidParameter(string message) : base(message) { }
    }
}
