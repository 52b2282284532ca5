/*
 * Builds the signature options from the Firma settings. fromSettings copies each flag and the
 * server URL one to one. It takes the server user and password only when requiresUserPass is set,
 * and leaves them null otherwise. Each call reads the settings again and returns a new object.
 */
namespace Org.Melrotor.MisaTo.Firma
{
    /// <summary>
    /// Signature options handed to the signers (SignManager.appconfig), copied from the settings.
    /// </summary>
    class AppConfig
    {
        public bool cancNoRevoc, extendedSign, onlyRefSign, addTS, cancNoTime, cancRevCert, cancExpCert, useOnlyDSPurpose;
        public string url, user, pass;

        public static AppConfig fromSettings()
        {
            Properties.Settings s = Properties.Settings.Default;
            AppConfig a = new AppConfig();
            a.cancNoRevoc = s.cancNoRev; a.extendedSign = s.extendedSignature; a.onlyRefSign = s.onlyReferencesSignature;
            a.addTS = s.useTimeStamp; a.cancNoTime = s.cancNoTime; a.cancRevCert = s.cancRevCert; a.cancExpCert = s.cancExpCert;
            a.useOnlyDSPurpose = s.useOnlyDSPurpose; a.url = s.servURL;
            if (s.requiresUserPass) { a.user = s.servUser; a.pass = s.servPass; }
            return a;
        }
    }
}
