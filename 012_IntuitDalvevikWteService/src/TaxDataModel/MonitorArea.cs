using Intuit.Dalvevik.Tax.SafeCoding;
using Intuit.Dalvevik.Wte.Kernel.Persistence;
using Intuit.Dalvevik.Wte.Kernel.Persistence.TaxData.Monitor;
using Intuit.Dalvevik.Wte.Kernel.Log;
using Intuit.Dalvevik.Wte.Kernel.Persistence.UI;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    /// <summary>
    /// Fed is 0, and three state slots follow. There is no slot for a fourth state.
    /// </summary>
    public enum MonitorArea
    {
        Fed,
        State1,
        State2,
        State3,
    };
}
