namespace Pr22.Exceptions
{
    /*! The function is not available
    */
    public class InvalidFunction : General
    {
        public InvalidFunction(string message) : base(message) { }
    }
}
