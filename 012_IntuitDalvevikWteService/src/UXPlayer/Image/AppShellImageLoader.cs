/*
 * Implements the player's IImageLoader by creating a new FindImageConverter on every call and
 * returning its BitmapImage lookup for the given name.
 */
using Intuit.Dalvevik.Map;

namespace Intuit.Dalvevik.Wte.Service.UXPlayer.Image 
{ 
    public class AppShellImageLoader : Intuit.Dalvevik.Wte.Fuego.Player.Interface.Capabilities.IImageLoader 
    {  
        public System.Windows.Media.Imaging.BitmapImage FindImage(string imageName)
        {
            Map.ViewModel.FindImageConverter img = new Map.ViewModel.FindImageConverter();
            return img.FindImage(imageName);
        }
    }
}
