/*
 * Wires the "downloadstate" script action to the state picker's purchase dialog through the
 * IGenericActions registry resolved from Ioc. The constructor registers the handler and Release
 * removes it by the same key. When no registry is resolved, both do nothing.
 */
using System.Collections.Generic;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.EasyStep.States;
using Intuit.Dalvevik.Wte.Service.Outline;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.GenericActions.Button
{
    /// <summary>
    /// Registers "downloadstate", which opens the state purchase and download dialog with the
    /// predicted states of the return.
    /// </summary>
    public class DownloadStateGenericButton
    {
        private const string kDownloadStateVal = "downloadstate";

        public DownloadStateGenericButton()
        {
            IGenericActions actions = Ioc.TryResolve<IGenericActions>();
            if (actions != null)
                actions.AddButtonHandler(kDownloadStateVal, DownloadStateButtonHandler);
        }

        public void Release()
        {
            IGenericActions actions = Ioc.TryResolve<IGenericActions>();
            if (actions != null)
                actions.RemoveButtonHandler(kDownloadStateVal);
        }

        /// <summary>
        /// Ignores the control id and the key-value pairs. A new view model is built on each click,
        /// and the handler always returns an empty string.
        /// </summary>
        public string DownloadStateButtonHandler(int id, Dictionary<string, string> kvp)
        {
            new PickStateViewModel().InvokePurchaseDialog();
            return string.Empty;
        }
    }
}
