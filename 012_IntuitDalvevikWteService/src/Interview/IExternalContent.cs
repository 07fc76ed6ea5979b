namespace Intuit.Dalvevik.Wte.Service.Interview
{
    /// <summary>
    /// The engine's manager of external (web) content shown inside interview screens.
    /// </summary>
    public interface IExternalContent
    {
    }
}
