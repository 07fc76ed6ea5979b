/*
 * Gives read-only access to a kernel tax outline.
 */
using Intuit.Dalvevik.Wte.Kernel;

namespace Intuit.Dalvevik.Wte.Service.Outline
{
    public interface IOutlineAccessor
    {
         IOutline TaxOutline
         {
             get;
         }
    }
}
