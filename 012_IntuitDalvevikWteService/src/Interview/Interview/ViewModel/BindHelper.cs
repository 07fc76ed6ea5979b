namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel
{
    /// <summary>
    /// Packs the id of a painted command (a hyperlink kind, an engine button's control id) and its
    /// value (a URL, a button text) into one command parameter, and takes them apart again.
    /// </summary>
    public static class BindHelper
    {
        private const char Separator = '|';

        public static string GetParameter(string id, string value)
        {
            return (id ?? string.Empty) + Separator + (value ?? string.Empty);
        }

        public static string GetParameter(int id, string value)
        {
            return GetParameter(id.ToString(System.Globalization.CultureInfo.InvariantCulture), value);
        }

        /// <summary>The id part of a parameter; the whole text when it has no value part.</summary>
        public static string GetIdString(string parameter)
        {
            int at = parameter.IndexOf(Separator);
            return at < 0 ? parameter : parameter.Substring(0, at);
        }

        /// <summary>The value part of a parameter; empty when it has none.</summary>
        public static string GetValue(string parameter)
        {
            int at = parameter.IndexOf(Separator);
            return at < 0 ? string.Empty : parameter.Substring(at + 1);
        }
    }
}
