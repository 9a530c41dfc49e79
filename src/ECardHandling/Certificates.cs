using Pr22.Prins;

namespace Pr22.ECardHandling
{
    /*! Certificate manager, of the whole library or of one device
    */
    public class Certificates
    {
        /*! Where the certificates are used
        */
        public enum Scope
        {
            Global,
            DocumentReader
        }

        internal readonly gxModule ApiHandle;
        internal readonly Scope Usage;
        internal readonly string Owner;

        internal Certificates(gxModule handle, Scope usage, string owner)
        {
            ApiHandle = handle;
            Usage = usage;
            Owner = owner;
        }
    }
}
