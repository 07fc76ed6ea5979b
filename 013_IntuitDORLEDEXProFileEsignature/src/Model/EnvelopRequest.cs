using System.Collections.Generic;

namespace Intuit.DORLEDEX.ProFile.Esignature.Model
{
    /// <summary>
    /// What the host hands over to request signatures: the return, its signers and the documents
    /// (file paths separated by semicolons).
    /// </summary>
    public class EnvelopRequest
    {
        public List<Recipient> Recipients { get; set; }
        public string Documents { get; set; }
        public ReturnInfo ReturnDetail { get; set; }
    }

    public class Recipient
    {
        public string Name { get; set; }
        public string Email { get; set; }
    }

    /// <summary>
    /// The tax return the envelope belongs to.
    /// </summary>
    public class ReturnInfo
    {
        public string Module { get; set; }
    }
}
