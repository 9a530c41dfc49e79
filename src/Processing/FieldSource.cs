namespace Pr22.Processing
{
    /*! Sources of document fields, as the document gives them
    */
    public enum FieldSource
    {
    }
}
