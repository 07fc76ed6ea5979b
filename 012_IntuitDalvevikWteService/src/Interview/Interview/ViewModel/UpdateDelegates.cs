
namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel
{
    /**
     * FormContextChangedHandler delegate is raised with the event
     * to indicate the change of plexer context on host. The event 
     * data contains form id and xpath within that form
     * 
     */
    public delegate void FormContextChangedHandler(FormContextEventArgs args);

    /**
     * IUpdateValues is an interface to be implemented by items which 
     * are expecting to change with change in forms and xpath within forms
     * given by current Plexer context
     */
    public interface IUpdateValues
    {
        /**
         * This function needs to be called when events arrives 
         * indicating the change in Form Instance/XPath. UI 
         * element can implement this interface and call this method 
         * to do changes according to the change. Please refer to 
         * implementation of TaxesView for the reference implementation
         */
        void UpdateValue(string updatedForm);

        /**
         * This method will be called when the UI Element is getting 
         * destroyed/removed and wants to avoid listening to the plexer context
         * change [i.e. will wish to remove itself from the list]. Please 
         * refer implementation of TaxesView for the reference implementation
         */
        void Remove();
    }
}
