/*
 * The federal area plus three state slots, valued 0 through 3 in declaration order.
 */
using Intuit.Dalvevik.Wte.Kernel.Persistence;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    public enum MonitorArea
    {
        Federal,
        State1,
        State2,
        State3,
    };
}
