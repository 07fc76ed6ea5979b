/*
 * One persisted container holding sections addressed by string keys. Sections are added with a
 * SectionContext, loaded as streams, replaced through the indexer, removed or searched by context.
 * The whole container can be saved, saved under a new context, or deleted. It also carries its
 * crypto settings, policy name, context and name, and is disposable.
 */
namespace Intuit.Dalvevik.Wte.Kernel.Persistence
{
   using System.Collections.Generic;
   using System.Diagnostics.CodeAnalysis;
   using System.IO;
   using Intuit.Dalvevik.Wte.Kernel.Persistence.Data;
   using Intuit.Dalvevik.Wte.Kernel.Security;

   public interface IPersistenceContainer : System.IDisposable
   {
      bool Save();
      /// <summary>
      /// The attribute silences the rule against ref parameters; SaveAs passes the resulting
      /// container through the ref argument newContainer.
      /// </summary>
      [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "1#")]
      void SaveAs(ContainerContext newContainerContext, ref IPersistenceContainer newContainer);
      void SaveSection(string sectionKey, MemoryStream stream);

      /// <summary>
      /// Returns a string key, which is the form every other section member here takes.
      /// </summary>
      string AddSection(IPersistableSection obj, SectionContext context);
      void RemoveSection(string sectionKey);
      Stream LoadSection(string sectionKey);

      void Delete();

      CryptoContext CryptoInfo { get; set; }
      string Policy { get; }

      SectionContext GetSectionContext(string sectionKey);
      SectionContext CloneSectionContext(string sectionKey);

      IList<string> SectionKeys { get; }
      /// <summary>
      /// Search works either with a caller-supplied comparer or with the SectionContext's own
      /// search criteria.
      /// </summary>
      IList<string> Find(SectionContext desiredValue, IComparer<SectionContext> comparer);
      IList<string> Find(SectionContext desiredValue, SectionContext.SearchCriteria searchCriteria);

      ContainerContext Context { get; set; }
      string Name { get; set; }
      bool Dirty { get; }

      IPersistableSection this[string sectionKey] { get; set; }
   }
}
