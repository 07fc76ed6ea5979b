/*
 * Records a Fuego topic preload time in milliseconds, as a string.
 */
namespace Intuit.Dalvevik.Wte.Service.Analytics.Replatforming
{
    public class PreLoadFuegoTopic : ApplicationMetrics
    {
        public string LoadTimeInMilliseconds { get; set; }
    }
}
