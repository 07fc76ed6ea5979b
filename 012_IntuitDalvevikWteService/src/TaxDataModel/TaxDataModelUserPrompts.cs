namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    /// <summary>
    /// The texts of the tax data model's prompts to the user.
    /// </summary>
    internal static class TaxDataModelUserPrompts
    {
        /// <summary>Warning before a return copy is removed; {0} is the name of its form set.</summary>
        internal const string RemoveGroupCopyWarning = "Removing {0} deletes all of the information you entered in it.";

        internal const string RemoveGroupCopyPrompt = "Do you want to remove it?";
    }
}
