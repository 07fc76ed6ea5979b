/*
 * A unit of saved state that writes itself to a stream and reads itself back, given its
 * SectionContext. It reports through Dirty whether it has changed.
 */
namespace Intuit.Dalvevik.Wte.Kernel.Persistence
{
    using System.IO;
    using Intuit.Dalvevik.Wte.Kernel.Persistence.Data;

    public interface IPersistableSection
    {
        void Deserialize(Stream iStream, SectionContext section);
        void Serialize(Stream oStream, SectionContext section);
        bool Dirty { get; }
    }
}
