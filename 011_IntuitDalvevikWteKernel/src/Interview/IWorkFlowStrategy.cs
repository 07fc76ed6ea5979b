namespace Intuit.Dalvevik.Wte.Kernel.Interview
{
   /// <summary>
   /// Provides Workflow context to strategies.
   /// </summary>
   public interface IWorkFlowStrategy
   {
      /// <summary>
      /// Retrieves the ID of the WorkFlow the Strategy provides.
      /// </summary>
      string WorkFlowId
      {
         // Read-only id of the workflow this strategy serves.
         get;
      }
   }
}
