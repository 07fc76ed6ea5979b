/*
 * Service-level facade over many persistence containers, each addressed by a string key rather
 * than an object reference. Container members (save, close, delete, context, crypto settings,
 * search) and section members take that key first, mirroring the per-container interface. Save,
 * SaveAs and Close return PersistenceOperationResult values. Policies are looked up by name, and
 * before/after event pairs are declared for creating, saving and closing.
 */
namespace Intuit.Dalvevik.Wte.Kernel.Persistence
{
   using System;
   using System.Collections.Generic;
   using System.Diagnostics.CodeAnalysis;
   using Intuit.Dalvevik.Wte.Kernel.Persistence.Data;
   using Intuit.Dalvevik.Wte.Kernel.Security;
   using System.Xml.Serialization;

   public interface IPersistenceService : System.IDisposable
   {
      /// <summary>
      /// Returns the container key that the other container and section members take.
      /// </summary>
      string CreateContainer(ContainerContext containerContext);
      PersistenceOperationResult Save(string containerKey);
      PersistenceOperationResult SaveAs(string containerKey, ContainerContext newContainerContext);
      /// <summary>
      /// DeepCopy returns a new container key, whereas SaveAs, with the same arguments, returns an
      /// operation result.
      /// </summary>
      string DeepCopy(string containerKey, ContainerContext newContainerContext);
      PersistenceOperationResult Close(string containerKey);
      void Delete(string containerKey);

      void SetContext(string containerKey, ContainerContext newContext);
      ContainerContext GetContext(string containerKey);
      /// <summary>
      /// Clone returns a ContainerContext value, not a new container key.
      /// </summary>
      ContainerContext Clone(string containerKey);

      CryptoContext GetCryptoInfo(string containerKey);
      void SetCryptoInfo(string containerKey, CryptoContext newInfo);

      IList<string> ContainerKeys { get; }
      IList<string> UnnamedContainerKeys { get; }

      IList<string> Find(ContainerContext desiredValue, IComparer<ContainerContext> comparer);
      /// <summary>
      /// As on the container, search takes either a comparer or the context type's own search
      /// criteria.
      /// </summary>
      IList<string> Find(ContainerContext desiredValue, ContainerContext.SearchCriteria criteria);

      IPersistencePolicy GetPolicy(string policyName);
      void Detatch(string containerKey);

      IList<string> PolicyNames { get; }

      event EventHandler<PersistenceEventArgs> Creating;
      event EventHandler<PersistenceEventArgs> Created;
      event EventHandler<PersistenceEventArgs> Saving;
      event EventHandler<PersistenceEventArgs> Saved;
      event EventHandler<PersistenceEventArgs> Closing;
      event EventHandler<PersistenceEventArgs> Closed;

      string AddSection(string containerKey, IPersistableSection obj, SectionContext context);
      IPersistableSection GetLoadedSection(string containerKey, string sectionKey);
      SectionContext CloneSectionContext(string containerKey, string sectionKey);
      SectionContext GetSectionContext(string containerKey, string sectionKey);
      void RemoveSection(string containerKey, string sectionKey);
      /// <summary>
      /// Unlike the container's LoadSection, which returns a Stream, this member takes the
      /// IPersistableSection to load into and returns nothing.
      /// </summary>
      void LoadSection(string containerKey, string sectionKey, IPersistableSection persistableSection);

      IList<string> GetSectionKeys(string containerKey);
      IList<string> FindSections(string containerKey, SectionContext desiredValue, IComparer<SectionContext> comparer);
      IList<string> FindSections(string containerKey, SectionContext desiredValue, SectionContext.SearchCriteria searchCriteria);
      /// <summary>
      /// Reports the dirty state of a single container, identified by its key.
      /// </summary>
      bool ContainerDirty(string containerKey);
   }
}
