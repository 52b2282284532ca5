/*
 * Draws a page outline scaled to fit the control and lets the user drag a rectangle on it, which
 * is kept as the selection. A mouse-down records dragStart and dragRect, each move updates and
 * repaints the blue outline, and mouse-up clips it to the page and then either stores a new sel
 * and raises SelectPosition or clears sel and raises UnselectPosition. The host can also set and
 * read sel directly. While a drag is under way, painting shows the drag outline instead of the
 * stored selection.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PDFVisor
{
    /// <summary>
    /// Draws a page of the given size and lets the user drag the signature area on it. The area is
    /// given in percentages of the page, y measured from the bottom edge as in PDF coordinates.
    /// </summary>
    public class PdfViewControl : UserControl
    {
        public class RelativeRectangle { public double x, y, w, h; }
        public class SelectPositionEventArgs : EventArgs { }
        public delegate void UnselectPositionEventHandler(object sender, EventArgs e);
        public delegate void SelectPositionEventHandler(object sender, SelectPositionEventArgs e);
        public event UnselectPositionEventHandler UnselectPosition;
        public event SelectPositionEventHandler SelectPosition;

        public Color IntermediateBorderColor { get; set; }
        public Size MinimumSelectionSize { get; set; }
        /// <summary>
        /// An A-series-shaped default is used until setPageDimensions is called; every change
        /// repaints.
        /// </summary>
        private Size pageSize = new Size(210, 297);
        public Size PageSize { get { return pageSize; } set { pageSize = value; Invalidate(); } }

        private RelativeRectangle sel;
        private Point? dragStart;
        private Rectangle dragRect;

        public PdfViewControl()
        {
            // Double buffering keeps the repaint on each mouse move from flickering.
            DoubleBuffered = true;
        }

        public void setPageDimensions(int w, int h)
        {
            // Clamping to at least 1 keeps pageRect from dividing by zero.
            PageSize = new Size(Math.Max(w, 1), Math.Max(h, 1));
        }

        public void setSelPosition(RelativeRectangle r)
        {
            sel = r;
            Invalidate();
        }

        public RelativeRectangle getSelPosition() { return sel; }

        public bool isSelectedArea() { return sel != null; }

        /// <summary>The page rectangle, scaled to fit the control and centred.</summary>
        private Rectangle pageRect()
        {
            // The page is scaled by the tighter of the two ratios, keeping a 2-pixel margin. For
            // example, a control of 304x404 and a page of 100x200 give k = min(3, 2) = 2, so the
            // page is 200x400 at (52, 2).
            double k = Math.Min((Width - 4) / (double)pageSize.Width, (Height - 4) / (double)pageSize.Height);
            int w = (int)(pageSize.Width * k), h = (int)(pageSize.Height * k);
            return new Rectangle((Width - w) / 2, (Height - h) / 2, w, h);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle p = pageRect();
            e.Graphics.FillRectangle(Brushes.White, p);
            e.Graphics.DrawRectangle(Pens.Gray, p);
            if (dragStart != null)
                e.Graphics.DrawRectangle(Pens.Blue, dragRect);
            else if (sel != null)
            {
                // Because y is measured to the bottom edge, the top is p.Bottom minus (y + h). For
                // example, with a page 400 high and a bottom of 402, y = 10 and h = 5 give a top
                // of 342 and a height of 20.
                Rectangle r = new Rectangle(p.X + (int)(p.Width * sel.x / 100), p.Bottom - (int)(p.Height * (sel.y + sel.h) / 100),
                    (int)(p.Width * sel.w / 100), (int)(p.Height * sel.h / 100));
                e.Graphics.FillRectangle(Brushes.LightSkyBlue, r);
                e.Graphics.DrawRectangle(Pens.Blue, r);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Any mouse button starts a drag.
            dragStart = e.Location;
            dragRect = new Rectangle(e.Location, Size.Empty);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (dragStart == null) return;
            Point s = dragStart.Value;
            // Taking the min and max of both corners keeps the width and height positive when the
            // drag goes up or left.
            dragRect = Rectangle.FromLTRB(Math.Min(s.X, e.X), Math.Min(s.Y, e.Y), Math.Max(s.X, e.X), Math.Max(s.Y, e.Y));
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (dragStart == null) return;
            dragStart = null;
            // A drag entirely off the page intersects to an empty rectangle, so it falls below any
            // positive minimum size.
            Rectangle r = Rectangle.Intersect(dragRect, pageRect());
            Rectangle p = pageRect();
            if (r.Width < MinimumSelectionSize.Width || r.Height < MinimumSelectionSize.Height)
            {
                sel = null;
                Invalidate();
                if (UnselectPosition != null) UnselectPosition(this, EventArgs.Empty);
                return;
            }
            sel = new RelativeRectangle();
            sel.x = (r.X - p.X) * 100.0 / p.Width;
            // The distance from the page bottom up to the selection's bottom edge gives y. For
            // example, p.Bottom = 402 and r.Bottom = 362 on a page 400 high give y = 10.
            sel.y = (p.Bottom - r.Bottom) * 100.0 / p.Height;
            sel.w = r.Width * 100.0 / p.Width;
            sel.h = r.Height * 100.0 / p.Height;
            Invalidate();
            if (SelectPosition != null) SelectPosition(this, new SelectPositionEventArgs());
        }
    }
}
