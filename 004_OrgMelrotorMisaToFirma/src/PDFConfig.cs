/*
 * Gathers the options used when signing a PDF. Reason, location, passwords and two flags are held
 * in the instance. Page choice, stamp image, stamp placement and page size are read from, and
 * partly written back to, the application settings. Getters normalize what they return: null
 * strings come back as "", sizes and coordinates are clamped to minimums, and a stored page size
 * below 2 is reset to A4 in the settings before being returned. The nested sigPage converts
 * between the page Position enum and the integers kept in settings, and initSigPos maps the stored
 * selPosition index to a sigPosition.
 */
using System;
using iTextSharp.text;
using Org.BouncyCastle;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Asn1.Pkcs;
namespace Org.Melrotor.MisaTo.Firma
{
    /// <summary>
    /// Configuration for the signing process, specifically for PDFs
    /// </summary>
    internal class PDFConfig
    {
        private string _reason;
        private string _location;
        private string _pass4PDF;
        private string _prevpass4PDF;
        private bool _addRevInfo = false;
        private bool _onlyImage = false;
        public string reason
        {
            get
            {
                // Unset values read as "", so callers can pass the result straight on without null
                // checks; the same holds for location and both password properties.
                if (_reason == null)
                    return "";
                else
                    return _reason;
            }
            set
            {
                _reason = value;
            }
        }

        public string location
        {
            get
            {
                if (_location == null)
                    return "";
                else
                    return _location;
            }
            set
            {
                _location = value;
            }
        }

        public string pass4PDF
        {
            get
            {
                if (_pass4PDF == null)
                {
                    return "";
                }
                return _pass4PDF;
            }
            set
            {
                _pass4PDF = value;
            }
        }

        public string prevpass4PDF
        {
            get
            {
                if (_prevpass4PDF == null)
                    return "";
                else
                    return _prevpass4PDF;
            }
            set
            {
                _prevpass4PDF = value;
            }
        }

        public bool addRevInfo
        {
            get
            {
                return _addRevInfo;
            }
            set
            {
                _addRevInfo = value;
            }
        }

        public DateTime date
        {
            get
            {
                // Evaluated on every read, so two reads during one signing can differ; getDate
                // behaves the same way.
                return DateTime.Now;
            }
        }
        public DateTime getDate()
        {
            return DateTime.Now;
        }

        public bool primera
        {
            get
            {
                return Properties.Settings.Default.firstPage;
            }
        }

        public int csizeConf
        {
            get
            {
                int size = Properties.Settings.Default.csizeConf;
                // A setting below Configurator.def_CSIZE_MIN is raised to that minimum in the
                // returned value only; the stored setting is left as it is.
                if (size < Configurator.def_CSIZE_MIN)
                {
                    size = Configurator.def_CSIZE_MIN;
                }
                return size;
            }
        }

        public sigPage.Position position
        {
            get
            {
                // Uses the int overload of sigPage.getPosition: 0 gives the first page, 1 the last
                // page, and any other value a specific page, whose number comes from pageSpecific.
                return sigPage.getPosition(Properties.Settings.Default.PDF_pagePosition);
            }
        }
        public int pageSpecific
        {
            get
            {
                return Properties.Settings.Default.PDF_pageSpecific;
            }
        }

        public bool hasImage()
        {
            // Any non-empty path counts as having an image; the file itself isn't looked at here.
            if (Properties.Settings.Default.PDF_imagePath != "")
            {
                return true;
            }
            return false;
        }
        public string imagePath
        {
            get
            {
                return Properties.Settings.Default.PDF_imagePath;
            }
        }
        public bool onlyImage
        {
            get
            {
                return _onlyImage;
            }
            set
            {
                _onlyImage = value;
            }
        }
        public bool showStampSign
        {
            get
            {
                return Properties.Settings.Default.showSign;
            }
        }

        /// <summary>
        /// Recomputed from the selPosition setting on each read through initSigPos. This is the
        /// stamp placement, separate from the lowercase position, which picks the page.
        /// </summary>
        public sigPosition Position
        {
            get
            {
                return initSigPos();
            }
        }


        /// <summary>
        /// The predefined positions of the visual stamp
        /// </summary>
        public enum sigPosition { 
            /// <summary>
            /// left and down
            /// </summary>
            LEFT_DOWN, 
            /// <summary>
            /// left and up
            /// </summary>
            LEFT_UP, 
            /// <summary>
            /// center and down
            /// </summary>
            CENTER_DOWN, 
            /// <summary>
            /// center and up
            /// </summary>
            CENTER_UP, 
            /// <summary>
            /// right and down
            /// </summary>
            RIGHT_DOWN, 
            /// <summary>
            /// right and up
            /// </summary>
            RIGHT_UP,
            /// <summary>
            /// Custom position
            /// </summary>
            ADVANCED
        };


        /// <summary>
        /// The settings index order differs from the enum order: 0 RIGHT_DOWN, 1 LEFT_DOWN, 2
        /// CENTER_DOWN, 3 RIGHT_UP, 4 LEFT_UP, 5 CENTER_UP, 6 ADVANCED. Any other index falls back
        /// to RIGHT_DOWN, the same as 0.
        /// </summary>
        public static sigPosition initSigPos()
        {
            switch (Properties.Settings.Default.selPosition)
            {
                case 0:
                    return sigPosition.RIGHT_DOWN;
                case 1:
                    return sigPosition.LEFT_DOWN;
                case 2:
                    return sigPosition.CENTER_DOWN;
                case 3:
                    return sigPosition.RIGHT_UP;
                case 4:
                    return sigPosition.LEFT_UP;
                case 5:
                    return sigPosition.CENTER_UP;
                case 6:
                    return sigPosition.ADVANCED;
                default:
                    return sigPosition.RIGHT_DOWN;
            }
        }
        /// <summary>
        /// Clamps negatives to 0 with no upper bound; for example -3.5 becomes 0 and 150 stays 150.
        /// </summary>
        private double getValidPosition(double val)
        {
            if (val < 0.0)
            {
                val = 0;
            }
            return val;
        }

        /// <summary>
        /// Values below 1 become 1; for example 0.4 becomes 1, while 1.7 is kept.
        /// </summary>
        private double getValidSize(double val)
        {
            if (val < 1)
            {
                val = 1;
            }
            return val;
        }

        /// <summary>
        /// All four relative properties clamp at 0 on both read and write, so a value set through
        /// them is never negative when it reaches Properties.Settings.Default.
        /// </summary>
        public double rel_x
        {
            get
            {
                return getValidPosition(Properties.Settings.Default.PDF_relx);
            }
            set
            {
                Properties.Settings.Default.PDF_relx = getValidPosition(value);
            }
        }

        public double rel_y
        {
            get
            {
                return getValidPosition(Properties.Settings.Default.PDF_rely);
            }
            set
            {
                Properties.Settings.Default.PDF_rely = getValidPosition(value);
            }
        }

        public double rel_w
        {
            get
            {              
                return getValidPosition(Properties.Settings.Default.PDF_relw); 
            }
            set
            {
                Properties.Settings.Default.PDF_relw = getValidPosition(value);
            }
        }

        public double rel_h
        {
            get
            {                
                return getValidPosition(Properties.Settings.Default.PDF_relh);
            }
            set
            {
                Properties.Settings.Default.PDF_relh = getValidPosition(value);
            }
        }

        public Rectangle getPdfPosition(int size_w, int size_h)
        {
            return new Rectangle(0,0,0,0);
        }

        public double pageW
        {
            get
            {
                double width = getValidSize(Properties.Settings.Default.PDF_sizew);
                // After getValidSize the width is at least 1, so this branch catches stored widths
                // from below 1 up to 1.99. For example, 0 becomes 1 here and triggers the reset.
                // Width and height are reset together so they stay an A4 pair.
                if (width < 2)
                {
                    Properties.Settings.Default.PDF_sizew = 210; //A4
                    Properties.Settings.Default.PDF_sizeh = 297;
                }
                // Re-reads the setting so the reset value is returned; a stored 0 therefore yields
                // 210.
                return getValidSize(Properties.Settings.Default.PDF_sizew); 
            }
            set
            {
                Properties.Settings.Default.PDF_sizew = getValidSize(value);
            }
        }

        public double pageH
        {
            get 
            {
                double height = getValidSize(Properties.Settings.Default.PDF_sizeh);
                // This is the same reset as in pageW, triggered by the height instead. A stored
                // height of 1.5 sets the pair to 210 by 297, and 297 is returned.
                if (height < 2)
                {
                    Properties.Settings.Default.PDF_sizew = 210; //A4
                    Properties.Settings.Default.PDF_sizeh = 297;
                }
                return getValidSize(Properties.Settings.Default.PDF_sizeh);
            }
            set
            {
                Properties.Settings.Default.PDF_sizeh = getValidSize(value);
            }
        }
        public class Image
        {
            public static bool isValid(string path)
            {
                return false;
            }
        }

        public class sigPage
        {
            public enum Position 
            { 
                /// <summary>
                /// The first page of the document
                /// </summary>
                FIRST, 
                /// <summary>
                /// The last page of the document
                /// </summary>
                LAST,
                /// <summary>
                /// Specific number of page, setted in options
                /// </summary>
                SPECIFIC };
            /// <summary>
            /// Enum-to-int mirror of the overload below. The default label placed before SPECIFIC
            /// sends any undefined enum value to 2.
            /// </summary>
            public static int getPosition(Position pos)
            {
                switch (pos)
                {
                    case Position.FIRST:
                        return 0;
                    case Position.LAST:
                        return 1;
                    default:
                    case Position.SPECIFIC:
                        return 2;
                }
            }
            /// <summary>
            /// Int-to-enum: 0 gives FIRST, 1 gives LAST, and any other integer, including
            /// negatives, gives SPECIFIC. The three defined values therefore round-trip through the
            /// settings unchanged.
            /// </summary>
            public static Position getPosition(int pos)
            {
                switch (pos)
                {
                    case 0:
                        return Position.FIRST;
                    case 1:
                        return Position.LAST;
                    default:
                    case 2:
                        return Position.SPECIFIC;
                }
            }
        }
    }
}
