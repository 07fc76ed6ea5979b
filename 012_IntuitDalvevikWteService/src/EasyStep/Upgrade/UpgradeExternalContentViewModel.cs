using System;
using System.Collections.Generic;
using System.Windows;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.GenericActions.Step;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;
using Intuit.Dalvevik.Wte.UseCase;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.Upgrade
{
    #region Upgrade ExternalContent ViewModel
    /// <summary>
    /// The External Content View Model
    /// </summary>
    public class UpgradeExternalContentViewModel : CommandViewModelBase
    {
        #region fields
        //Container height initial value.
        internal const double CONTAINER_DEFAULT_HEIGHT = 450.0;
        #endregion

        #region constructor
        /// <summary>
        /// This constructor initializes the External Content View Model.
        /// </summary>
        /// <param name="parameters"></param>
        public UpgradeExternalContentViewModel(Dictionary<string, string> parameters)
        {
            // Get the External Content uri
            this.URI = UpgradeExternalContentHelper.GetUpgradeExternalContentUri(parameters);

            //Register for the Zoom Level change event
            UseCaseMeditor.EventMediator.Subscribe(UseCaseEvents.ZoomLevelChanged, OnChangeZoomLevelHandler);
        }
        #endregion

        #region properties
        /// <summary>
        /// The initial zoom is taken from PainterUtil when the view model is created; after that it
        /// changes only through ZoomLevelChanged events.
        /// </summary>
        private double myZoomLevel = PainterUtil.ZoomLevel;
        /// <summary>
        /// Width is fixed at 772 and is not scaled by zoom; only the height follows ZoomLevel.
        /// </summary>
        private double myContainerActualWidth = 772;
        private double myContainerActualHeight = CONTAINER_DEFAULT_HEIGHT;

        /// <summary>
        /// Gets and Sets Uri to be loaded
        /// </summary>
        private Uri _uri;
        public Uri URI { get { return _uri; } private set { _uri = value; OnPropertyChanged("URI"); } }

        /// <summary>
        /// Gets and Sets the zoom level.
        /// </summary>
        public double ZoomLevel
        {
            get { return myZoomLevel; }
            // Also raises ContaineeHeight, because that value is derived from the zoom.
            set { myZoomLevel = value; OnPropertyChanged("ZoomLevel"); OnPropertyChanged("ContaineeHeight"); }
        }
        public double ContaineeWidth
        {
            get { return myContainerActualWidth; }
        }
        public double ContaineeHeight
        {
            // Example: 450 at zoom 1.25 gives 562.5. The setter stores the unscaled height, so
            // reading back returns the value times the zoom.
            get { return myContainerActualHeight * ZoomLevel; }
            set { myContainerActualHeight = value; OnPropertyChanged("ContaineeHeight"); }
        }

        #endregion

        #region methods

        /// <summary>
        /// Unloads the view model.
        /// </summary>
        public void UnLoad()
        {
            // Must match the Subscribe in the constructor; without it the mediator keeps this view
            // model alive and updating.
            Intuit.Dalvevik.Wte.UseCase.UseCaseMeditor.EventMediator.Unsubscribe(Intuit.Dalvevik.Wte.UseCase.UseCaseEvents.ZoomLevelChanged, this.OnChangeZoomLevelHandler);
        }
        
        /// <summary>
        /// Set the zoom level.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnChangeZoomLevelHandler(object sender, EventArgs args)
        {
            // Arguments of any other type are ignored, leaving the zoom unchanged.
            if (args is ZoomLevelChangeEventArgs)
            {
                this.ZoomLevel = (args as ZoomLevelChangeEventArgs).ZoomLevel;
            }
        }
        #endregion
    }
    #endregion
}
