// Shared with 004 (linked with FIRMA defined).
#if FIRMA
namespace Org.Melrotor.MisaTo.Firma
#else
namespace Org.Melrotor.MisaTo.NortaRio
#endif
{
    public enum ServerRevocationInformation
    {
        incomplete_rev_information,
        server_unknown,
        unaccesible_server,
        overloaded_server,
        bad_url_server,
        bad_authenticated_server,
        invalid_data,
        compromised_data,
        malformed_request,
        sig_required,
        try_later,
        unauthorized,
        internal_error,
        incomplete_chain_for_verify,
        /// <summary>
        /// Failure members take the implicit values 0 to 13, so ok starts at 1000, unknown is 1001
        /// and no_revocation_information is 1002, keeping failure codes below 1000.
        /// </summary>
        ok = 1000,
        unknown,
        no_revocation_information
    }
}
