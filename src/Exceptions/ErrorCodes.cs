namespace Pr22.Exceptions
{
    /*! Error codes of the native API
    */
    public enum ErrorCodes
    {
        ENOERR = 0,
        ENOENT = 2,
        ENODEV = 19,
        EINVAL = 22,
        ENOSYS = 38
    }
}
