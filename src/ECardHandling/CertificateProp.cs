/*
 * Exposes the native protocol's certificate-expired and certificate-revoked constants as a public
 * enumeration.
 */
using Pr22.Prins;
using Pr22.Exceptions;
using Pr22.Apiclass;
using Pr22.Processing;
using Pr22.Imaging;

using Pr22.Util;

namespace Pr22.ECardHandling
{
    /*! Enumerates the certificate properties.
    */
    public enum CertificateProp
    {
        Expired = Protocol.PR_CERT_EXPIRED,
        Revoked = Protocol.PR_CERT_REVOKED
    }
}
