/*
 * Names the two data model kinds that IRuntimeService.Create builds a runtime for.
 */
namespace Intuit.Dalvevik.Wte.Kernel.CoreDataModel
{
    public enum DataModelType
    {
        Tpe = 0,
        Tps,
    }
}
