using System;
using System.Text.RegularExpressions;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    /// <summary>
    /// SpecificGroupTemplateFilter class used to select the templates whose id matches
    /// the given partial template id pattern (case-insensitive).
    /// </summary>
    public class SpecificGroupTemplateFilter : IGroupTemplateFilter
    {
        /// <summary>
        /// Partial template ID
        /// </summary>
        private Regex myRegExp;
        /// <summary>
        /// Creates the filter from the given partial template id pattern.
        /// </summary>
        public SpecificGroupTemplateFilter(string partialTemplateId)
        {
            // A null or empty pattern leaves the regex unset, and the filter then rejects every
            // template.
            if (!string.IsNullOrEmpty(partialTemplateId))
            {
                // The text is used as a regular expression, not literal text. It matches anywhere
                // in the id unless anchored.
                myRegExp = new Regex(partialTemplateId, RegexOptions.IgnoreCase);
            }
        }

        /// <summary>
        /// Filters the template.
        /// </summary>
        /// <param name="template">The template.</param>
        /// <returns>True or false based on the filter predicate output.</returns>
        public bool FilterTemplate(GroupTemplate template)
        {
            if (template == null)
            {
                throw new ArgumentNullException("template");
            }

            if ((myRegExp != null) && myRegExp.IsMatch(template.Id))
            {
                return true;
            }

            return false;
        }
    }
}
