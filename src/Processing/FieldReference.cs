namespace Pr22.Processing
{
    /*! Reference to a field of a document: code = source * 4194304 + id, and the occurrence index
    */
    public struct FieldReference
    {
        public int Code;
        public int Index;

        public FieldReference(FieldSource source, FieldId id)
        {
            Code = (int)source * 4194304 + (int)id;
            Index = 0;
        }

        /*! Source of the field, read back from the code
        */
        public FieldSource Source
        {
            get { return (FieldSource)(Code / 4194304); }
        }

        /*! Id of the field, read back from the code
        */
        public FieldId Id
        {
            get { return (FieldId)(Code % 4194304); }
        }
    }
}
