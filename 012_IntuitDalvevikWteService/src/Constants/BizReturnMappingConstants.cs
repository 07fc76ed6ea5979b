/*
 * Holds a configuration entry key and the XPath that selects FormSetID elements under
 * FormSetIDList.
 */
namespace Intuit.Dalvevik.Wte.Service.Constants
{
    internal class BizReturnMappingConstants
    {
        public const string BizFormsetIDEntryKey = "Intuit.Dalvevik.Wte.UseCase.HomeBase.BizMCTtoFedMapping";
        public const string BizFormsetIdXml = "/FormSetIDList/FormSetID";
    }
}
