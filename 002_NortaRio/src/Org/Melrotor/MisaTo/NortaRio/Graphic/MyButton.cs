/*
 * Swaps BackgroundImage as mouse and focus events arrive. The first image it replaces is kept as
 * the rest image, and a state image left null falls back to that one. The flat style with no
 * border leaves only the images visible.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Org.Melrotor.MisaTo.NortaRio.Graphic
{
    /// <summary>
    /// A button drawn by its images: BackgroundImage at rest, BackgroundImage2 with the focus,
    /// BackgroundImage3 under the mouse and BackgroundImage4 while pressed.
    /// </summary>
    public class MyButton : Button
    {
        public Image BackgroundImage2;
        public Image BackgroundImage3;
        public Image BackgroundImage4;
        private Image restImage;

        public MyButton()
        {
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderSize = 0;
            BackgroundImageLayout = ImageLayout.Stretch;
        }

        private void show(Image img)
        {
            // The rest image is captured on the first event, so BackgroundImage must be set before
            // then. A later assignment is overwritten by the next event.
            if (restImage == null) restImage = BackgroundImage;
            BackgroundImage = img ?? restImage;
        }

        protected override void OnMouseEnter(EventArgs e) { show(BackgroundImage3); base.OnMouseEnter(e); }
        /// <summary>
        /// When the button still has the focus as the mouse leaves, the focus image is shown and
        /// not the rest image.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e) { show(Focused ? BackgroundImage2 : restImage); base.OnMouseLeave(e); }
        protected override void OnMouseDown(MouseEventArgs e) { show(BackgroundImage4); base.OnMouseDown(e); }
        protected override void OnGotFocus(EventArgs e) { show(BackgroundImage2); base.OnGotFocus(e); }
        protected override void OnLostFocus(EventArgs e) { show(restImage); base.OnLostFocus(e); }
    }
}
