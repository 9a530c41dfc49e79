namespace Pr22.Processing
{
    /*! Ids of document fields; Authenticity stands for the ids 500 to 599
    */
    public enum FieldId
    {
        Authenticity = 500
    }
}
