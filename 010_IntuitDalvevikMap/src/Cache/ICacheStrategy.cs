namespace Intuit.Dalvevik.Map.Cache
{
    /// <summary>
    /// Where the cache keeps its objects, by id.
    /// </summary>
    public interface ICacheStrategy
    {
        object this[string objId] { get; set; }

        void Remove(string objId);
    }
}
