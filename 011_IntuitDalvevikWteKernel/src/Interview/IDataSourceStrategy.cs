namespace Intuit.Dalvevik.Wte.Kernel.Interview
{
   /// <summary>
   /// Provides additional Data Source context to strategies.
   /// </summary>
   public interface IDataSourceStrategy
   {
      /// <summary>
      /// Retrieves the ID of the Data Source the Strategy provides.
      /// </summary>
      string DataSourceId
      {
         // Read-only. Strategies expose their data source id and do not set it.
         get;
      }
   }
}
