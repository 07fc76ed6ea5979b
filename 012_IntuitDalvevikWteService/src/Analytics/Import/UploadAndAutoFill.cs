/*
 * Records an upload-and-autofill flow step with its error message and tid.
 */
namespace Intuit.Dalvevik.Wte.Service.Analytics.Import
{
    public class UploadAndAutoFill: ApplicationMetrics
    {
        public string Flow { get; set; }
        public string Step { get; set; }
        public string Error_Message { get; set; }
        public string Tid { get; set; }
    }
}
