namespace Intuit.Dalvevik.Wte.Service.Import
{
    /// <summary>
    /// The import process as one use case: the id its progress is shown and closed under.
    /// </summary>
    public static class ImportProcessUseCase
    {
        public const string ImportProcessId = "Import";
    }
}
