using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Forms
{
    /// <summary>
    /// Which forms of the return are not final yet, and when the forms availability files say they
    /// can be printed and e-filed.
    /// </summary>
    public interface IFormsAvailability
    {
        string RequestAvailabilityDate(string formset, string form, Availability.AvailabilityDate typeOfDate, bool allowDownload);
        bool AnyNonFinalFormsOfType(FormsTest type);
        List<FormsAvailableInfo> GetFormsAvailabilityDisplayInfo(bool allowDownload);
        string GetFormsAvailabilityNotification();
        bool FileExistsForFormset(string formset);
        bool FormsWithinExpectedDateRange();
        bool AreAllNonFinalFormsAvailable(bool fedOnly);
        bool IsStateAvailable(string formset);
    }

    /// <summary>
    /// The engine's side of forms availability.
    /// </summary>
    public interface IFormsAvailabilityInterop
    {
        List<NonFinalFormInfo> PersistedNonFinalForms { get; set; }
        bool IsEFChecked();
        bool HasHardStop();
    }

    /// <summary>
    /// The kinds of forms that the not-final checks look at.
    /// </summary>
    public enum FormsTest
    {
        Unknown,
        All,
        FedForm,
        State,
        FedNonFinalForm,
        StateNonFinalForm,
        FEDERAL_ONLY,
        STATE_ONLY,
        ALL_NOT_FINAL
    }

    /// <summary>
    /// A form that is not final yet, as the forms availability screen lists it.
    /// </summary>
    public class FormsAvailableInfo
    {
        public FormsAvailableInfo(string formSetName, string formName, string description, string status, string printDate, string efileDate)
        {
            FormSetName = formSetName;
            FormName = formName;
            Description = description;
            Status = status;
            PrintDate = printDate;
            EfileDate = efileDate;
        }

        public string FormSetName { get; private set; }
        public string FormName { get; private set; }
        public string Description { get; private set; }
        public string Status { get; private set; }
        public string PrintDate { get; private set; }
        public string EfileDate { get; private set; }
    }
}

namespace Intuit.Dalvevik.Wte.Service.Forms.Availability
{
    public enum AvailabilityDate
    {
        ActualEfileDate,
        ActualPrintDate,
        PlannedEfileDate,
        PlannedPrintDate
    }
}
