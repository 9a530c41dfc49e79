namespace Pr22.Prins
{
    /*! Tags of the device information tree
    */
    internal static class Tags
    {
        public const int HWC_STATUSLED = -803209206;
        public const int ECARDREADER_NAME = -803209214;
    }
}
