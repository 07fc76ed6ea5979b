using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Intuit.Dalvevik.Wte.Service.Outline
{
    /// <summary>
    /// An entry point file (EP_*.xml): the named places where the interview can be entered.
    /// </summary>
    [XmlRoot("EntryPointMap")]
    public class EntryPointMap
    {
        public EntryPointMap()
        {
            ItemsList = new List<EntryPoint>();
        }

        [XmlAttribute]
        public string name { get; set; }

        [XmlElement("EntryPoint")]
        public List<EntryPoint> ItemsList { get; set; }

        /// <summary>Gets the entry point with the given id, or null.</summary>
        public EntryPoint Find(string entryId)
        {
            return ItemsList.Find(point => string.Equals(point.Id, entryId, StringComparison.OrdinalIgnoreCase));
        }
    }

    /// <summary>
    /// One place where the interview can be entered.
    /// </summary>
    public class EntryPoint
    {
        [XmlAttribute("id")]
        public string Id { get; set; }

        /// <summary>Script (screen) the entry point starts.</summary>
        [XmlAttribute("script")]
        public string Script { get; set; }

        /// <summary>Map file the entry point was read from.</summary>
        [XmlIgnore]
        public string MapId { get; set; }
    }

    /// <summary>
    /// Finds entry points by location, reading their map files on first use.
    /// </summary>
    public interface IEntryPointRepository
    {
        void Add(EntryPointMap map);
        EntryPoint Find(EZStepLocation location);
        EntryPointMap FindMap(string mapId);
        EntryPoint FindDefaultEntryPoint(string mapId);
    }
}
