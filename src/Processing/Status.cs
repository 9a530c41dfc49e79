namespace Pr22.Processing
{
    /*! Status of a document
    */
    public enum Status
    {
        NoChecksum = 0
    }
}
