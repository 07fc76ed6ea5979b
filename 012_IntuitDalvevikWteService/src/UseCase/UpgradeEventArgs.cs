using System;
using Intuit.Dalvevik.Wte.Service.Entitlement;

namespace Intuit.Dalvevik.Wte.UseCase
{
    /// <summary>
    /// Asks for an upgrade to a higher edition (UpgradeToHigherSku), with the interview entry point
    /// the upgrade was asked from, when there is one.
    /// </summary>
    public class UpgradeEventArgs : EventArgs
    {
        public UpgradeEventArgs(VariantConst.EditionNames targetEdition) : this(targetEdition, null)
        {
        }

        public UpgradeEventArgs(VariantConst.EditionNames targetEdition, string entryPoint)
        {
            TargetEdition = targetEdition;
            EntryPoint = entryPoint;
        }

        public VariantConst.EditionNames TargetEdition { get; private set; }

        public string EntryPoint { get; private set; }
    }
}
