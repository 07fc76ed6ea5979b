/*
 * Holds the string keys of the use-case events. Each value is the namespace-qualified name of its
 * member.
 */
namespace Intuit.Dalvevik.Wte.UseCase
{
    /// <summary>
    /// Keys of the events published on UseCaseMeditor.EventMediator.
    /// </summary>
    public static class UseCaseEvents
    {
        public const string Progress = "Intuit.Dalvevik.Wte.UseCase.UseCaseEvents.Progress";
        /// <summary>
        /// Published with ZoomLevelChangeEventArgs, which carries the new zoom level.
        /// </summary>
        public const string ZoomLevelChanged = "Intuit.Dalvevik.Wte.UseCase.UseCaseEvents.ZoomLevelChanged";
        public const string UpgradeScreenStatusChangedEvent = "Intuit.Dalvevik.Wte.UseCase.UseCaseEvents.UpgradeScreenStatusChangedEvent";
    }
}
