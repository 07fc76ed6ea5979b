namespace Intuit.Dalvevik.Wte.Service.Outline
{
    /// <summary>
    /// A search keyword and the outline topic it leads to.
    /// </summary>
    public class SearchItem
    {
        public SearchItem()
        {
        }

        public SearchItem(string description, OutlineItem item)
        {
            Description = description;
            Item = item;
        }

        public string Description { get; set; }

        public OutlineItem Item { get; set; }

        public override string ToString()
        {
            return Description;
        }
    }
}
