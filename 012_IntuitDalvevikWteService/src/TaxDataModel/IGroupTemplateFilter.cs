/*
 * A single predicate over a GroupTemplate that implementers use to decide whether the template
 * passes a filter; what a true or false result means is up to each implementation.
 */
using System.Windows;
using System.Windows.Controls;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter.EasyStep;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter;
using Intuit.Dalvevik.Wte.Service.Outline;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    public interface IGroupTemplateFilter
    {
        bool FilterTemplate(GroupTemplate template);
    }
}
