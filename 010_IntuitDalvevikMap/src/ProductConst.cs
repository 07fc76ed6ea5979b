/*
 * String constants: two resource base names and four XPath expressions that select the splash,
 * toolbarBackground, bannerImage and title attributes anywhere in an XML document.
 */
namespace Intuit.Dalvevik.Map
{  
    public class ProductConst
    {
      public const string ProductResources = @"Intuit.Dalvevik.Wte.ProductResources";
      public const string ProductActivationResources = @"Intuit.Dalvevik.Wte.ProductActivationResources"; 
      public const string SplashScreenImageXPath = "//@splash";
      public const string ToolbarBackground = "//@toolbarBackground";
      public const string ProductBannerXPath = "//@bannerImage";
      public const string ProductTitleXPath = "//@title"; 
    }
}
