namespace Intuit.Dalvevik.Wte.Service.Outline
{
    /// <summary>
    /// Adds the topics of a state form set to the outline.
    /// </summary>
    public interface IOutlineBuilder
    {
        void AddStateTopics(string fsid);
    }
}
