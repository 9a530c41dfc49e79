namespace Pr22.Processing
{
    /*! Result of comparing two fields of a document
    */
    public class FieldCompare
    {
        public FieldReference field1;
        public FieldReference field2;
        public int confidence;
    }
}
