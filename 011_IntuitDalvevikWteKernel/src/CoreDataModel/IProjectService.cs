/*
 * Internal project lifecycle contract, keyed by ContextKey. A project is created or loaded against
 * a runtime key, then saved, imported into, queried and closed through its own project key.
 * Create, Save and Load each have a synchronous form and a Begin/End pair.
 */
namespace Intuit.Dalvevik.Wte.Kernel.CoreDataModel
{
   using System;
   using System.Collections.Generic;
   using System.IO;
   using Intuit.Dalvevik.Wte.Kernel.CoreDataModel.Data;
   using Persistence;
   using Intuit.Jalrato.Foundations.Portability.Io;
   using System.Diagnostics.CodeAnalysis;

   internal interface IProjectService
   {
      ContextKey Create(ContextKey runtime);
      /// <summary>
      /// Follows the .NET asynchronous pattern: EndCreate must receive the IAsyncResult returned by
      /// BeginCreate, and the callback is invoked on completion.
      /// </summary>
      System.IAsyncResult BeginCreate(ContextKey runtime, System.AsyncCallback callback);
      ContextKey EndCreate(System.IAsyncResult asyncResult);

      void Save(ContextKey projectKey, Stream oStream);
      System.IAsyncResult BeginSave(ContextKey projectKey, Stream inStream, System.AsyncCallback callback);
      ContextKey EndSave(System.IAsyncResult asyncResult);

      ContextKey Load(ContextKey runtime, Stream iStream);
      System.IAsyncResult BeginLoad(ContextKey runtime, Stream iStream, System.AsyncCallback callback);
      ContextKey EndLoad(System.IAsyncResult asyncResult);

      /// <summary>
      /// Import takes data from an SpcfStream into an existing project, identified by its project
      /// key.
      /// </summary>
      void Import(ContextKey projectKey, SpcfStream userData);

      void Close(ContextKey project);
      ProjectContext GetProject(ContextKey key);
      IList<ContextKey> Enumerate();
      bool Contains(ContextKey projectKey);

      /// <summary>
      /// GetPersistableSection takes a runtime key, while CreatePersistableSection takes a project
      /// key.
      /// </summary>
      IPersistableSection GetPersistableSection(ContextKey runtimeKey);
      IPersistableSection CreatePersistableSection(ContextKey projectKey);

      event EventHandler<ProjectCreatedEventArgs> ProjectCreated;
      event EventHandler<ProjectClosedEventArgs> ProjectClosed;
      event EventHandler<ProjectClosingEventArgs> ProjectClosing;
   }
}
