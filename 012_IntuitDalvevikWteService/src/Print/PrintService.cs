/*
 * Holds the single IPrint instance used for printing. It is created on first read from the interop
 * layer, unless assembly code has already set one through the internal setter.
 */
using Intuit.Dalvevik.Wte.Kernel;
namespace Intuit.Dalvevik.Wte.Service.Print
{
    /// <summary>
    /// This service provides a print capability 
    /// </summary>
    public class PrintService 
    {

        #region Members

        private static IPrint myPrintInstance;
        #endregion


        #region IPrint Members

        /// <summary>
        /// Gets the print service instance
        /// </summary>
        static public IPrint Instance
        {

            get
            {

                // Only a read that finds no instance stored calls into IntuitTaxInterop; later
                // reads return the stored instance.
                if (myPrintInstance == null)
                    SetInstanceToUnmanagedStack();
                return myPrintInstance;
            }

            internal set { myPrintInstance = value; }

        }

        private static void SetInstanceToUnmanagedStack()
        {
            myPrintInstance = IntuitTaxInterop.Print.Instance();
        }

        #endregion
    }
}
