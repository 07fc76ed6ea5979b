namespace Intuit.Dalvevik.Wte.Service.EasyStep.FormsAvailable
{
    /// <summary>
    /// The result codes that the forms availability screen hands to the interview, kept apart from
    /// the interview's own result codes.
    /// </summary>
    public enum UserControlResultCodes
    {
        Continue = 4001,
        Update,
        Quit
    }
}
