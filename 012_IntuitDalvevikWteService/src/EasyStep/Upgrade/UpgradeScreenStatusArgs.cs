/*
 * Event arguments carrying a single settable flag, IsUpgradeScreen, for handlers.
 */
using System;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.Upgrade
{
    public class UpgradeScreenStatusArgs : EventArgs
    {
        public bool IsUpgradeScreen { get; set; }
    }
}
