/*
 * A container that adds no members, so only its type distinguishes it.
 */
namespace Intuit.Dalvevik.Wte.Kernel.CoreDataModel.Data
{
    public class ReturnContext : ContainerContext
    {
    }
}
