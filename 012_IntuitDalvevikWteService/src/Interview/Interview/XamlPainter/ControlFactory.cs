/*
 * Maps a screen-model control object to the painter that turns it into a WPF element. It chooses
 * by the runtime type's simple name rather than by type tests. Each painter gets the control, cast
 * with as, plus the layout cell it will sit in. Callers then call PaintControl on the returned
 * IControlPainter.
 */
using System;
using System.Windows;

using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.Interview.Screens;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter
{
    public static class ControlFactory
    {
        /// <summary>
        /// Matching uses GetType().Name, so the namespace is ignored. Any class whose simple name
        /// is, say, TextBlock lands in that case, and the as cast yields null if the object is not
        /// the type the painter expects. A null control throws NullReferenceException at GetType.
        /// Every path assigns a painter, so the result is never null.
        /// </summary>
        public static IControlPainter CreatePainter(Object control, Cell cell)
        {
            IControlPainter painter = null;

            switch (control.GetType().Name)
            {
                case "TextBlock":
                    painter = new TextBlockPainter(control as TextBlock, cell);

                    break;

                case "Grid":
                    painter = new GridPainter(control as Grid, cell);

                    break;

                case "Spacer":
                    painter = new SpaceControlPainter(control as Spacer, cell);

                    break;

                case "Image":
                    painter = new ImagePainter(control as Image, cell);

                    break;

                case "CheckBox":
                    painter = new CheckBoxPainter(control as CheckBox, cell);
                    break;

                case "RadioButton":
                    painter = new RadioButtonPainter(control as RadioButton, cell);
                    break;
                case "RadioGroup":
                    painter = new RadioGroupPainter(control as RadioGroup, cell);
                    break;

                case "TogglePanel":
                    painter = new TogglePanelPainter(control as TogglePanel, cell);
                    break;

                case "TextBox":
                    painter = new TextBoxPainter(control as TextBox, cell);
                    break;

                case "Button":
                    painter = new ButtonPainter(control as Screens.Button, cell);
                    break;

                case "DynamicLookupTable":
                    painter = new DynamicLookupTablePainter(control as DynamicLookupTable, cell);
                    break;

                 case "MultiColumnUI":
                    painter = new MultiColumnUIPainter(control as MultiColumnUI, cell);
                    break;

                // Chart goes to ChartPainter, which later chooses a column or pie element from the
                // chart's own type. Legend is a separate control with its own painter.
                case "Chart":
                    painter = new ChartPainter(control as Chart, cell);
                    break;
 
                case "Legend":
                    painter = new LegendPainter(control as Legend, cell);
                    break;

                case "Popup":
                    painter = new PopupPainter(control as Popup, cell);
                    break;

                case "ListBox":
                    painter = new ListBoxPainter(control as ListBox, cell);
                    break;

                case "MoreInfo":
                    painter = new MoreInfoPainter(control as MoreInfo, cell);
                    break;

                case "BList":
                    painter = new BulletListPainter(control as BList, cell);
                    break;

                case "FIListControl":
                    painter = new FIListControlPainter(control as FIListControl, cell);
                    break;

                case "ExternalContent":
                    painter = new ExternalContentControlPainter(control as ExternalContent, cell);
                    break;

                case "Separator":
                    painter = new SeparatorPainter(control as Separator, cell);
                    break;

                case "HelpSummary":
                    painter = new HelpSummaryPainter(control as HelpSummary, cell);
                    break;
               
                // Unrecognised types get an UnknownControlPainter built from the full type name,
                // which includes the namespace because it comes from ToString, instead of from the
                // control itself. An unhandled type therefore does not fail inside the factory.
                default:
                    painter = new UnknownControlPainter(control.GetType().ToString(), cell);
                    break;
            }
            return painter;
        }
    }
}
