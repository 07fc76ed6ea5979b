namespace Intuit.Dalvevik.Wte.Service.EasyStep.EasyStep.Import
{
    /// <summary>
    /// The institution sign-on's captcha widget: whether a test run drives it, so the proxy
    /// request says so.
    /// </summary>
    public class RecaptchaWidgetViewModel
    {
        public static bool automationEnabled;
    }
}
