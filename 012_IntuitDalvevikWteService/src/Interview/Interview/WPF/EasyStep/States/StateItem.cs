using System.Windows.Media;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.EasyStep.States
{
    /// <summary>
    /// One state shown on the pick-state screen: its name, image, residency and button text.
    /// </summary>
    public class StateItem
    {
        public string DisplayName { get; set; }

        public string FormsetId { get; set; }

        public ImageSource ImageSource { get; set; }

        public string ButtonContent { get; set; }

        public string Residency { get; set; }
    }
}
