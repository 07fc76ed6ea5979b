/*
 * Builds a wrapping WPF TextBlock from a screen text-block description and its layout cell.
 * PaintControl sizes, aligns and styles the block, then walks the items list in order. Runs become
 * styled Run inlines, hyperlinks become Hyperlink inlines whose commands bind to the inherited
 * DataContext, and line breaks become LineBreak inlines. When a run's decoded text is flagged as
 * personal data, the whole TextBlock is registered with the field masker singleton and is unmasked
 * again when it unloads. Run styles are resolved through a three-step fallback: named display
 * style, then StyleProcessor, then resource lookup.
 */
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter.EasyStep;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter
{
    /// <summary>
    /// Paints one screen TextBlock. An instance keeps per-paint masking state, so it should paint a
    /// single control.
    /// </summary>
    public class TextBlockPainter : IControlPainter
    {
        Screens.TextBlock myTextBlock;
        Screens.Cell myCell;
        /// <summary>
        /// Holds the painted TextBlock for masking, once for every run whose text is flagged. The
        /// Unloaded handler hands this list to the masker.
        /// </summary>
        private List<UIElement> listOfElementsToMask = new List<UIElement>();
        public TextBlockPainter(Screens.TextBlock textBlock, Screens.Cell cell)
        {
            myTextBlock = textBlock;
            myCell = cell;
        }

        public FrameworkElement PaintControl(FrameworkElement parent)
        {
            TextBlock ctl = new TextBlock();

            PainterUtil.AddGridAttributes(ctl, myCell);
            PainterUtil.AddAlignment(ctl, myCell);
            PainterUtil.AddCellTip(ctl, myCell);
            
            // A width of zero or less leaves Width unset, so the block sizes to its content.
            // Otherwise the cell width is a percentage of ContentWidth, less 6 when there is room.
            // For example, ContentWidth 600 and Width 50 gives 300, then 294.
            if (myCell.Width > 0)
            {
                ctl.Width = (PainterUtil.ContentWidth*myCell.Width)/100.0;
                if (ctl.Width > 6) ctl.Width -= 6;
            }

            ctl.TextWrapping = TextWrapping.Wrap;


            TextAlignment talign = TextAlignment.Left;
            if (myCell.HAlign == Screens.CellHAlign.CENTER) talign = TextAlignment.Center;
            else if (myCell.HAlign == Screens.CellHAlign.RIGHT) talign = TextAlignment.Right;
            ctl.TextAlignment = talign;

            // An explicit style on the description wins. Otherwise the shared
            // "interviewTextBlockStyle" resource is used if it can be found from this control.
            if (myTextBlock.Style != null)
            {
                ctl.Style = StyleProcessor.ProcessTextBlockStyle(myTextBlock.Style);
            }
            else
            {
                Style s = ctl.TryFindResource("interviewTextBlockStyle") as Style;
                if (s != null)
                    ctl.Style = s;
            }

            // The counter is compared with the list size to spot the last item. For 3 items ending
            // in a LineBreak, count reaches 3 on that break, so no trailing empty line is added.
            int count = 0;
            foreach (var item in myTextBlock.ItemsList)
            { 
                count++;

                if (item is Screens.Run)
                {
                    PaintRun(ctl, item as Screens.Run);
                }
                else if (item is Screens.Hyperlink)
                {
                    PaintHyper(ctl, item as Screens.Hyperlink);
                }
                else if (item is Screens.LineBreak)
                {
                    if (count != myTextBlock.ItemsList.Count)
                    {
                        PaintLineBreak(ctl);
                    }
                }
            }

            return ctl;
        }

        /// <summary>
        /// Styles the run before setting its text. Only the first entry of TextList is used, and a
        /// null list leaves the run empty but still added.
        /// </summary>
        void PaintRun(TextBlock parent, Screens.Run textRun)
        {
            Run r = new Run();

            SetStyle(textRun.Style, r);
            if(textRun.TextList != null)
            {
                //To fix the HTML character in XML issue
                r.Text = WebUtility.HtmlDecode(textRun.TextList[0]);
                r.Text = TextProcessor.ProcessText(r.Text);
                // The parent TextBlock is masked, not the Run, because a Run is not a UIElement.
                // The whole block is therefore hidden while shared.
                if (GlanceScreenShare.GlanceScreenShare.GlanceFieldMasker.Instance.DoesLabelContainPII(r.Text))
                {
                    listOfElementsToMask.Add(parent);
                    GlanceScreenShare.GlanceScreenShare.GlanceFieldMasker.Instance.MaskElements(listOfElementsToMask);
                    parent.Unloaded += GlanceScreenShareUnMaskElements_Unloaded;
                }
            }

            parent.Inlines.Add(r);
        }

        /// <summary>
        /// Unmasks every element collected by this painter when the TextBlock leaves the visual
        /// tree. An empty list skips the masker call.
        /// </summary>
        private void GlanceScreenShareUnMaskElements_Unloaded(object sender, RoutedEventArgs e)
        {
            if (listOfElementsToMask.Count > 0)
            {
                GlanceScreenShare.GlanceScreenShare.GlanceFieldMasker.Instance.UnMaskElements(listOfElementsToMask);
            }
        }

        /// <summary>
        /// Fallback order: a null name becomes "noneStyle" and is looked up among the display
        /// styles. A name containing ':' goes to StyleProcessor, and if that returns null the run
        /// stays unstyled without trying resources. Any other name is looked up as a XAML resource
        /// key. A missing key is swallowed, leaving the default style.
        /// </summary>
        static void SetStyle(string setStyle, Run r)
        {
            if (setStyle == null) setStyle = "noneStyle";

            Style s = InterviewDisplayStyles.Instance.GetStyle(setStyle);
            if (s != null)
            {
                r.Style = s;
                return;
            }

            // If no prebuilt style matched, ok, go ahead and make a new one.
            if (setStyle != null && setStyle.Contains(":"))
            {
                Style processedStyle = StyleProcessor.ProcessStyle(setStyle);
                if (processedStyle != null)
                    r.Style = processedStyle;
                return;
            }

            // No style processor, ok, make this string a XAML Style name and let
            // the framework code do its tricks.
            try
            {
                if (setStyle != null)
                {
                    Style resourceStyle = r.TryFindResource(setStyle) as Style;
                    if (resourceStyle != null)
                        r.Style = resourceStyle;
                }
            }
            catch (ResourceReferenceKeyNotFoundException)
            {
            }
        }

        /// <summary>
        /// Builds a copy of the named display style without its Foreground setter, so the
        /// hyperlink's own coloring shows through. A name with no display style falls back to
        /// SetStyle, which may keep a foreground.
        /// </summary>
        static void SetStyleNoForeground(string setStyle, Run r)
        {
            Style s = InterviewDisplayStyles.Instance.GetStyle(setStyle);
            if (s != null)
            {
                Style nuStyle = new Style();

                if (s != null)
                {
                    // Make the style use properties and not specific values
                    //  so a hotlink can be easily colored

                    foreach (Setter setter in s.Setters)
                    {
                        if (setter.Property == Control.ForegroundProperty)
                            continue;
                        nuStyle.Setters.Add(setter);
                    }
                }
                r.Style = nuStyle;
                return;
            }

            // If no prebuilt style matched, ok, go ahead and make a new one.
            SetStyle(setStyle, r);
        }

        /// <summary>
        /// Wraps a decoded Run in a Hyperlink. The hyperlink type chooses the command: BUTTON gets
        /// the step-button command, every other type gets the link command.
        /// </summary>
        void PaintHyper(TextBlock parent, Screens.Hyperlink hyper)
        {
            Run r = new Run();
            if(hyper.TextList != null)
                r.Text = WebUtility.HtmlDecode(hyper.TextList[0]);

            SetStyleNoForeground(hyper.Style, r);

            Hyperlink h = new Hyperlink(r);
            Style hyperStyle = h.TryFindResource("interviewHyperlinkStyle") as Style;
            if (hyperStyle != null)
                h.Style = hyperStyle;

            if (hyper.Type == Screens.HyperlinkType.BUTTON)            
                BindButtonAction(hyper, h);            
            else            
                BindLinkAction(hyper, h);
            
            // Keeps the link out of keyboard focus, so clicking it does not take focus from the
            // interview fields.
            h.Focusable = false;

            parent.Inlines.Add(h);
        }

        /// <summary>
        /// The binding has no Source, so HyperlinkCommand is read once from whatever DataContext
        /// the hyperlink inherits when the binding resolves.
        /// </summary>
        void BindLinkAction(Screens.Hyperlink hyper, System.Windows.Documents.Hyperlink h)
        {
            Binding binding = new Binding() {
                Path = new PropertyPath("HyperlinkCommand"),
                Mode = BindingMode.OneTime                
            };

            BindingOperations.SetBinding(h, Hyperlink.CommandProperty, binding);

            // APPHELP maps to "AppHelp", WEB to "HyperToUrl" and TAXHELP to "TaxHelp". Any other
            // non-button type keeps "HyperTo".
            string commandPrefix = "HyperTo";
            if (hyper.Type == Screens.HyperlinkType.APPHELP)
            {
                commandPrefix = "AppHelp";
            }
            else if (hyper.Type == Screens.HyperlinkType.WEB)
            {
                commandPrefix = "HyperToUrl";
            }
            else if (hyper.Type == Screens.HyperlinkType.TAXHELP)
            {
                commandPrefix = "TaxHelp";
            }

            // The parameter is built by BindHelper from the prefix and the decoded NavigateUri, in
            // that order.
            string param = ViewModel.BindHelper.GetParameter(commandPrefix, WebUtility.HtmlDecode(hyper.NavigateUri));
            h.SetValue(Hyperlink.CommandParameterProperty, param);
        }

        void BindButtonAction(Screens.Hyperlink hyper, System.Windows.Documents.Hyperlink h)
        {
            Binding binding = new Binding() {                
                Path = new PropertyPath("EasyStepButtonCommand"),
                Mode = BindingMode.OneTime
            };
            BindingOperations.SetBinding(h, Hyperlink.CommandProperty, binding);       

            // Unlike the link case, the decoded NavigateUri is the first argument and an empty
            // string the second.
            string param = ViewModel.BindHelper.GetParameter(WebUtility.HtmlDecode( hyper.NavigateUri), "");
            h.SetValue(Hyperlink.CommandParameterProperty, param);
        }

        void PaintLineBreak(TextBlock parent)
        {
            //To ensure new line is added after each break
            LineBreak br = new LineBreak();
            parent.Inlines.Add(br);
            
        }


       
    } 
}
