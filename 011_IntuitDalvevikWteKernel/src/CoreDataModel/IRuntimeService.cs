/*
 * Manages runtimes keyed by ContextKey. Each runtime is created for a DataModelType and later
 * stopped, either returning directly or reporting through a callback. One runtime can be marked as
 * the active runtime.
 */
namespace Intuit.Dalvevik.Wte.Kernel.CoreDataModel
{
   using System;
   using System.Collections.Generic;
   using System.Diagnostics.CodeAnalysis;
   using Intuit.Dalvevik.Wte.Kernel.CoreDataModel.Data;

   public interface IRuntimeService
   {      
      ContextKey Create(DataModelType toCreate);

      /// <summary>
      /// This overload returns nothing; the new runtime's key arrives through the
      /// RuntimeCreateFinished callback instead.
      /// </summary>
      void Create(DataModelType toCreate, RuntimeCreateFinished callback);
      RuntimeContext GetRuntime(ContextKey runtimeKey);
      IList<ContextKey> Enumerate();
      void Stop(ContextKey runtimeKey);
      void Stop(ContextKey runtimeKey, RuntimeStopFinished callback);
      RuntimeContext ActiveRuntime { get; set; }

      event EventHandler<RuntimeCreatedEventArgs> RuntimeCreated;
      event EventHandler<RuntimeStoppedEventArgs> RuntimeStopped;
      event EventHandler<RunTimeStoppingEventArgs> RuntimeStopping;
      event EventHandler<ActiveRuntimeChangedEventArgs> ActiveRuntimeChanged;
   }
}
