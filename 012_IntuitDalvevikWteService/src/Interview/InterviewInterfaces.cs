/*
 * Declares a control accessor that tests and runs named commands and calculator pastes, and an
 * interview accessor. It also declares a struct of string constants for the generic import steps:
 * map file paths, an endpoint key and entry ids.
 */
using System;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Wte.Service.Interview
{
    /// <summary>
    /// Access to a control that executes commands.
    /// </summary>
    public interface IControlAccessor
    {
        /// <summary>
        /// Exposes the same command, execute and calculator-paste members as the forms view control
        /// accessor, without that accessor's form position or lifecycle members.
        /// </summary>
        UserControl Control { get; }
        bool CanExecute(string command, EventArgs args);
        bool Execute(string command, EventArgs args);
        bool CalculatorPaste(bool execute, string pasteValue);
    }

    public interface IInterviewAccessor
    {
        IInterview Interview { get; }
    }
}

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.GenericActions.FuegoStep
{
    /// <summary>
    /// Map ids and entry ids of the generic import steps.
    /// </summary>
    public struct FuegoGenericStepConsts
    {
        /// <summary>
        /// Map ids are relative paths; each \\ in these literals is one backslash at run time, so
        /// the value reads easystep\EP_IMPORTFUEGO.xml.
        /// </summary>
        public const string kGenericStepFuegoImportMapId = "easystep\\EP_IMPORTFUEGO.xml";
        public const string kGenericStepImportMapId = "easystep\\EP_IMPORT.xml";
        /// <summary>
        /// Unlike its neighbours, this is a configuration key for an endpoint, not a map path or an
        /// entry id.
        /// </summary>
        public const string cryptoDocIdUrlKey = "Endpoint.ExtractDataFromCrypto";
        public const string kGenericStepFuegoUpgradeMapId = "easystep\\EP_UPGRADE_INTERVIEW.xml";
        public const string kGenericStepCryptoImportEntryId = "SelectCryptoSource";
        public const string kGenericStepW2ImportEntryId = "EnterEIN";
        public const string kGenericStepUploadFile = "GenericImportView";
        public const string kGenericStepImportStartEntryId = "ImportStart";
        public const string kGenericStepChekUpSellEntryId = "CheckUpSellRequired";
    }
}
