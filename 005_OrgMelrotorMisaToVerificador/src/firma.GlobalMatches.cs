using Org.Melrotor.MisaTo.API_verificacion.Common;

namespace Org.Melrotor.MisaTo.Verificador
{
    public partial class firma
    {
        /// <summary>
        /// Where a detached signature or time-stamp without its document leaves its digests: they
        /// go to Program.globalMatches, which pairs them with the selected files by digest.
        /// </summary>
        public class GlobalMatches
        {
            public void addSigners(MyCms cms, string digestOid)
            {
                Program.globalMatches.addSigners(new FileDigestReference(cms, digestOid));
            }
        }
    }
}
