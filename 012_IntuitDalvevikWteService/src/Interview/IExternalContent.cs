namespace Intuit.Dalvevik.Wte.Service.Interview
{
    /// <summary>
    /// The engine's manager of external (web) content shown inside interview screens.
    /// </summary>
    public interface IExternalContent
    {
    }

    /// <summary>
    /// A control that shows one piece of external content: which system and file it comes from,
    /// and the content itself.
    /// </summary>
    public interface IExternalContentUserControl
    {
        string SystemName { get; set; }
        string FileName { get; set; }
        string Content { get; set; }
        void InitializeControl();
    }
}
