using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Intuit.Dalvevik.Wte.Service.Outline
{
    /// <summary>
    /// Where a history entry is kept: only while the program runs, or also in the return's data.
    /// </summary>
    public enum PersistenceType
    {
        None,
        Memory,
        DataModel
    }

    /// <summary>
    /// One screen the user has passed through, for back navigation.
    /// </summary>
    public class HistoryItem
    {
        public HistoryItem()
        {
        }

        public HistoryItem(EZStepLocation location, PersistenceType persistence, string formsetId)
        {
            MapId = location.MapId;
            EntryId = location.EntryId;
            Persistence = persistence;
            FormsetId = formsetId;
        }

        [XmlAttribute]
        public string MapId { get; set; }

        [XmlAttribute]
        public string EntryId { get; set; }

        [XmlAttribute]
        public string FormsetId { get; set; }

        [XmlAttribute]
        public PersistenceType Persistence { get; set; }

        /// <summary>Number of dialogs shown at this step.</summary>
        [XmlAttribute]
        public int dialogCount;

        [XmlIgnore]
        public bool HasMemoryPersistence
        {
            get { return Persistence != PersistenceType.None; }
        }

        [XmlIgnore]
        public bool HasFilePersistence
        {
            get { return Persistence == PersistenceType.DataModel; }
        }

        /// <summary>Two entries are the same step when map and entry point match; form sets are
        /// compared only when both entries name one.</summary>
        public override bool Equals(object obj)
        {
            var other = obj as HistoryItem;
            if (other == null)
            {
                return false;
            }

            bool sameFormset = string.IsNullOrEmpty(FormsetId) || string.IsNullOrEmpty(other.FormsetId) ||
                               string.Equals(FormsetId, other.FormsetId, StringComparison.OrdinalIgnoreCase);
            return string.Equals(MapId, other.MapId, StringComparison.OrdinalIgnoreCase) &&
                   string.Equals(EntryId, other.EntryId, StringComparison.OrdinalIgnoreCase) &&
                   sameFormset;
        }

        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(MapId ?? string.Empty) ^
                   StringComparer.OrdinalIgnoreCase.GetHashCode(EntryId ?? string.Empty);
        }
    }

    /// <summary>
    /// The stored form of the history.
    /// </summary>
    [XmlRoot("History")]
    public class HistoryList
    {
        [XmlElement("Item")]
        public HistoryItem[] HistoryItems { get; set; }

        [XmlIgnore]
        public List<HistoryItem> HistoryItemsList
        {
            get { return HistoryItems == null ? new List<HistoryItem>() : HistoryItems.ToList(); }
        }
    }

    /// <summary>
    /// The EasyStep history (back navigation).
    /// </summary>
    public interface IHistory
    {
        HistoryItem CurrentHistory { get; }
        bool IsPreviousAvailable { get; }
        int NumberOfDisplayedSteps { get; set; }
        string StorageData { get; set; }
        void Add(HistoryItem item);
        void Add(HistoryItem item, bool checkPersistence);
        HistoryItem SetPreviousToCurrent();
        bool EatHistory(EZStepLocation location);
        void LoadHistory();
        void StoreHistory();
    }
}
