/*
 * Builds positioned TextBlocks for a Canvas. AddTextItem lays out one label, optionally followed
 * by a run of dots that fills the spare width, and AddArrow places a single glyph at the
 * bottom-right of the same box. Text is measured with FormattedText in the requested font, and
 * that measurement decides whether dots fit or whether the font must shrink. When withArrow is
 * set, AddTextItem narrows the block by arrowWidth, leaving room for the glyph that AddArrow
 * places at the box's right edge.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Documents;
using Intuit.Dalvevik.Map.ViewModel;

namespace Intuit.Dalvevik.Map.UI.Wpf
{
    [Localizable(false)]
    public class StaticText
    {
        private const double arrowFontSize = 15;
        private const double dotsFontSize = 8;
        static FontFamily arrowFontFamily = new FontFamily("QuickType II Pi");
        static FontWeight arrowFontWeight = FontWeight.FromOpenTypeWeight(399);
        static double arrowWidth = 13;
        static double arrowOffset = 14;
        static FontFamily dotsFontFamily = new FontFamily("QuickType II");
        static FontWeight dotsFontWeight = FontWeight.FromOpenTypeWeight(399);
        static double dotsWidth = 5;

        /// <summary>
        /// Dots alternate with spaces, so each visible dot takes two characters of this string.
        /// </summary>
        private const string dotString = ". . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . . ";

        public FrameworkElement AddTextItem(string text, double x, double y, double width, double height, HorizontalAlignment hAlign, TextAlignment ta, FontFamily fontFamily, double fontSize, System.Windows.Media.Color fontColor, int weight, bool leaderDots, bool withArrow)
        {
            Brush brush = new SolidColorBrush(fontColor);

            TextBlock textBlock = new TextBlock();
            textBlock.HorizontalAlignment = hAlign;
            textBlock.TextAlignment = ta;

            textBlock.FontFamily = fontFamily;
            textBlock.FontSize = fontSize;
            textBlock.FontWeight = FontWeight.FromOpenTypeWeight(weight);
            textBlock.Foreground = brush;

            if (withArrow)
            {
                // Reserves arrowWidth at the right for AddArrow's glyph. Math.Max stops a box
                // narrower than 13 from getting a negative width, which WPF rejects.
                textBlock.Width = Math.Max(0, width - arrowWidth);
            }
            else
            {
                textBlock.Width = width;
            }

            Typeface typeface = new Typeface(fontFamily, FontStyles.Normal, FontWeight.FromOpenTypeWeight(weight), FontStretches.Normal);
            // The text is measured at the unshrunk font size and the block's DPI. The result
            // drives the dot count, the shrink ratio and the vertical offset.
            FormattedText ft = new FormattedText(text, CultureInfo.InvariantCulture, FlowDirection.LeftToRight, typeface, fontSize, brush, VisualTreeHelper.GetDpi(textBlock).PixelsPerDip);

            bool addAsJustText = !leaderDots;

            if (leaderDots)
            {
                Run dotsRun = null;
                if (leaderDots)
                {
                    dotsRun = GetDotsRun(width, ft.Width, withArrow);

                    if (dotsRun != null)
                    {
                        textBlock.Inlines.Add(new Run(text));
                        textBlock.Inlines.Add(dotsRun);
                    }
                    else
                    {
                        // With no room for dots, the method falls back to plain text so the shrink
                        // logic below still applies.
                        addAsJustText = true;
                    }
                }
            }

            if (addAsJustText)
            {
                // Text wider than the block is shrunk in proportion, so 12pt text measuring 150 in
                // a 100-wide block drops to 8pt. A zero-width block is skipped, because the ratio
                // would make the font size 0.
                if (ft.Width > textBlock.Width && textBlock.Width > 0)
                {
                    double newFontSize = fontSize * textBlock.Width / ft.Width;
                    textBlock.FontSize = newFontSize;
                }

                textBlock.Text = text;
            }


            Canvas.SetLeft(textBlock, x);
            // Bottom-aligns the text in the box: with height 20 and text 14 tall, the top is y +
            // 6. Text taller than the box is pinned to y instead.
            double gap = height - ft.Height;
            if (gap < 0)
            {
                Canvas.SetTop(textBlock, y);
            }
            else
            {
                Canvas.SetTop(textBlock, y + gap);
            }

            return textBlock;
        }

        private static Run GetDotsRun(double width, double textWidth, bool withArrow)
        {
            double gap = width - textWidth;

            if (gap > 0)
            {
                // Each dot takes two characters, so a 38-wide gap gives floor(38 / 5) = 7 dots and
                // 14 characters, capped at the string's length.
                int count = (int)Math.Floor(gap / dotsWidth) * 2;

                return new Run(dotString.Substring(0, Math.Min(dotString.Length, count)))
                {
                    FontFamily = dotsFontFamily,
                    FontSize = dotsFontSize,
                    FontWeight = dotsFontWeight
                };
            }
            return null;
        }

        public FrameworkElement AddArrow(double x, double y, double width, double height)
        {
            TextBlock arrowTextBlock = new TextBlock()
            {
                Background = Brushes.White,
                FontFamily = arrowFontFamily,
                FontSize = arrowFontSize,
                FontWeight = arrowFontWeight,
                Text = "G"
            };

            // The glyph sits arrowWidth in from the right edge and arrowOffset up from the bottom,
            // and its white background covers any text beneath it.
            Canvas.SetLeft(arrowTextBlock, x + width - arrowWidth);
            Canvas.SetTop(arrowTextBlock, y + height - arrowOffset);

            return arrowTextBlock;
        }
    }
}
