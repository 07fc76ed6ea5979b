using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Wte.Kernel.CoreDataModel.Data;
using Intuit.Dalvevik.Wte.Service.Interview.Screens;

namespace Intuit.Dalvevik.Wte.Service.Interview
{
    /// <summary>
    /// How the EasyStep interview is started.
    /// </summary>
    public enum EasyStepMode
    {
        Normal,
        Resume,
        Debug
    }

    /// <summary>
    /// Asks whether a form can be shown for the given value.
    /// </summary>
    public delegate bool TestValue(string value);

    /// <summary>
    /// The interview engine as the service layer drives it: EasyStep flow, the controls of the
    /// screen shown, and the EasyStep values and properties the scripts keep.
    /// </summary>
    public interface IInterview
    {
        event EventHandler<UpdateValuesEventArgs> UpdateValuesChanged;
        event EventHandler<GenericStepEventArgs> GenericStep;
        event EventHandler<TextValueEventArgs> TextValueChanged;
        event EventHandler<EventArgs> Start;
        event EventHandler<EventArgs> DestroyView;
        event EventHandler<NavigationChangeEventArgs> Navigated;
        event EventHandler<InterviewControlsEventArgs> CreateInterviewControls;
        event EventHandler<EasyStepViewEventArgs> ShowEasyStepView;

        void StartEasyStep(EasyStepMode mode);
        void SuspendEasyStep();
        void ResumeEasyStep();
        void JumpToEasyStep(string epMapId, string epPoint, string formSetId);
        void SetShowFormIfAvailableCallback(TestValue showFormCallback);
        void SetUserControlResultCode(int resultCode);
        void ExecuteQAHandlerCommand(int resultCode);
        void SetActiveContext(int controlId);
        void SetFormContext(string address, int fieldIndex, int elementIndex);
        void ButtonPush(int ControlId, string value);
        void PrintButtonPush(int ControlId, string value);
        string GenericButtonAction(int controlId, string action);
        void CheckboxPutState(int controlId, bool state);
        bool CheckboxGetState(int controlId);
        void ListPutSelection(int controlId, int selection);
        int ListGetSelection(int controlId);
        string TextGetValue(int controlId);
        void TextPushFinalValue(int controlId, string finalValue);
        void FiListPushValue(int controlId, string value);
        FieldContext GetFieldContext(int controlId);
        FormContext GetActiveFormContext();
        void SetApproximated(int controlId, bool state);
        string ErrorTipString(int controlId);
        ICollection<Cell> DynamicLookupGetRow(int controlId);
        string DynamicLookupGetRecordDesc(int controlId, int selectedIndex);
        bool DynamicLookupDeleteRecord(int controlId, int selectedIndex);
        void AddMcuiRecord(int controlId);
        void EditMcuiRecord(int controlId, int selectedIndex);
        void DeleteMcuiRecord(int controlId, int selectedIndex);
        void LandingTableVisit(int controlId, int index);
        string GetEasyStepProperty(string propertyName);
        void EasyStepAction(string id, string eventName);
        string GetEasyStepValue(string id);
        void SetEasyStepValue(string id, string value);
        IExternalContent ExternalContentManager { get; set; }
    }

    /// <summary>Values on the screen changed in the engine.</summary>
    public class UpdateValuesEventArgs : EventArgs
    {
        public ICollection<int> ControlIds { get; set; }
    }

    /// <summary>The interview reached a generic step.</summary>
    public class GenericStepEventArgs : EventArgs
    {
        public string Action { get; set; }
        public Dictionary<string, string> KeyValuePairs { get; set; }
    }

    /// <summary>A text control's value changed in the engine.</summary>
    public class TextValueEventArgs : EventArgs
    {
        public int ControlId { get; set; }
        public string Value { get; set; }
    }

    /// <summary>The interview moved to another screen.</summary>
    public class NavigationChangeEventArgs : EventArgs
    {
        public bool IsInterview { get; set; }
        public string Title { get; set; }
        public string LiveCommunityTags { get; set; }
    }

    /// <summary>A screen is to be painted.</summary>
    public class InterviewControlsEventArgs : EventArgs
    {
        public Screen Screen { get; set; }
    }

    /// <summary>The EasyStep view is to be shown or hidden.</summary>
    public class EasyStepViewEventArgs : EventArgs
    {
        public bool Show { get; set; }
    }

    /// <summary>
    /// The form and field the interview stands on.
    /// </summary>
    public class FormContext
    {
        public string Address { get; set; }
        public int FieldIndex { get; set; }
        public int ElementIndex { get; set; }
    }

    /// <summary>
    /// Error the legacy interview engine raises.
    /// </summary>
    [Serializable]
    public class LegacyErrorException : Exception
    {
        public LegacyErrorException()
        {
        }

        public LegacyErrorException(string message)
            : base(message)
        {
        }

        public LegacyErrorException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
