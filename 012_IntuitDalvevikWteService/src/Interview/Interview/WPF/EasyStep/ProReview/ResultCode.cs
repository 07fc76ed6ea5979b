namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.EasyStep.ProReview
{
    /// <summary>
    /// The result codes the review-report screens hand to the interview: back is kEPRC_Back, the
    /// screen's first and second buttons are kEPRC_Button1 and kEPRC_Button2 (see Outline.ResultCodes).
    /// </summary>
    public enum ResultCode
    {
        ProReviewReportBack = 1004,
        ProReviewReportContinue = 1007,
        ProReviewResetPassword = 1008
    }
}
