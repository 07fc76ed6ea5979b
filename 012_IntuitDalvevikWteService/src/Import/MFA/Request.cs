/*
 * Maps an OFX document onto classes for XmlSerializer. It keeps the multi-factor sign-on elements
 * and a 1099 tax request, and lets other sign-on elements pass through unmapped. The request side
 * carries MFACHALLENGERQ with questions and answers; the response side reuses the MFACHALLENGE
 * class of the Response namespace.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Intuit.Dalvevik.Wte.Service.Import.MFA.Request
{
    /// <summary>
    /// An OFX document as far as the multi-factor sign-on needs it: the sign-on request with the
    /// challenge answers, the sign-on response with the challenge, and the 1099 request.
    /// </summary>
    [XmlRoot("OFX")]
    public class OFX
    {
        /// <summary>
        /// No attribute renames these properties, so each property name is also its element name.
        /// </summary>
        public SIGNONMSGSRQV1 SIGNONMSGSRQV1 { get; set; }
        public SIGNONMSGSRSV1 SIGNONMSGSRSV1 { get; set; }
        public TAX1099MSGSRQV1 TAX1099MSGSRQV1 { get; set; }
    }

    public class SIGNONMSGSRQV1
    {
        /// <summary>
        /// XmlAnyElement collects every child element that no property maps, so that content is
        /// kept on read and written back on serialize.
        /// </summary>
        [XmlAnyElement]
        public System.Xml.XmlElement[] Other { get; set; }
        public MFACHALLENGERQ MFACHALLENGERQ { get; set; }
    }

    public class SIGNONMSGSRSV1
    {
        [XmlAnyElement]
        public System.Xml.XmlElement[] Other { get; set; }
        public Response.MFACHALLENGE MFACHALLENGE { get; set; }
    }

    public class MFACHALLENGERQ
    {
        public string MFASESSION { get; set; }
        public MFAQUESTIONS MFAQUESTIONS { get; set; }
    }

    public class MFAQUESTIONS
    {
        /// <summary>
        /// Writes each question as a repeated MFAQUESTION element directly under MFAQUESTIONS, with
        /// no wrapper element for the list.
        /// </summary>
        [XmlElement("MFAQUESTION")]
        public List<MFAQUESTION> MFAQUESTIONLIST { get; set; }
    }

    public class MFAQUESTION
    {
        public string AUTHFIELDID { get; set; }
        public string QUESTION { get; set; }
        public string ANSWER { get; set; }
    }

    public class TAX1099MSGSRQV1
    {
        public TAX1099TRNRQ TAX1099TRNRQ { get; set; }
    }

    public class TAX1099TRNRQ
    {
        public string TRNUID { get; set; }
        public TAX1099RQ TAX1099RQ { get; set; }
    }

    public class TAX1099RQ
    {
        public string TAXYEAR { get; set; }
    }
}
