using System;

using System.Windows.Media;
using System.Windows;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Map.Factory;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.FinalReview
{
    /// <summary>
    /// Screen model for the error-free review summary, binding the return title, the area banner,
    /// the check mark and the accuracy guarantee badge.
    /// </summary>
    public class ErrorFreeSummaryViewModel : ViewModelBase
    {
        // Check Mark Constants
        static string myFormsetId = null;
        const string myCheckMarkFileName = "complete.png";
        private ImageSource myCheckMarkImage;

        // Accuracy Guarantee Constants
        const string myAccuracyGuaranteeFileName = "intgfx_accuracy_guaranteed_w80_h80.png";
        private ImageSource myAccuracyGuaranteeImage;

        // Federal Area Image Constant
        private ImageSource myAreaImage;

        // Return Title text default is Federal Return
        string myReturnTitle = "Federal Return";

        // Is last entry in Amount column for Summary area
        private Visibility myIsNotLastEntry;

        // Area Image Constants
        const string myImagePrefix = "intgfx_state_gate_";
        const string myImageSuffix = ".png";
        const string myDefaultImage = "intgfx_state_gate_default.png";

        // Constructor for assigning the appropriate images and return title  
        public ErrorFreeSummaryViewModel(string formsetId)
        {
            // An empty id is rejected the same way as null, even though the exception reports a
            // null argument.
            if (formsetId == null || formsetId.Length == 0)
            {
                Logger.Instance().Error("ErrorFreeSummaryViewModel requires a non-null formsetId");
                throw new ArgumentNullException("formsetId");
            }
            // Must be stored before InitializeImages, which reads it for the formset info lookups.
            myFormsetId = formsetId;

            InitializeImages();
        }

        // Constructor assigning the default images
        public ErrorFreeSummaryViewModel()
        {
            // Used when no formset is known; the area banner falls back to the default state gate
            // image.
            FindImageConverter imageFinder = new FindImageConverter();

            AreaImage = imageFinder.FindImage(myDefaultImage);
            AccuracyGuaranteeImage = imageFinder.FindImage(myAccuracyGuaranteeFileName);
            CheckMarkImage = imageFinder.FindImage(myCheckMarkFileName);
        }

        // This property contains the resolved image source of the form checkmark.
        public ImageSource CheckMarkImage
        {
            get
            { return myCheckMarkImage; }

            set
            {
                myCheckMarkImage = value;
                OnPropertyChanged("CheckMarkImage");
            }
        }

        // This property contains the resolved image source of the Accuracy Guarantee. 
        public ImageSource AccuracyGuaranteeImage
        {
            get { return myAccuracyGuaranteeImage; }

            set
            {
                myAccuracyGuaranteeImage = value;
                OnPropertyChanged("AccuracyGuaranteeImage");
            }
        }

        // This property contains the resolved image source of the state or federal banner.
        public ImageSource AreaImage
        {
            get { return myAreaImage; }

            set
            {
                myAreaImage = value;
                OnPropertyChanged("AreaImage");
            }
        }

        public string ReturnTitle
        {
            get { return myReturnTitle; }
            set
            {
                myReturnTitle = value;
                OnPropertyChanged("ReturnTitle");
            }
        }

        public Visibility IsNotLastEntry
        {
            get { return myIsNotLastEntry; }
            set
            {
                myIsNotLastEntry = value;
                OnPropertyChanged("IsNotLastEntry");
            }
        }

        // This property is opposite value to visibility value
        public bool IsLastEntry
        {
            // Write-only inverse of IsNotLastEntry: true collapses the element, false shows it.
            set { IsNotLastEntry = (value == true) ? Visibility.Collapsed : Visibility.Visible; }
        }

        /// <summary>
        /// Initializes Images[Area(State or Federal), Check Mark, Accuracy Guarantee] and Returntitle Data
        /// </summary>
        void InitializeImages()
        {
            // Stays empty when the tax data model service cannot be resolved, so the title becomes
            // " Return".
            string mct = string.Empty;
            string returnTitle = string.Empty;

            var taxDataModelService = Ioc.TryResolve<ITaxDataModelService>();
            if (taxDataModelService != null)
            {
                mct = taxDataModelService.GetFormsetInfoMapValue("tpsFormsetId", myFormsetId, "mct");
                returnTitle = taxDataModelService.GetFormsetInfoMapValue("tpsFormsetId", myFormsetId, "displayName");
            }

            // A display name of "Alabama" gives the title "Alabama Return".
            ReturnTitle = returnTitle + " Return";

            var imageFinder = new FindImageConverter();

            // Builds the banner file name from the first two characters of the mct code, e.g.
            // "intgfx_state_gate_" + "AL" + ".png"; an mct shorter than two characters makes
            // Substring throw.
            AreaImage = imageFinder.FindImage(myImagePrefix + mct.Substring(0, 2) + myImageSuffix);
            AccuracyGuaranteeImage = imageFinder.FindImage(myAccuracyGuaranteeFileName);
            CheckMarkImage = imageFinder.FindImage(myCheckMarkFileName);
        }
    }
}
