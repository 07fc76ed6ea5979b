
namespace Intuit.Dalvevik.Wte.Service.Outline
{
    /// <summary>
    /// This is the default implementation of the data access handler.
    /// used when there is no Intuit.Spc.Map.Core or it is disabled.
    /// </summary>
    public class CoreOutlineAccessor : IOutlineAccessor
    {
        #region IOutlineAccessor Members

        /// <summary>
        /// Each read returns the outline instance from the interop rather than a cached copy.
        /// </summary>
        public IOutline TaxOutline 
        {
            get
            {
                return IntuitTaxInterop.Outline.Instance();
            }
        }

        #endregion
    }
}
