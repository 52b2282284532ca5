/*
 * Holds process-wide static storage for a status flag and a language string; both properties only
 * read and write their backing fields, with no checks.
 */
namespace Org.Melrotor.MisaTo.Firma.Shared
{
    public abstract class MelrotorServerData
    {
        private static bool _status;
        public static bool Status {
            get
            {
                return _status;
            }
            set 
            {
                _status = value;
            }
        }

        private static string _lang;

        public static string lang
        {
            get
            {
                return _lang;
            }

            set
            {
                _lang = value;
            }
        }
    }
}
