/*
 * Holds named integer arguments that callers place inside native parameter blocks.
 */
namespace Pr22.Prins
{
    /*! Parameter values of the native API
    */
    internal static class Protocol
    {
        public const int PR_USEDEVICE_CLOSE = 0;
        public const int PR_USEDEVICE_USE = 1;
        public const int PR_LED_GRAPH_SIGN = 1;
        public const int PR_CERT_EXPIRED = 1;
        public const int PR_CERT_REVOKED = 2;
    }
}
