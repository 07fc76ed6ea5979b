// Stand-in for the native EasyStep engine's interop (IntuitTaxInterop.EasyStep), a host that can't be had: one step history and one status for the session, whose stored forms it keeps in memory, and the flow and topic list filter it is handed; it has no file to save and no outline to mark.
using Intuit.Dalvevik.Wte.Service.Outline;

namespace IntuitTaxInterop
{
    public class EasyStep : IEasyStepInterop
    {
        private static EasyStep sInstance;
        private IHistory myHistory;
        private IEasyStepStatus myStatus;
        private string myStoredHistory;
        private string myStoredStatus;

        public static IEasyStepInterop Instance()
        {
            return sInstance ?? (sInstance = new EasyStep());
        }

        public IHistory History
        {
            get { return myHistory ?? (myHistory = new History()); }
        }

        public IEasyStepStatus EasyStepStatus
        {
            get { return myStatus ?? (myStatus = new EasyStepStatus()); }
        }

        public EasyStepFlow EasyStepFlow { get; set; }
        public ITopicListFilter TopicListFilter { get; set; }

        public string LoadHistory() { return myStoredHistory; }
        public void StoreHistory(string history) { myStoredHistory = history; }
        public string LoadEZStatus() { return myStoredStatus; }
        public void StoreEZStatus(string status) { myStoredStatus = status; }
        public void MarkItemAsDone(EZStepLocation location) { }
        public void AutoSave(bool enable) { }
    }
}
