/*
 * Reads an institution's multi-factor challenge with XmlSerializer, mapping the upper-case OFX
 * elements onto named properties. A challenge holds a session and two lists of questions, and a
 * choice question is a text question plus its choices.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Intuit.Dalvevik.Wte.Service.Import.MFA.Response
{
    /// <summary>
    /// The institution's multi-factor challenge: a session and the questions to answer.
    /// </summary>
    public class MFACHALLENGE
    {
        [XmlElement("MFASESSION")]
        public string MfaSession { get; set; }

        [XmlElement("MFAQUESTIONS")]
        public MfaQuestions MfaQuestions { get; set; }
    }

    public class MfaQuestions
    {
        /// <summary>
        /// CHOICEQUESTION and TEXTQUESTION elements each go into their own list, so their order
        /// relative to each other is lost.
        /// </summary>
        [XmlElement("CHOICEQUESTION")]
        public List<ChoiceQuestions> ChoiceQuestionsList { get; set; }

        [XmlElement("TEXTQUESTION")]
        public List<TextQuestions> TextQuestionsList { get; set; }
    }

    public class TextQuestions
    {
        [XmlElement("AUTHFIELDID")]
        public string AuthenticationFieldId { get; set; }

        [XmlElement("QUESTION")]
        public string Question { get; set; }

        /// <summary>The user's answer, sent back with the request.</summary>
        [XmlIgnore]
        public string Answer { get; set; }
    }

    public class ChoiceQuestions : TextQuestions
    {
        [XmlElement("CHOICE")]
        public List<string> Choices { get; set; }
    }
}
