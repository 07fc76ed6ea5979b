/*
 * Holds the A/B test form name, its login field name and three other field names, the field value
 * X, and the OII logger tag.
 */
namespace Intuit.Dalvevik.Wte.Service.Constants
{
    internal class OIIConstants
    {
        internal const string ABTestFormName = "FABTEST";
        internal const string LoginFieldName = "LOGIN";
        internal const string DivAFieldName = "DIVA";
        internal const string IntAFieldName = "INTA";
        internal const string IntBFieldName = "INTB";
        internal const string XMarkFieldValue = "X";
        
        internal const string LOGGER_TAG_OII = "OII";
    }
}
