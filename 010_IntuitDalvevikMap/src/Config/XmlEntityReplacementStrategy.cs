using System;
using System.ComponentModel;

namespace Intuit.Dalvevik.Map.Config
{
    /// <summary>
    /// This strategy transforms "&" into "&amp;" and reciprocally.
    /// </summary>
    [Localizable(false)]
    public class XmlEntityReplacementStrategy : IConfigurationProcessorStrategy
    {
        #region IConfigurationProcessorStrategy Members

        /// <summary>
        /// Escapes '&amp;' when reading so the evaluator can parse the value as XML. Order matters:
        /// this strategy must run before EvaluatingStrategy.
        /// </summary>
        public object LoadingEntry(string key, object input)
        {
            string inputStr = input as string;
            if (inputStr != null)
                return inputStr.Replace("&", "&amp;");
            // Non-string input becomes an empty string, not null.
            return string.Empty;
        }

        public object StoringEntry(string key, object input)
        {
            string inputStr = input as string;
            // Reverses the load step. A literal "&amp;" the user intended to keep is also
            // collapsed.
            if (inputStr != null)
                return inputStr.Replace("&amp;", "&");
            return string.Empty;
        }

        #endregion
    }
}
