/*
 * Chooses how a filter log row is drawn. A URLFilterEventArgs with Success set gets
 * SuccessTemplate. Everything else gets ErrorTemplate: a failed check, a null item or an item of
 * another type.
 */
namespace Intuit.Dalvevik.Wte.Service.Security.ViewModel
{
    using System.Windows;
    using System.Windows.Controls;
    using Intuit.Dalvevik.Wte.Service.Outline;

    public class FilterLogTemplateSelector : DataTemplateSelector
    {
        public DataTemplate SuccessTemplate { get; set; }
        public DataTemplate ErrorTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            URLFilterEventArgs urlFilterEventArgs = item as URLFilterEventArgs;
            if (urlFilterEventArgs != null)
            {
                if (urlFilterEventArgs.Success)
                {
                    return SuccessTemplate;
                }
            }

            return ErrorTemplate;
        }
    }
}
