/*
 * Single-method interface for objects that can be told to activate.
 */
namespace Intuit.LORVIVIO.Common
{
    public interface IActivatable
    {
        void Activate();
    }
}
