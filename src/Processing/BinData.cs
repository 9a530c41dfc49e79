namespace Pr22.Processing
{
    /*! Binary data, as a document is serialized
    */
    public class BinData
    {
        public readonly byte[] RawData;

        public BinData(byte[] data)
        {
            RawData = data;
        }
    }
}
