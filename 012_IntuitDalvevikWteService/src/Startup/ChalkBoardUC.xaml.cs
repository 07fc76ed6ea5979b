using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Service.EasyStep;
using System.Windows.Controls;
using System.Windows.Media;

namespace Intuit.Dalvevik.Wte.Service.Startup // Keep namespace same as XAML
{
    /// <summary>
    /// Interaction logic for ChalkBoardUC.xaml
    /// </summary>
    public partial class ChalkBoardUC : UserControl
    {
        /// <summary>
        /// Throws if DataContext is set to anything other than a ChalkBoardViewModel.
        /// </summary>
        public ChalkBoardViewModel MyDataContext => (ChalkBoardViewModel)DataContext;
        public ChalkBoardUC(string overlayType)
        {
            Logger.Instance().Info("ChalkBoardUC::Initialized ChalkBoard user control");
            InitializeComponent();

            // Set the view model as data context
            DataContext = new ChalkBoardViewModel(overlayType);

            if (MyDataContext != null)
            {
                //Attach the event to get the message every time from next overlay
                MyDataContext.NavigateToNextOverlay += NavigateToNextOverlay;
            }
        }
        private void NavigateToNextOverlay(string overlay)
        {
            Logger.Instance().Info("ChalkBoardUC::NavigateToNextOverlay - Render the user control again");
            // OnRender only runs again when invalidated, so without this the cut-out would stay on
            // the previous step's feature.
            this.InvalidateVisual();
        }

        public bool IsHomeAndBusiness => EasyStepActions.IsHomeAndBusiness() == "true";
        protected override void OnRender(DrawingContext drawingContext)
        {
            Logger.Instance().Info("ChalkBoardUC::OnRender - Render the user control");
            base.OnRender(drawingContext);

            // The cut-out sizes come from the view model's visibility flags, so nothing is drawn
            // without one.
            if (MyDataContext == null) return;

            // Define the rectangle to exclude
            RectangleGeometry excludedRect = new RectangleGeometry(new System.Windows.Rect(0, 0, 0, 0)); //Initialize with value as there is a compile time error

            //Check which overlay is visible and update the excludedRect with the measurements
            if (MyDataContext.IsFlagsOverlayVisible)
            {
                // Anchored to the right edge so the cut-out follows the flags control on resize:
                // on a 1200-wide control X is 1065, ending 70 short of the edge.
                excludedRect = new RectangleGeometry(new System.Windows.Rect()
                {
                    Width = 65,
                    Height = 65,
                    Y = 26,
                    X = (ActualWidth) - (135),//65 + 70
                });
            }
            else if (MyDataContext.IsSearchOverlayVisible)
            {
                // Right-anchored like the flags cut-out; 345.5 is the width 327 plus an 18.5 gap,
                // so on 1200 the box spans 854.5 to 1181.5.
                excludedRect = new RectangleGeometry(new System.Windows.Rect()
                {
                    Width = 327,
                    Height = 26,
                    Y = 97,
                    X = (ActualWidth) - (345.5),//327 + 18.5   
                })
                {
                    RadiusX = 4,
                    RadiusY = 4
                }; //Adjust to the search bar
            }
            else if (MyDataContext.IsHelpOthersOverlayVisible)
            {
                // Anchored to the bottom-right corner, so both ActualWidth and ActualHeight must
                // be laid out for it to land on the button.
                excludedRect = new RectangleGeometry(new System.Windows.Rect()
                {
                    Width = 131,
                    Height = 30,
                    Y = (ActualHeight) - (30),
                    X = (ActualWidth) - (238),//131 + 107
                });
            }
            else if (MyDataContext.IsAnalysisOverlayVisible)
            {
                // Only this cut-out uses fixed X values, picked by edition, so it does not move
                // when the control is resized.
                excludedRect = new RectangleGeometry(IsHomeAndBusiness
                ? //595 works for HnB and 540 works for Premier
                new System.Windows.Rect()
                {
                    Width = 156,
                    Height = 35,
                    Y = (92),
                    X = (595),
                }
                : new System.Windows.Rect()
                {
                    Width = 156,
                    Height = 35,
                    Y = (92),
                    X = (540),
                })
                { RadiusX = 4, RadiusY = 4 };
            }

            // Create a geometry for the entire canvas area
            RectangleGeometry canvasRect = new RectangleGeometry(new System.Windows.Rect(0, 0, ActualWidth, ActualHeight));

            // Subtract the excluded rectangle from the canvas geometry
            drawingContext.PushClip(Geometry.Combine(canvasRect, excludedRect, GeometryCombineMode.Exclude, null));

            // Add the overlay color with transparency
            drawingContext.PushOpacity(0.8);
            // Black at 0.8 opacity, clipped to the frame minus the cut-out, dims everything except
            // the introduced feature; the opacity pop leaves the clip pushed until the context
            // closes.
            drawingContext.DrawRectangle(new SolidColorBrush(Color.FromRgb(0, 0, 0)), null,
                new System.Windows.Rect(0, 0, ActualWidth, ActualHeight));

            // Reset the opacity
            drawingContext.Pop();

            Logger.Instance().Info("ChalkBoardUC::OnRender - Render the user control with excluded rectangle");
        }

    }
}
