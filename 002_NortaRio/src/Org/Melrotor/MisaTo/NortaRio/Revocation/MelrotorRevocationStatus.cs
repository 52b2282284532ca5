// Shared with 004 (linked with FIRMA defined).
#if FIRMA
namespace Org.Melrotor.MisaTo.Firma.Revocation
#else
namespace Org.Melrotor.MisaTo.NortaRio.Revocation
#endif
{
    /// <summary>
    /// The default value of this enum is exists, because it is the zero member.
    /// </summary>
    public enum MelrotorRevocationStatus
    {
        exists,
        unknown,
        no_revocation_information
    }
}
