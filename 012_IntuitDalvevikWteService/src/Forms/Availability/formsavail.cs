/*
 * Maps a form set's forms availability XML onto classes for XmlSerializer, nested as formsavail,
 * platform, product, formset and then the form elements. Each FormItem keeps its dates as raw
 * attribute strings and parses them only when a property is read. A date that is missing or does
 * not parse reads as the current time. The HasActual properties tell a real actual date apart from
 * that fallback.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Intuit.Dalvevik.Wte.Service.Forms.Availability
{
    /// <summary>
    /// The forms availability file of one form set: when each of its forms can be printed and
    /// e-filed.
    /// </summary>
    [XmlRoot("formsavail")]
    public class formsavail
    {
        [XmlAttribute]
        public string timestamp { get; set; }

        [XmlElement]
        public platform platform { get; set; }
    }

    public class platform
    {
        [XmlAttribute]
        public string type { get; set; }

        [XmlElement]
        public product product { get; set; }
    }

    public class product
    {
        [XmlAttribute]
        public string type { get; set; }

        [XmlElement]
        public formset formset { get; set; }
    }

    public class formset
    {
        [XmlAttribute]
        public string formsetid { get; set; }

        [XmlAttribute]
        public string formsetactualprintdate { get; set; }

        /// <summary>
        /// With XmlElement, the form elements sit directly under formset and are not wrapped in a
        /// list element.
        /// </summary>
        [XmlElement("form")]
        public List<FormItem> formList { get; set; }
    }

    /// <summary>
    /// One form of the file. A planned date that is missing reads as now.
    /// </summary>
    [XmlType("form")]
    public class FormItem
    {
        [XmlAttribute]
        public string formid { get; set; }

        [XmlAttribute]
        public bool efilable { get; set; }

        /// <summary>
        /// XmlSerializer sets this when the efilable attribute is present, and writes efilable only
        /// while it is true, so an absent attribute can be told apart from false.
        /// </summary>
        [XmlIgnore]
        public bool efilableSpecified { get; set; }

        [XmlAttribute]
        public bool printable { get; set; }

        [XmlIgnore]
        public bool printableSpecified { get; set; }

        [XmlAttribute]
        public string formactualefiledate { get; set; }

        [XmlAttribute]
        public string formactualprintdate { get; set; }

        [XmlAttribute]
        public string formplannedefiledate { get; set; }

        [XmlAttribute]
        public string formplannedprintdate { get; set; }

        public bool HasActualEFDate
        {
            get { return Parse(formactualefiledate).HasValue; }
        }

        public bool HasActualPrintDate
        {
            get { return Parse(formactualprintdate).HasValue; }
        }

        /// <summary>
        /// DateTime.Now is read again on every call without a date, so two reads can differ; check
        /// HasActualEFDate before trusting this value.
        /// </summary>
        public DateTime EFDateTime
        {
            get { return Parse(formactualefiledate) ?? DateTime.Now; }
        }

        public DateTime PrintDate
        {
            get { return Parse(formactualprintdate) ?? DateTime.Now; }
        }

        public DateTime PlannedEFDateTime
        {
            get { return Parse(formplannedefiledate) ?? DateTime.Now; }
        }

        public DateTime PlannedPrintDateTime
        {
            get { return Parse(formplannedprintdate) ?? DateTime.Now; }
        }

        private static DateTime? Parse(string date)
        {
            DateTime parsed;
            // DateTime.TryParse uses the current culture and returns false for null or text it
            // cannot read, so both give null; for example, "soon" yields null and then Now in the
            // callers.
            return DateTime.TryParse(date, out parsed) ? parsed : (DateTime?)null;
        }
    }
}
