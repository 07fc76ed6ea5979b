/*
 * Holds the fixed string names that identify configuration modules and their entries for the local
 * adapter, style sheet and WinForms areas. The top-level fields are module names, each a dotted
 * name ending in "-1", and the nested static classes group entry names by area. The class only
 * supplies names: no configuration is read or parsed here, so every value's meaning and unit is
 * decided by the code that looks it up.
 */
using System.Diagnostics.CodeAnalysis;

namespace Intuit.Dalvevik.Wte.Kernel {
    //
    // ConfigurationStrings
    //
    // This class defines the strings that are used to describe the configuration entries for
    // the various _solution_ concepts within the WTE.
    //
    public static class ConfigurationStrings {

        /// <summary>
        /// Kept as static readonly rather than const, so assemblies that reference it read the
        /// value at run time instead of compiling the literal into themselves; the attribute
        /// silences the analyzer rule that asks for const.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1802:UseLiteralsWhereAppropriate")]
        public static readonly string LocalAdapterConfigurationModuleName = "Intuit.Dalvevik.Wte.Kernel.LocalAdapter-1";

        [SuppressMessage("Microsoft.Performance", "CA1802:UseLiteralsWhereAppropriate")]
        public static readonly string WinFormsConfigurationModuleName = "Intuit.Dalvevik.Wte.Kernel.WinForms-1";

        [SuppressMessage("Microsoft.Performance", "CA1802:UseLiteralsWhereAppropriate")]
        public static readonly string LogicConfigurationModuleName = "Intuit.Dalvevik.Wte.Kernel.Logic-1";

        [SuppressMessage("Microsoft.Performance", "CA1802:UseLiteralsWhereAppropriate")]
        public static readonly string ResourceLocationModuleName = "Intuit.Dalvevik.Wte.Kernel.Resource-1";

        /// <summary>
        /// Exposes its names as get-only properties, and each getter returns the same literal on
        /// every call. Three of them carry the full dotted prefix, while TpeContentFileName and
        /// SupportTpeBackgroundCalcs are bare names with no prefix.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
        public static class LocalAdapter {

            public static string CateViewContentPathEntryId {
                get {
                    return "Intuit.Dalvevik.Wte.Kernel.LocalAdapter.ContentAggregation.ViewContentPath";
                }
            }

            public static string CateStyleSheetPath {
                get {
                    return "Intuit.Dalvevik.Wte.Kernel.LocalAdapter.ContentAggregation.CateStyleSheetPath";
                }
            }

            public static string CateControlTemplatePath {
                get {
                    return "Intuit.Dalvevik.Wte.Kernel.LocalAdapter.ContentAggregation.CateControlTemplatePath";
                }
            }

            public static string TpeContentFileName {
                get {
                    return "TpeContentFileName";
                }
            }

            public static string SupportTpeBackgroundCalcs {
                get {
                    return "SupportTpeBackgroundCalcs";
                }
            }
        }

        /// <summary>
        /// Its entry id sits under the WinForms.ContentAggregation prefix rather than one of its
        /// own. StyleSheetFileNameElementName holds only the short element name "FileName", not a
        /// dotted id.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
        public static class StyleSheet {

            [SuppressMessage("Microsoft.Performance", "CA1802:UseLiteralsWhereAppropriate")]
            public static readonly string StyleSheetEntryId = "Intuit.Dalvevik.Wte.Kernel.WinForms.ContentAggregation.StyleSheet";

            [SuppressMessage("Microsoft.Performance", "CA1802:UseLiteralsWhereAppropriate")]
            public static readonly string StyleSheetFileNameElementName = "FileName";                      
        }

        /// <summary>
        /// Pairs the MetaTypes entry id with the short element name "MetaType", and adds three
        /// validation-message entry ids that share the same dotted prefix.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
        public static class WinForms {

            [SuppressMessage("Microsoft.Performance", "CA1802:UseLiteralsWhereAppropriate")]
            public static readonly string MetaTypesEntryName = "Intuit.Dalvevik.Wte.Kernel.WinForms.ContentAggregation.MetaTypes";

            [SuppressMessage("Microsoft.Performance", "CA1802:UseLiteralsWhereAppropriate")]
            public static readonly string XmlCriteriaElementName = "MetaType";

            [SuppressMessage("Microsoft.Performance", "CA1802:UseLiteralsWhereAppropriate")]
            public static readonly string ValidationMessageDisplaySecondsEntryName = "Intuit.Dalvevik.Wte.Kernel.WinForms.ContentAggregation.ValidationMessageDisplaySeconds";

            [SuppressMessage("Microsoft.Performance", "CA1802:UseLiteralsWhereAppropriate")]
            public static readonly string ValidationMessagePixelOffsetXEntryName = "Intuit.Dalvevik.Wte.Kernel.WinForms.ContentAggregation.ValidationMessagePixelOffsetX";

            [SuppressMessage("Microsoft.Performance", "CA1802:UseLiteralsWhereAppropriate")]
            public static readonly string ValidationMessagePixelOffsetYEntryName = "Intuit.Dalvevik.Wte.Kernel.WinForms.ContentAggregation.ValidationMessagePixelOffsetY";
        }
    }
}
