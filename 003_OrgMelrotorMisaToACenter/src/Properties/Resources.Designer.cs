namespace Org.Melrotor.MisaTo.ACenter.Properties {
    using System;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Org.Melrotor.MisaTo.ACenter.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static System.Drawing.Bitmap xsnews_loading {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("xsnews_loading")));
            }
        }
        
        internal static System.Drawing.Bitmap fondo_misato_suite {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("fondo_misato_suite")));
            }
        }
        
        internal static System.Drawing.Bitmap bot {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("bot")));
            }
        }
        
        internal static System.Drawing.Bitmap bot2 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("bot2")));
            }
        }
        
        internal static System.Drawing.Bitmap news_loading {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("news_loading")));
            }
        }
        
        internal static System.Drawing.Bitmap buscandoactualizaciones {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("buscandoactualizaciones")));
            }
        }
        
        internal static byte[] Licencia_MisaTo {
            get {
                return ((byte[])(ResourceManager.GetObject("Licencia_MisaTo")));
            }
        }
    }
}
