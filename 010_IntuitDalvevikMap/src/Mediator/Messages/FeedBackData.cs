namespace Intuit.Dalvevik.Map.Mediator.Messages
{
    /// <summary>
    /// A metrics record of a feedback answer: the comments typed, the button chosen and the flow it came from.
    /// </summary>
    public class FeedBackData
    {
        public string Comments { get; set; }
        public string FeedBackAction { get; set; }
        public string FeedBackFlow { get; set; }
    }
}
