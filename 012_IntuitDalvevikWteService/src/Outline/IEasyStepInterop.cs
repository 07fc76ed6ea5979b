namespace Intuit.Dalvevik.Wte.Service.Outline
{
    /// <summary>
    /// What the EasyStep interview engine offers the service layer: its history, the topic list
    /// filter it calls, and the store for history and status in the return.
    /// </summary>
    public interface IEasyStepInterop
    {
        IHistory History { get; }

        IEasyStepStatus EasyStepStatus { get; }

        EasyStepFlow EasyStepFlow { get; set; }

        ITopicListFilter TopicListFilter { get; set; }

        string LoadHistory();

        void StoreHistory(string history);

        string LoadEZStatus();

        void StoreEZStatus(string status);

        void MarkItemAsDone(EZStepLocation location);

        void AutoSave(bool enable);
    }
}
