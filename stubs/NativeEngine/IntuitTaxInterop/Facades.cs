// Stand-in for the native engine's IntuitTaxInterop facades: no engine is loaded here, so each Instance() has no engine object to hand out (null).
namespace IntuitTaxInterop
{
    /// <summary>
    /// The engine's print service (forms to PDF, printers).
    /// </summary>
    public static class Print
    {
        public static dynamic Instance()
        {
            return null;
        }
    }

    /// <summary>
    /// The engine's tax data sources (where a field's value came from).
    /// </summary>
    public static class TaxData
    {
        public static dynamic Instance()
        {
            return null;
        }
    }

    /// <summary>
    /// The engine's forms (which form to show, tax history).
    /// </summary>
    public static class Forms
    {
        public static dynamic Instance()
        {
            return null;
        }
    }
}
