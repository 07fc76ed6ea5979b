
/*
 * Plain data holder for an import flow step, error flag and tid; unlike its siblings it has no
 * metrics base class.
 */
namespace Intuit.Dalvevik.Wte.Service.Analytics.Import
{
    public class ImportTTOToTTD
    {
        public string Flow { get; set; }
        public string Step { get; set; }
        public bool Error { get; set; }
        public string Tid { get; set; }
    }
}
