namespace Org.Melrotor.MisaTo.NortaRio
{
    /// <summary>
    /// The certificate stores the host shares with its plug-ins (handed over as "setGlobalStores").
    /// </summary>
    public class GlobalCertStores
    {
    }
}
