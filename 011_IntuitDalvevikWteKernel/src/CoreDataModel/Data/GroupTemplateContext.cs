/*
 * A container template that adds no members, so only its type distinguishes it.
 */
namespace Intuit.Dalvevik.Wte.Kernel.CoreDataModel.Data
{
    public class GroupTemplateContext : ContainerTemplateContext
    {
    }
}
