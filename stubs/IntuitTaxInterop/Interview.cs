// Stand-in for the native interview engine's interop (IntuitTaxInterop.Interview), a host that can't be had: keeps EasyStep values, raises no events.
using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Wte.Kernel.CoreDataModel.Data;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.Interview.Screens;

namespace IntuitTaxInterop
{
    public class Interview : IInterview
    {
        private static Interview sInstance;
        private readonly Dictionary<string, string> myValues = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public static IInterview Instance()
        {
            return sInstance ?? (sInstance = new Interview());
        }

        public event EventHandler<UpdateValuesEventArgs> UpdateValuesChanged = delegate { };
        public event EventHandler<GenericStepEventArgs> GenericStep = delegate { };
        public event EventHandler<TextValueEventArgs> TextValueChanged = delegate { };
        public event EventHandler<EventArgs> Start = delegate { };
        public event EventHandler<EventArgs> DestroyView = delegate { };
        public event EventHandler<NavigationChangeEventArgs> Navigated = delegate { };
        public event EventHandler<InterviewControlsEventArgs> CreateInterviewControls = delegate { };
        public event EventHandler<EasyStepViewEventArgs> ShowEasyStepView = delegate { };

        public IExternalContent ExternalContentManager { get; set; }

        public string GetEasyStepValue(string id)
        {
            string value;
            return id != null && myValues.TryGetValue(id, out value) ? value : string.Empty;
        }

        public void SetEasyStepValue(string id, string value)
        {
            myValues[id] = value ?? string.Empty;
        }

        public string GetEasyStepProperty(string propertyName)
        {
            return GetEasyStepValue(propertyName);
        }

        public void StartEasyStep(EasyStepMode mode) { }
        public void SuspendEasyStep() { }
        public void ResumeEasyStep() { }
        public void JumpToEasyStep(string epMapId, string epPoint, string formSetId) { }
        public void SetShowFormIfAvailableCallback(TestValue showFormCallback) { }
        public void SetUserControlResultCode(int resultCode) { }
        public void ExecuteQAHandlerCommand(int resultCode) { }
        public void SetActiveContext(int controlId) { }
        public void SetFormContext(string address, int fieldIndex, int elementIndex) { }
        public void ButtonPush(int ControlId, string value) { }
        public void PrintButtonPush(int ControlId, string value) { }
        public string GenericButtonAction(int controlId, string action) { return string.Empty; }
        public void CheckboxPutState(int controlId, bool state) { }
        public bool CheckboxGetState(int controlId) { return false; }
        public void ListPutSelection(int controlId, int selection) { }
        public int ListGetSelection(int controlId) { return -1; }
        public string TextGetValue(int controlId) { return string.Empty; }
        public void TextPushFinalValue(int controlId, string finalValue) { }
        public void FiListPushValue(int controlId, string value) { }
        public FieldContext GetFieldContext(int controlId) { return null; }
        public FormContext GetActiveFormContext() { return null; }
        public void SetApproximated(int controlId, bool state) { }
        public string ErrorTipString(int controlId) { return string.Empty; }
        public ICollection<Cell> DynamicLookupGetRow(int controlId) { return new List<Cell>(); }
        public string DynamicLookupGetRecordDesc(int controlId, int selectedIndex) { return string.Empty; }
        public bool DynamicLookupDeleteRecord(int controlId, int selectedIndex) { return false; }
        public void AddMcuiRecord(int controlId) { }
        public void EditMcuiRecord(int controlId, int selectedIndex) { }
        public void DeleteMcuiRecord(int controlId, int selectedIndex) { }
        public void LandingTableVisit(int controlId, int index) { }
        public void EasyStepAction(string id, string eventName) { }
    }
}
