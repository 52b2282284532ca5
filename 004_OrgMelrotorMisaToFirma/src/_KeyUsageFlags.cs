// Shared with 002 (linked without FIRMA defined).
#if FIRMA
namespace Org.Melrotor.MisaTo.Firma
#else
namespace Org.Melrotor.MisaTo.NortaRio
#endif
{
    /// <summary>
    /// These are indexes into the bool array from X509Certificate.GetKeyUsage, not bit masks. The
    /// trailing comments give the matching DER bit values.
    /// </summary>
    public abstract class _KeyUsageFlags
    {
        public const int digitalSignature = 0; // (0x80),
        public const int nonRepudiation = 1; // (0x40),
        public const int keyEncipherment = 2; // (0x20),
        public const int dataEncipherment = 3; // (0x10),
        public const int keyAgreement = 4; // (0x08),
        public const int keyCertSign = 5; // (0x04),
        public const int cRLSign = 6; // (0x02),
        public const int encipherOnly = 7; // (0x01),
        public const int decipherOnly = 8; //  (0x8000);
    }
}
