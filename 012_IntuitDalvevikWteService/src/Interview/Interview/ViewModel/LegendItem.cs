/*
 * Pairs a legend description with the brush painted beside it.
 */
using System.Windows.Media;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel
{
    public class LegendItem
    {
        public Brush Fill { get; set; }
        public string Description { get; set; }
    }
}
