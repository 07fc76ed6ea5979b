/*
 * Supplies the picture for an image control in the UX player: the view model keeps the metadata
 * handed to its constructor, and each read of ImageSource asks a loader for the image named by
 * that metadata's Ref. A failed lookup is logged and gives null, so a binding shows no image
 * instead of receiving an exception.
 */
using System.Windows.Media.Imaging;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Fuego.Interfaces;
using Intuit.Dalvevik.Wte.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Wte.Service.Constants;
using Intuit.Dalvevik.Wte.Service.Fuego.FreeformNavigation;
using Intuit.Dalvevik.Wte.Service.Fuego.Model;
using Intuit.Dalvevik.Wte.Service.Fuego.WPF;
using Intuit.Dalvevik.Wte.Service.PageMap;
using Intuit.Dalvevik.Wte.Service.UXPlayer.Image;

namespace Intuit.Dalvevik.Wte.Service.Fuego.WPF
{
    public class UXPlayerImageVM
    {
        /// <summary>
        /// May be null, in which case ImageSource returns null without asking the loader.
        /// </summary>
        private IMetaData metadata;

        /// <summary>
        /// ViewModel for Image Control used at UXPlayer/topic level
        /// </summary>
        /// <param name="Metadata">Metadata object to be passed</param>
        public UXPlayerImageVM(IMetaData Metadata)
        {
            metadata = Metadata;
        }


        /// <summary>
        /// The source image for the this control instance
        /// </summary>
        public BitmapImage ImageSource
        {
            get
            {
                // A new loader is made on every read; this view model keeps no loader or image
                // between reads.
                var imageLoader = new AppShellImageLoader();
                BitmapImage src = null;
                if (imageLoader != null)
                    try
                    {
                        if (metadata != null)
                        {
                            // The cast needs the metadata to implement ISimpleMetadata; otherwise
                            // the InvalidCastException lands in the catch below and null is
                            // returned.
                            src = imageLoader.FindImage(((ISimpleMetadata)metadata).Ref);
                        }
                    }
                    catch (System.Exception exception)
                    {
                        Logger.Instance().Error("UXPlayerImageVM->ImageSource --- Failed to find/load image", exception);
                    }
                return src;
            }
        }
    }
}
