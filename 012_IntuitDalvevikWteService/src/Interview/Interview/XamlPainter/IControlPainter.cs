using System.Windows;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter
{
    /**
     * Interface which needs to be implemented by the 
     * observable to listen to control painter
     */
    public interface IControlPainter
    {
        /**
         * Method which will be invoked by the Painter to 
         * get the control need to be painted
         * 
         * Parent can be used to get Host as in the implemented class
         * we get the resouce in the resource dictinary of host
         */
        FrameworkElement PaintControl(FrameworkElement parent);
    }
}
