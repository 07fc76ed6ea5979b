namespace Intuit.Dalvevik.Wte.Service.Outline
{
    /// <summary>
    /// A place in the EasyStep interview: an entry point map and an entry point in it.
    /// </summary>
    public class EZStepLocation
    {
        public EZStepLocation()
        {
        }

        public EZStepLocation(string mapId, string entryId)
        {
            MapId = mapId;
            EntryId = entryId;
        }

        public string MapId { get; set; }

        public string EntryId { get; set; }
    }
}
