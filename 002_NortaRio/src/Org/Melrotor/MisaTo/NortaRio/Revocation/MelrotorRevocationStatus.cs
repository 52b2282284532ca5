namespace Org.Melrotor.MisaTo.NortaRio.Revocation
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
