using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Outline
{
    /// <summary>
    /// One line of the tax outline (a category or a topic) as the interview engine hands it out.
    /// </summary>
    public class OutlineItem
    {
        public OutlineItem()
        {
            Signature = new List<byte>();
            Description = string.Empty;
            CategoryName = string.Empty;
            Identifier = string.Empty;
        }

        /// <summary>Position of the item in the outline.</summary>
        public int Index { get; set; }

        /// <summary>Text of the topic.</summary>
        public string Description { get; set; }

        /// <summary>Name of the main topic (tab) the item belongs to.</summary>
        public string CategoryName { get; set; }

        /// <summary>Name the item is known by in metrics.</summary>
        public string Identifier { get; set; }

        /// <summary>True for a main topic, false for a topic under it.</summary>
        public bool IsCategory { get; set; }

        /// <summary>True for the main topic that is active.</summary>
        public bool ActiveState { get; set; }

        /// <summary>True for the item the interview stands at.</summary>
        public bool CurrentItem { get; set; }

        /// <summary>True once the user has finished the topic.</summary>
        public bool MarkedAsDone { get; set; }

        /// <summary>Depth at which the item is shown in the topic tree.</summary>
        public int VisualDepth { get; set; }

        /// <summary>Engine key of the item, handed back to activate it.</summary>
        public ICollection<byte> Signature { get; set; }
    }
}
