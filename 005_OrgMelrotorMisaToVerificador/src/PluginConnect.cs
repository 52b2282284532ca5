/*
 * Plugs a verification screen into a host application. It supplies a launch button whose images
 * depend on the culture, and hands the host the panel and menu of a single shared MainVerify form.
 * It also takes host settings through string-keyed properties. getMainForm and getMenu both go
 * through getForm, so whichever runs first creates the form. setMainPath reloads the button images
 * from disk, but only after getButton has stored the button.
 */
namespace Org.Melrotor.MisaTo.Verificador
{
    using System;
    using System.Drawing;
    using System.Threading;
    using System.Windows.Forms;
    using Org.Melrotor.MisaTo.PluginBase;
    using Org.Melrotor.MisaTo.PluginBase.Delegates;
    using Org.Melrotor.MisaTo.NortaRio;
    using Org.Melrotor.MisaTo.NortaRio.Graphic;

    public class PluginConnect : Org.Melrotor.MisaTo.PluginBase.PluginConnect
    {
        /// <summary>
        /// Static, so every PluginConnect instance shares one form. getForm creates it lazily and
        /// nothing here resets it.
        /// </summary>
        private static MainVerify singleForm;
        private MyButton mbut;
        public override string getPluginName()
        {
            return "verify";
        }
        public override string getTitle()
        {
            return Lang.getString("VERIFY");
        }

        public static Org.Melrotor.MisaTo.PluginBase.PluginConnect getInstance()
        {
            return new PluginConnect();
        }


        public override ButtonInfo getButton()
        {
            ButtonInfo button = new ButtonInfo();
            MyButton bar = new MyButton();
            // A Spanish culture picks the verificar resources and any other culture picks verify.
            // The second and third images are the same picture in both branches.
            if (System.Threading.Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName.Equals("es"))
            {
                
                bar.BackgroundImage = Properties.Resources.verificar3;
                bar.BackgroundImage2 = Properties.Resources.verificar2;
                bar.BackgroundImage3 = Properties.Resources.verificar2;
                bar.BackgroundImage4 = Properties.Resources.verificar1;
            }
            else
            {
             
                bar.BackgroundImage = Properties.Resources.verify3;
                bar.BackgroundImage2 = Properties.Resources.verify2;
                bar.BackgroundImage3 = Properties.Resources.verify2;
                bar.BackgroundImage4 = Properties.Resources.verify1;
            }
            
            button.button = bar;
            button.button.Size = new Size(199, 50);
            button.button.Text = getPluginName();
            button.priority = 1.5;
            // The button is kept so that tryLoadButton can later swap its images for files on
            // disk.
            this.mbut = bar;
            return button;
        }

        private MainVerify getForm( Form f){
            if (singleForm == null)
            {
                singleForm = new MainVerify();
                // The backreference is set only when the form is first created. If getMenu runs
                // first with null, a later getMainForm call never sets it.
                if (f != null)
                {
                    singleForm.backreference = f;
                    
                }
            }
            return singleForm;
        }

        public override void initializePlugin(Control referece)
        {
            Program.start();
        }
        public override System.Windows.Forms.Control getMainForm( Form f)
        {
            MainVerify form = getForm( f);
            
            return form.panelWork;
            
        }
        public override Control getMenu()
        {
            MainVerify form = getForm(null);
            return form.menuStrip1; 
            
        }




        public override object getProperty(string propertyName)
        {
            switch (propertyName)
            {
                case "upgradeConfig":
                    // The caller gets a delegate to run later, not the result of the upgrade.
                    return new Proc(this.upgradeConfig);
            }
            return null;
        }
        public override void setProperty(string propertyName, object value)
        {
            switch (propertyName)
            {
                case "setLang":
                    // A wrong value type or any failure in setLang is swallowed, leaving Lang as
                    // it was. The casts in the other cases throw instead.
                    try
                    {
                        Lang.setLang((Language)value);
                    }
                    catch { }
                    break;
                case "setMainPath":
                    Program.mainPath = (String)value;
                    tryLoadButton();
                    break;
                case "setGlobalStores":
                    Program.globalCertStores = (GlobalCertStores)value;
                    break;
                case "setInformeManager":
                    Program.informesManager = (CreadorInformes)value;
                    break;
            }
        }


        private void tryLoadButton()
        {
            if (this.mbut == null)
            {
                return;
            }
            try
            {
                // For example, a main path of C:\App and a uiCulture of es-ES give
                // C:\App\img\es-ES\ as the folder.
                String imgPath = Program.mainPath + "\\img\\" + Lang.getLang().uiCulture + "\\";
                Bitmap img = null;
                // If a file is missing, the exception ends the loading. Images already assigned
                // stay, and the remaining ones keep their earlier values.
                img = (Bitmap) Bitmap.FromFile(imgPath + "verify.png");
                
                mbut.BackgroundImage = img;
                img = (Bitmap)Bitmap.FromFile(imgPath + "verify_foc.png");
                
                mbut.BackgroundImage2 = img;
                mbut.BackgroundImage3 = img;
                img = (Bitmap)Bitmap.FromFile(imgPath + "verify_sel.png");
                
                mbut.BackgroundImage4 = img;
                
            }
            catch
            {
            }
        }

        public void upgradeConfig()
        {
            // Upgrade carries previously stored user settings into the current ones, and Save
            // writes them so they persist.
            Org.Melrotor.MisaTo.Verificador.Properties.Settings.Default.Upgrade();
            Org.Melrotor.MisaTo.Verificador.Properties.Settings.Default.Save();
        }

    }
}
