namespace Pr22.Exceptions
{
    /*! The device or card reader is not there or not in use
    */
    public class NoSuchDevice : General
    {
        public NoSuchDevice(string message) : base(message) { }
    }
}
