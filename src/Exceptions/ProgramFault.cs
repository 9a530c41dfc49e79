namespace Pr22.Exceptions
{
    /*! The call is not allowed to the program
    */
    public class ProgramFault : General
    {
        public ProgramFault(string message) : base(message) { }
    }
}
