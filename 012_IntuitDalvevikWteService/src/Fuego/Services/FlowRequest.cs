/*
 * Plain data holder for a flow request: topic, profile, context and data JSON, screen identifier
 * and outcome, all settable strings with no behavior.
 */
namespace Intuit.Dalvevik.Wte.Service.Fuego.Services
{
    public class FlowRequest
    {   
        public string Topic { get; set; }
        public string Profile { get; set; }
        public string ContextJson { get; set; }
        public string DataJson { get; set; }
        public string ScreenID { get; set; }
        public string OutCome { get; set; }
    }
}
