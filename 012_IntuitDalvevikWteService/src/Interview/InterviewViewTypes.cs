using System;
using System.Drawing;
using System.Windows.Forms;
using Intuit.Dalvevik.Wte.Service.Outline;

namespace Intuit.Dalvevik.Wte.Service.Interview
{
    /// <summary>A heading of the interview view: its text (or image path) and whether it shows.</summary>
    public class HeadingChangedEventArgs : EventArgs
    {
        public string Title { get; set; }
        public bool Visible { get; set; }
    }

    /// <summary>The engine's page took a new height.</summary>
    public class SizeChangedEventArgs : EventArgs
    {
        public int Height { get; set; }
    }

    /// <summary>Bring a band of the page (top Y, height) into view, or go back to the top.</summary>
    public class ScrollViewEventArgs : EventArgs
    {
        public bool ResetScrollPosition { get; set; }
        public int Y { get; set; }
        public int Height { get; set; }
    }

    /// <summary>The wheel turned over the engine's page.</summary>
    public class MouseWheelEventArgs : EventArgs
    {
        public int Delta { get; set; }
    }

    /// <summary>A scroll position of the view: Bar 0 is horizontal (X), any other vertical (Y).</summary>
    public class ScrollPosEventArgs : EventArgs
    {
        public int Bar { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
    }

    /// <summary>A page or warning to show in place of the engine's page; null control when it could not be created.</summary>
    public class ShowUserControlEventArgs : EventArgs
    {
        public UserControl InterviewUserControl { get; set; }
        public string ControlName { get; set; }
        public string AssemblyName { get; set; }
    }

    /// <summary>Keywords typed in the tab bar's search.</summary>
    public class SearchTopicEventArgs : EventArgs
    {
        public string Keywords { get; set; }
    }

    /// <summary>Where a page the user leaves sends the EasyStep (an engine result code, ResultCodes).</summary>
    public interface IEasyStepResults
    {
        void SetUserControlResultCode(int resultCode);
    }

    /// <summary>The window part beside the interview that holds the community panel, when there is one.</summary>
    public interface ISideBarHost
    {
        Panel LiveCommunityPanel { get; }
    }

    /// <summary>The product's images of the interview view.</summary>
    public class InterviewAssets
    {
        public Image BottomPanelBackground { get; set; }
    }

    /// <summary>
    /// The page's scroll panel: it keeps its position when a control inside takes the focus, so
    /// the engine's page does not jump.
    /// </summary>
    public class NonScrollToControlPanel : Panel
    {
        protected override Point ScrollToControl(Control activeControl)
        {
            return DisplayRectangle.Location;
        }
    }

    /// <summary>The pane under the interview that shows the tax form of the screen.</summary>
    public class TaxFormView : UserControl
    {
    }

    /// <summary>
    /// Shown in place of an EasyStep page that could not be created: the reason, and a button that
    /// takes the EasyStep back.
    /// </summary>
    public class EasyStepUserControlWarning : UserControl
    {
        private readonly Label myWarning = new Label { AutoSize = true, ForeColor = Color.Firebrick, Location = new Point(10, 10) };

        public EasyStepUserControlWarning()
        {
            Button back = new Button { Text = "Back", Location = new Point(10, 40), AutoSize = true };
            back.Click += (sender, e) =>
            {
                if (EasyStepResults != null)
                {
                    EasyStepResults.SetUserControlResultCode(ResultCodes.kEPRC_Back);
                }
            };
            Controls.Add(myWarning);
            Controls.Add(back);
        }

        public IEasyStepResults EasyStepResults { get; set; }

        public void SetWarning(string warning)
        {
            myWarning.Text = warning;
        }
    }
}
