/*
 * Holds configuration key names for the access ticket settings and the document service realm id,
 * plus a case id length of eight.
 */
namespace Intuit.Dalvevik.Wte.Service.Constants
{
    internal class SendFileToFDPConstants
    {
        // AccessTicket Constants
        internal const string accessTicketAppId = "AccessTicket.AppId";
        /// <summary>
        /// This is the same key string as accessTicketAuthKey in FDPDocumentImport, so both names
        /// refer to one setting.
        /// </summary>
        internal const string accessTicketAuthKey = "AccessTicket.AuthKey";
        internal const string accessTicketUsername = "AccessTicket.Username";
        internal const string accessTicketPassword = "AccessTicket.Password";
        internal const string accessAudiences = "AccessTicket.Audiences";
        internal const string accessMaxLifeSeconds = "AccessTicket.MaxLifeSeconds";
        internal const string docServiceRealmId = "DocService.RealmId";

        //CaseId Constants
        internal const int caseIdLength = 8;
    }
}
