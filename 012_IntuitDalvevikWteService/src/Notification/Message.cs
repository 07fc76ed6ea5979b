using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Notification
{
    /// <summary>
    /// One notification as the notification service sends it (JSON) and the local file keeps it.
    /// A configuration notification carries a feature switch in miscPayload instead of a text to show.
    /// </summary>
    public class Message
    {
        public string ruleId { get; set; }

        public string version { get; set; }

        public string feature { get; set; }

        public bool configuration { get; set; }

        public string miscPayload { get; set; }

        public string title { get; set; }

        public string message { get; set; }

        public List<MessageButton> buttons { get; set; }

        public int displayStepNumber { get; set; }

        public int maxDisplayNumber { get; set; }

        public int localFeatureDisplayCount { get; set; }

        public bool IsNotificationSeen { get; set; }

        public string recievedDate { get; set; }
    }

    /// <summary>
    /// A button of a notification: its caption and the address it opens.
    /// </summary>
    public class MessageButton
    {
        public string name { get; set; }

        public string url { get; set; }
    }

    /// <summary>
    /// The body of the request for notifications: what the service selects them by.
    /// </summary>
    internal class RootObject
    {
        public string userId { get; set; }

        public string sku { get; set; }

        public string architecture { get; set; }

        public string release { get; set; }

        public string channel { get; set; }

        public string taxYear { get; set; }

        public string os { get; set; }

        public string platform { get; set; }

        public List<string> state { get; set; }

        public string product { get; set; }

        public bool ttaCustomer { get; set; }

        public bool amazonQuickenCustomer { get; set; }

        public List<string> experimentInfo { get; set; }
    }
}
