/*
 * A list box that draws every row itself and colors each row by its position in two parallel color
 * lists. ColorCollection gives the text color of an unselected row, drawn on white.
 * ColorSelectedCollection gives the background of a selected row, drawn with white text. A row
 * whose index lies beyond the relevant list falls back to the system window or highlight colors.
 * DrawMode is fixed to OwnerDrawFixed, so ColorListBox_DrawItem always does the painting.
 */
using System.Collections.Generic;
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;

namespace Org.Melrotor.MisaTo.Verificador
{
    public class ColorListBox : ListBox
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Hidden from the designer and from IntelliSense. The getter always answers OwnerDrawFixed
        /// and the setter discards the value, so callers cannot switch off owner drawing through
        /// this property.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public override DrawMode DrawMode { get { return DrawMode.OwnerDrawFixed; } set { } }

        private List<Color> colorCollection = new List<Color>();

        /// <summary>
        /// Entry i is the text color of unselected item i. Assigning null stores a new empty list,
        /// so the draw handler never meets a null list.
        /// </summary>
        public List<Color> ColorCollection
        {
            get { return colorCollection; }
            set
            {
                if (value == null)
                    colorCollection = new List<Color>();
                else
                    colorCollection = value;
            }
        }

        private List<Color> colorSelectedCollection = new List<Color>();

        /// <summary>
        /// Entry i is the background of item i while it is selected. As with ColorCollection, null
        /// becomes an empty list.
        /// </summary>
        public List<Color> ColorSelectedCollection
        {
            get { return colorSelectedCollection; }
            set
            {
                if (value == null)
                    colorSelectedCollection = new List<Color>();
                else
                    colorSelectedCollection = value;
            }
        }

        public ColorListBox() : base()
        {
            // Assigns the base property directly, because the overriding setter ignores
            // assignments.
            base.DrawMode = DrawMode.OwnerDrawFixed;
            this.DrawItem += new DrawItemEventHandler(ColorListBox_DrawItem);
        }

        private void ColorListBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            int index = e.Index;

            // Skips indexes past the end of Items, for example a draw request that arrives after
            // items were removed.
            if (Items.Count <= index)
                return;

            Color backComponent;
            Color foreComponent;

            Graphics g = e.Graphics;

            bool selected = ((e.State & DrawItemState.Selected) > 0);

            // Example: with two selected colors, selected item 1 gets its own background, while
            // selected item 3 gets Highlight and HighlightText.
            if (selected)
            {
                if (colorSelectedCollection.Count > index)
                {
                    backComponent = colorSelectedCollection[index];
                    foreComponent = Color.White;
                }
                else
                {
                    backComponent = SystemColors.Highlight;
                    foreComponent = SystemColors.HighlightText;
                }
            }
            else if (colorCollection.Count > index)
            {
                backComponent = Color.White;
                foreComponent = colorCollection[index];
            }
            else
            {
                backComponent = SystemColors.Window;
                foreComponent = SystemColors.WindowText;
            }

            // The whole row is filled before the text is drawn, so no previous painting shows
            // through.
            g.FillRectangle(new SolidBrush(backComponent), e.Bounds);

            // Draw the text
            Font font = this.Font;
            string text = this.Items[index].ToString();

            g.DrawString(text, font, new SolidBrush(foreComponent),
              (float)e.Bounds.X, (float)e.Bounds.Y);

            e.DrawFocusRectangle();

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
