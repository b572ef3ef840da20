/*
 * A WinForms control that draws its text straight onto whatever its parent has already painted
 * beneath it, because it never paints a background of its own. Drawing takes two paint calls. The
 * first hides the control, makes the parent repaint that area at once, and shows the control
 * again. The next call draws the text, either as one line or wrapped word by word to the control
 * width, aligned along the top row with extra space between lines. With auto-height on, the
 * control grows to fit and raises the height-changed event, and static helpers split and measure
 * any text the same way.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace Dallatix
{
    public class TransparentLabel : Control
    {        
        /// <summary>
        /// The source goes by ref, but OnPaint passes a local copy of this, so a handler that
        /// reassigns it does not change the control.
        /// </summary>
        public delegate void onAutoHeightChangedEventHandler(ref TransparentLabel source, int newHeight);

        /// <summary>
        /// Delegate that backs the event, built up by the add and remove accessors; it stays null
        /// while no handler is attached.
        /// </summary>
        private onAutoHeightChangedEventHandler onAutoHeightChangedEvent;
        public event onAutoHeightChangedEventHandler onAutoHeightChanged
        {
            add
            {
                onAutoHeightChangedEvent = (onAutoHeightChangedEventHandler)Delegate.Combine(onAutoHeightChangedEvent, value);
            }
            remove
            {
                onAutoHeightChangedEvent = (onAutoHeightChangedEventHandler)Delegate.Remove(onAutoHeightChangedEvent, value);
            }
        }

        /// <summary>
        /// Only TopLeft, TopCenter and TopRight reach a DrawString call in OnPaint; every other
        /// value falls to the default case and draws nothing.
        /// </summary>
        ContentAlignment _contentAligment = ContentAlignment.TopLeft;
        bool wrapText = false;
        bool _autoheight = false;
        /// <summary>
        /// Holds the split lines. The Text setter clears it, and OnPaint rebuilds it on every draw
        /// pass before reading it.
        /// </summary>
        string[] textLines;
        /// <summary>
        /// Extra pixels added after each line's measured height; the sum is rounded when the next
        /// top is computed.
        /// </summary>
        int lineSpace = 0;

        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
                // Drops lines split from the old text so nothing stale is kept.
                textLines = null;
                this.Invalidate();
            }
        }

        public virtual ContentAlignment TextAlign
        {
        		get
        		{
        			return _contentAligment;
        		}
        		set
        		{
        			_contentAligment = value;
                this.Invalidate();
            }
        }

        public virtual bool WordWrap
        {
            get
            {
                return wrapText;
            }
            set
            {
                if (wrapText != value)
                {
                    wrapText = value;
                    this.Invalidate();
                }
            }
        }

        public virtual int LineSpacing
        {
            get
            {
                return lineSpace;
            }
            set
            {
                if (value != this.lineSpace)
                {
                    lineSpace = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// When on, OnPaint only ever raises Height to fit the text and never lowers it.
        /// </summary>
        public virtual bool AutoHeight
        {
            get
            {
                return _autoheight;
            }
            set
            {
                if (_autoheight != value)
                {
                    _autoheight = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Greedy word wrap into the cache. If the whole text fits it stays as one line; otherwise
        /// words and their trailing whitespace join a line until the next one would overflow.
        /// Example: width 100 and "aa bb cc", where "aa bb " measures 80 and "aa bb cc" measures
        /// 120, gives "aa bb " and "cc". A word wider than the width still gets a line of its own
        /// and is not split.
        /// </summary>
        string[] createStrings(Graphics g)
        {
            int width = this.Size.Width;
            SizeF size = g.MeasureString(this.Text, this.Font);
            if (size.Width <= width)
            {
               textLines = new string[] { Text };
            }
            else
            {
                textLines = null;

                string word = "";
                string aux = "";
                string separator;
                // Group 1 is a run of non-whitespace and group 2 the whitespace after it, so
                // newlines act as plain separators rather than forced breaks, and whitespace at
                // the very start of the text is skipped.
                Regex words_splitter = new Regex(@"([^\s\n\r]+)([\s\n\r]*)", RegexOptions.Multiline);
                foreach (Match equationMatch in words_splitter.Matches(Text))
                {
                    word = equationMatch.Groups[1].Value;
                    separator = equationMatch.Groups[2].Value;
                    size = g.MeasureString(aux + word + separator, this.Font);                    
                    if (size.Width <= width)
                    {
                        aux = aux + word + separator;
                    }
                    else
                    {
                        if (textLines == null)
                        {
                            // CopyArray returns the new array with the old elements copied in, so
                            // each overflow grows the list by one slot.
                            textLines = (string[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(textLines, new string[1]);
}
                        else
                        {
                            textLines = (string[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(textLines, new string[textLines.Length + 1]);
                        }
                        textLines[textLines.Length - 1] = aux;
                        aux = word + separator;
                    }
                }
                // The last line being built is always appended, so the result is never empty after
                // the loop.
                if (textLines == null)
                {
                    textLines = (string[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(textLines, new string[1]);
                }
                else
                {
                    textLines = (string[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(textLines, new string[textLines.Length + 1]);
                }
                textLines[textLines.Length - 1] = aux;

            }
            return textLines;
       }
        /// <summary>
        /// Switches between the pass that refreshes the parent and the pass that draws the text.
        /// </summary>
        bool bPaintOnce = false;
        /// <summary>
        /// Left empty so the parent's pixels under the control are not painted over.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }
        
        protected override void OnPaint(PaintEventArgs e)
        {
            // Update makes the parent repaint the hidden area before the control is shown again.
            // Showing it leads to another paint, which then finds the flag set and draws.
            if (!bPaintOnce)
            {
                bPaintOnce = true;
                Visible = false;
                Parent.Invalidate(this.Bounds);
                Parent.Update();
                this.Visible = true;
               return;
            }
            // Resets the flag so the next repaint again refreshes the parent first and text never
            // piles onto old pixels.
            bPaintOnce = false;
            Graphics g = e.Graphics;
            Brush textBrush = new SolidBrush(this.ForeColor);
            SizeF size;
            int curTop = 1;

            if (this.wrapText)
            {
                // Lines are split again on every wrapped paint, so the current width and font
                // apply. In the non-wrapped branch the cache is overwritten with the whole text.
                createStrings(g);
            }
            else
            {
                textLines = new string[] { Text };
            }

            foreach (string line in textLines)
            {

                size = g.MeasureString(line, this.Font);
                switch (this._contentAligment)
                {
                    case ContentAlignment.TopCenter:
                        // Centres using integer division. Example: Width 101 and a measured width
                        // of 40.4, rounded to 40, gives x = 61 / 2 = 30.
                        g.DrawString(line, this.Font, textBrush, (Width - (int)Math.Round((double)size.Width)) / 2, (float)curTop);
                        break;
                    case ContentAlignment.TopLeft:
                        g.DrawString(line, this.Font, textBrush, 1, (float)curTop);
                        break;
                    case ContentAlignment.TopRight:
                        g.DrawString(line, this.Font, textBrush, (Width - (int)Math.Round((double)size.Width)), (float)curTop);
                        break;
                    default:
                        break;
                }
                // Example: curTop 1, line height 13.6 and LineSpacing 2 give round(16.6) = 17 as
                // the next line's top.
                curTop = (int)Math.Round((double)(curTop + size.Height + lineSpace));
            }

            if (_autoheight)
            {
                int _height = this.Height;
                this.Height = Math.Max(this.Height, curTop);
                if ((_height != this.Height) && (onAutoHeightChangedEvent != null))
                {
                    // Copies the delegate to a local so the handlers being invoked stay fixed
                    // during the call.
                    onAutoHeightChangedEventHandler traitement = onAutoHeightChangedEvent;
                    TransparentLabel sender = this;
                    traitement(ref sender, Height);
                }
            }
            g.Dispose();
        }

        /// <summary>
        /// Same wrapping as the instance method but works on the given text and font only and
        /// leaves the cache untouched. A boundWidth of 0 means no wrapping.
        /// </summary>
        public static string[] createStrings(string text, Font _font, int boundWidth, Graphics g)
        {

            string[] resultString;

            // The non-short-circuit | means MeasureString runs even when boundWidth is 0.
            if (((g.MeasureString(text, _font).Width <= boundWidth)) | (boundWidth == 0))
            {
                resultString = new string[] { text };
            }
            else
            {
                resultString = null;

                string word = "";
                string aux = "";
                string separator;

                
                Regex words_splitter = new Regex(@"([^\s\n\r]+)([\s\n\r]*)",RegexOptions.Multiline);
                foreach (Match equationMatch in words_splitter.Matches(text))
                {
                    word = equationMatch.Groups[1].Value;
                    separator = equationMatch.Groups[2].Value;
                    
                    if (g.MeasureString(aux + word + separator, _font).Width <= boundWidth)
                    {
                        aux = aux + word + separator;
                    }
                    else
                    {
                        if (resultString == null)
                        {
                            resultString = (string[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(resultString, new string[1]);
                        }
                        else
                        {
                            resultString = (string[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(resultString, new string[resultString.Length + 1]);
                        }
                        resultString[resultString.Length - 1] = aux;
                        aux = word + separator;
                    }
                }
                if (resultString == null)
                {
                    resultString = (string[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(resultString, new string[1]);
                }
                else
                {
                    resultString = (string[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(resultString, new string[resultString.Length + 1]);
                }
                resultString[resultString.Length - 1] = aux;

            }
            return resultString;
        }

        /// <summary>
        /// Returns the widest line, rounded, and the height a label would reach from top 1. Example
        /// with two 13.6-high lines and linespace 2: round(16.6) = 17, then round(32.6) = 33, so
        /// Height = max(bounds.Height, 33).
        /// </summary>
        public static Size getTextSize(string text, ref Font _font, int linespace, Size bounds, bool wrapText, Graphics g)
        {

            Brush textBrush = new SolidBrush(Color.Black);
            SizeF size;
            string[] lines;
            int currppostop = 1;
            Size maxsize = new Size();

            if (wrapText) lines =  createStrings(text, _font, bounds.Width,g);
            else if (bounds.Width == 0) lines = new string[] { text };
				else{
                // Without wrapping but with a width given, only the first wrapped line is
                // measured.
                lines = new string[] {createStrings(text ,_font, bounds.Width, g)[0]} ;
            }
            
            foreach (string line in lines)
            {
                size = g.MeasureString(line, _font);
                
                currppostop = (int)Math.Round((double)(size.Height + currppostop + linespace));
                maxsize.Width = (int)Math.Round((double)Math.Max((float)maxsize.Width, size.Width));
            }
            maxsize.Height = Math.Max(bounds.Height, currppostop);
            return maxsize;
        }

        /// <summary>
        /// Copies the look and place of an existing Label. The control stays hidden while its
        /// properties are set and is shown only once they are all copied.
        /// </summary>
        public TransparentLabel(System.Windows.Forms.Label maskLabel)
            : base()
        {
            this.Visible = false;
            ContextMenu = maskLabel.ContextMenu;
            Size = maskLabel.Size;
            Location = maskLabel.Location;
            ForeColor = maskLabel.ForeColor;
            Font = maskLabel.Font;
            // Goes through the overridden setter, which also clears the cached lines.
            Text = maskLabel.Text;
            this.TextAlign = maskLabel.TextAlign;
            this.Visible = true;
        }

        public TransparentLabel()
            : base()
		{
		}

	}
}
