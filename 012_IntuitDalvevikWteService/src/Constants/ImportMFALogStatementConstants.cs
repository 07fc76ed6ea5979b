/*
 * Log message texts for the import flow: answers to multi-factor authentication questions,
 * question counts, start and end markers around challenge requests and responses, transaction ids,
 * null checks on each piece of a challenge, FI login outcomes and the ReCaptcha step. The members
 * are internal constants with no behavior. Those holding {0} are composite format strings that
 * expect exactly one argument, and the rest are logged as they are. Being const, their values are
 * compiled into each calling site, so changing one needs that code rebuilt.
 */
namespace Intuit.Dalvevik.Wte.Service.Constants
{
    class ImportMFALogStatementConstants
    {
        //LOG COMMAND
        #region Import Log Messages
        #region MFA
        #region MFA Answers
        internal const string IMPORT_MFA_CHOICE_ANSWER = "Import.MutliFactorAuth.GetChoiceAnswerFromRadioButton";
        internal const string IMPORT_MFA_TEXT_ANSWER = "Import.MutliFactorAuth.GetTextAnswerFromTextBox";
        #endregion

        #region MFA Question Counts
        /// <summary>
        /// Each count message takes one argument through string.Format; a count of 3 gives a
        /// message ending in "Count: 3".
        /// </summary>
        internal const string TEXT_QUESTION_COUNT = "Import.MutliFactorAuth.TextQuestions.Count: {0}";
        internal const string CHOICE_QUESTION_COUNT = "Import.MutliFactorAuth.ChoiceQuestions.Count: {0}";
        internal const string CHOICE_QUESTION_CHOICE_COUNT = "Import.MutliFactorAuth.ChoiceQuestions.Choices.Count: {0}";
        #endregion

        #region MFA Challenge Request
        /// <summary>
        /// START and END bracket the challenge request, and the OFX.NULL text covers the case where
        /// the OFX part is null.
        /// </summary>
        internal const string MFACHALLENGE_REQUEST_START = "Import.MutliFactorAuth.MFAChallengeRequest.START";
        internal const string MFACHALLENGE_REQUEST_END = "Import.MutliFactorAuth.MFAChallengeRequest.END";
        internal const string MFACHALLENGE_REQUEST_OFX_NULL = "Import.MutliFactorAuth.MFAChallengeRequest.OFX.NULL";
        #endregion

        #region MFA Challenge Response
        /// <summary>
        /// The response markers end in "Start" and "End" while the request markers use upper case,
        /// so log searches must match each casing.
        /// </summary>
        internal const string MFACHALLENGE_RESPONSE_START = "Import.MutliFactorAuth.MFAChallengeResponse.Start";
        internal const string MFACHALLENGE_RESPONSE_END = "Import.MutliFactorAuth.MFAChallengeResponse.End";
        internal const string MFACHALLENGE_RESPONSE_OFX_NULL = "Import.MutliFactorAuth.MFAChallengeResponse.OFX.NULL";
        #endregion

        #region FI Import Logger

        /// <summary>
        /// Both take the id as their single format argument.
        /// </summary>
        internal const string FI_IMPORT_TRANSACTION_ID = "Import.TransactionId: {0}";
        internal const string FI_IMPORT_TPS_TRANSACTION_ID = "Import.TPSTransactionId: {0}";
        #endregion
        #region Null Checks
        /// <summary>
        /// One null-check text per level of the challenge structure, from challenge and session
        /// down to a single choice, so a log line shows which level was null.
        /// </summary>
        internal const string MFACHALLENGE_NULL = "Import.MutliFactorAuth.MFACHALLENGE.Null";
        internal const string MFASESSION_NULL = "Import.MutliFactorAuth.MfaSession.Null";
        internal const string MFAQUESTIONS_NULL = "Import.MutliFactorAuth.MfaQuestions.Null";
        internal const string CHOICEQUESTIONSLIST_NULL = "Import.MutliFactorAuth.ChoiceQuestionsList.Null";
        internal const string CHOICEQUESTIONSLIST_AUTHENTICATIONFIELDID_NULL = "Import.MutliFactorAuth.ChoiceQuestionsList.AuthenticationFieldId.Null";
        internal const string CHOICEQUESTIONSLIST_QUESTION_NULL = "Import.MutliFactorAuth.ChoiceQuestionsList.Question.Null";
        internal const string CHOICEQUESTIONSLIST_CHOICES_NULL = "Import.MutliFactorAuth.ChoiceQuestionsList.Choices.Null";
        internal const string CHOICEQUESTIONSLIST_CHOICE_NULL = "Import.MutliFactorAuth.ChoiceQuestionsList.Choice.Null";
        internal const string TEXTQUESTIONSLIST_NULL = "Import.MutliFactorAuth.TextQuestionsList.Null";
        internal const string TEXTQUESTIONSLIST_AUTHENTICATIONFIELDID_NULL = "Import.MutliFactorAuth.TextQuestionsList.AuthenticationFieldId.Null";
        internal const string TEXTQUESTIONSLIST_QUESTION_NULL = "Import.MutliFactorAuth.TextQuestionsList.Question.Null";
        #endregion
        #endregion

        #region FI Login
        internal const string FILOGIN_MFA_INVALIDOFX = "Import.FILogin.MFA.InvalidOFX";
        internal const string FILOGIN_MFA = "Import.FILogin.MFA";
        #endregion

        #region ReCaptcha
        internal const string FILOGIN_RECAPTCHA = "Import.FILogin.ReCaptcha";
        internal const string RECAPTCHA_CLOSE = "Import.Recaptcha.Close";
        /// <summary>
        /// Takes one argument, the crash status, placed after "Status: ".
        /// </summary>
        internal const string RECAPTCHA_WEBCONTROL_CRASHED = "Import.Recaptcha.WebControl.Crashed Status: {0}";
        internal const string RECAPTCHA_HANDLER = "Import.Recaptcha.Handler";
        internal const string RECAPTCHA_TOKEN_NULL = "Import.Recaptcha.Token.Null";
        internal const string RECAPTCHA_TOKEN = "Import.Recaptcha.Token";
        #endregion
        #endregion
    }
}
