/*
 * Holds string keys for edit, forms and other actions, each value being the constant's own fully
 * qualified name. Because the mediators look subscribers up by messageKey.ToString(), one of these
 * strings can be passed directly as the message key. Being const, each value is copied into
 * calling assemblies at compile time, so changing one means rebuilding every user.
 */
namespace Intuit.Dalvevik.Map.Mediator
{
    public class Commands
    {
        /// <summary>
        /// Repeating namespace, class and member name in each value keeps these keys apart from
        /// keys built from other names.
        /// </summary>
        public const string EditUndo = "Intuit.Dalvevik.Map.Mediator.Commands.EditUndo";
        public const string EditCut = "Intuit.Dalvevik.Map.Mediator.Commands.EditCut";
        public const string EditCopy = "Intuit.Dalvevik.Map.Mediator.Commands.EditCopy";
        public const string EditPaste = "Intuit.Dalvevik.Map.Mediator.Commands.EditPaste";
        public const string EditOverride = "Intuit.Dalvevik.Map.Mediator.Commands.EditOverride";
        public const string EditIsCancelOverride = "Intuit.Dalvevik.Map.Mediator.Commands.EditIsCancelOverride";
        public const string EditIsUnmarkEstimated = "Intuit.Dalvevik.Map.Mediator.Commands.EditIsUnmarkEstimated";
        public const string EditEstimate = "Intuit.Dalvevik.Map.Mediator.Commands.EditEstimate";
        public const string EditItemize = "Intuit.Dalvevik.Map.Mediator.Commands.EditItemize";
        public const string EditSortTable = "Intuit.Dalvevik.Map.Mediator.Commands.EditSortTable";
        public const string EditDeleteTableRow = "Intuit.Dalvevik.Map.Mediator.Commands.EditDeleteTableRow";
        public const string EditInsertTableRow = "Intuit.Dalvevik.Map.Mediator.Commands.EditInsertTableRow";
        public const string FormsLink = "Intuit.Dalvevik.Map.Mediator.Commands.FormsLink";
        public const string FormsQuickZoom = "Intuit.Dalvevik.Map.Mediator.Commands.FormsQuickZoom";
        public const string FormsSelectLine = "Intuit.Dalvevik.Map.Mediator.Commands.FormsSelectLine";
        public const string FormsErrors = "Intuit.Dalvevik.Map.Mediator.Commands.FormsErrors";
        public const string FormsNextError = "Intuit.Dalvevik.Map.Mediator.Commands.FormsNextError";
        public const string FormsPreviousError = "Intuit.Dalvevik.Map.Mediator.Commands.FormsPreviousError";
        /// <summary>
        /// Keys outside the Edit and Forms groups follow the same full-name format.
        /// </summary>
        public const string EasyStepGuideMe = "Intuit.Dalvevik.Map.Mediator.Commands.EasyStepGuideMe";
        public const string CalculatorPaste = "Intuit.Dalvevik.Map.Mediator.Commands.CalculatorPaste";
        public const string MoreAboutThisScreen = "Intuit.Dalvevik.Map.Mediator.Commands.MoreAboutThisScreen";
    }
}
