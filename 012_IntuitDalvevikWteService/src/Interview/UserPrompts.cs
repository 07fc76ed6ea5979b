namespace Intuit.Dalvevik.Wte.Service.Interview
{
    /// <summary>
    /// The texts of the interview's prompts to the user.
    /// </summary>
    internal static class UserPrompts
    {
        internal const string PDFOrImageOpenDialogFilter = "PDF or image files|*.pdf;*.png;*.jpg;*.jpeg;*.bmp;*.gif;*.tiff;*.tif;*.jpe;*.jfif";

        internal const string PDFOrImageOpenDialogTitle = "Attach a PDF or an image";
    }
}
