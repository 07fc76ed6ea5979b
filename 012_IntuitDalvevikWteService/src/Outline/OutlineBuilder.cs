namespace Intuit.Dalvevik.Wte.Service.Outline
{
    using Intuit.Dalvevik.Wte.Service.TaxDataModel;

    /// <summary>
    /// This class provides outline management services to the 
    /// WTE Service at application setup / runtime creation.
    /// </summary>
    public class OutlineBuilder : IOutlineBuilder
    {
        /// <summary>
        /// fsid is passed straight to StateTopicListBuilder.BuildTopicList.
        /// </summary>
        public void AddStateTopics(string fsid)
        {
            // 1. Add Run-Time object state specific Topics
            // Runtime level
            StateTopicListBuilder builder = new StateTopicListBuilder();
            builder.BuildTopicList(fsid);
        }
    }
}
