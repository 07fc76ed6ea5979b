/*
 * Looks up the data source for a project key and returns it as an untyped object.
 */
namespace Intuit.Dalvevik.Wte.Kernel.ContentAggregation
{
    using Intuit.Dalvevik.Wte.Kernel.CoreDataModel.Data;
    public interface IDataSourceService
    {
        object GetDataSource(ContextKey projectKey);
    }
}
