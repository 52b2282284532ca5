/*
 * A dialog that asks whether to update. The Yes button counts down once a second from 20, and
 * drResult records which button closed the window. While counting, the button text shows the
 * remaining steps. When the count ends, the original text comes back, the button is enabled and
 * the timer stops. Clicks on the panel shorten the interval and skip a step.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;


namespace Org.Melrotor.MisaTo.Firma
{
    public partial class UpdaterAdviser : Form
    {        
        private Timer tOk = new Timer();//que será el temporizador que primero active o no el botón
        private string oldLabel;
        int pass=MAX_PASS;        
        private const int MAX_PASS = 20;        
        public DialogResult drResult=DialogResult.No;
        public UpdaterAdviser()
        {
            InitializeComponent();
            tOk.Interval = 1000; // 1 second passes to be pressed
            tOk.Tick += new EventHandler(Timer_Tick);
            tOk.Start();
            oldLabel = this.button1.Text;
            pass = MAX_PASS;
            updateLabel();
        }

        void button1_Click(object sender, System.EventArgs e)
        {
            drResult = DialogResult.Yes;
            this.Close();
        }
        void button2_Click(object sender, EventArgs e)
        {
            drResult = DialogResult.No;
            this.Close();
        }

        void updateLabel()
        {
            button1.Text = oldLabel + " (" + pass + ")";
            button1.Refresh();
        }
        void Timer_Tick(object sender, EventArgs e)
        {
            // The countdown ends on the tick that finds pass at 1, so starting from 20 the button
            // is enabled on the twentieth tick, after about 20 seconds.
            if (pass > 1)
            {
                pass--;
                updateLabel();
                return;
            }
            else
            {
                button1.Text = oldLabel;
                button1.Enabled = true;                
                tOk.Stop();
            }
        }

        void panel1_Click(object sender, EventArgs e)
        {
            // Once the countdown has ended the label keeps its own text.
            if (!tOk.Enabled) return;
            // Each click cuts the interval to two thirds plus one, so 1000 becomes 668 and then
            // 446.
            tOk.Interval = (int)Math.Round(((tOk.Interval / 3.0f) * 2.0f)) + 1;
            pass--;            
            updateLabel();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // A window closed before the countdown ends stops its timer.
            tOk.Dispose();
            base.OnFormClosed(e);
        }
    }
}
