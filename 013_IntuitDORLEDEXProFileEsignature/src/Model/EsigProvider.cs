namespace Intuit.DORLEDEX.ProFile.Esignature.Model
{
    /// <summary>
    /// The e-signature providers a signing account can be linked with.
    /// </summary>
    public enum EsigProvider
    {
        DocuSign,
        AdobeSign
    }

    /// <summary>
    /// Whether the office's account is linked to the provider (bring your own account).
    /// </summary>
    public enum BYOAConnectionStatus
    {
        NotLinked,
        Linked
    }

    /// <summary>
    /// The feedback survey's answer; NotRated until the user picks one.
    /// </summary>
    public enum Rating
    {
        NotRated,
        ExtremelyUnlikely,
        Unlikely,
        Neutral,
        Likely,
        ExtremelyLikely
    }
}
