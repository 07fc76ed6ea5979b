/*
 * Adapts the interop tax interview to IInterview. Nearly every member forwards straight to
 * InterviewAccessor.Interview, so behavior depends on which accessor is in place. The constructor
 * subscribes to the interop interview's events and raises matching events on this object, except
 * for generic steps, which go to the command mediator. Some control actions add a follow-up call,
 * such as a done result code, and a few methods log exceptions and then either swallow or rethrow
 * them. Printing is routed to a print manager resolved from the container.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using IntuitTaxInterop;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Kernel.CoreDataModel.Data;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.Interview.Screens;
using Intuit.Dalvevik.Wte.Service.Outline;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.Print;


namespace Intuit.Dalvevik.Wte.Service.Interview
{
  public class TaxInterview : IInterview
  {
    /// <summary>
    /// The field initializer provides the default accessor that is used when the constructor
    /// receives null.
    /// </summary>
    private IInterviewAccessor myInterviewAccessor = new CoreInterviewAccessor();

    #region Event Implementations

    /// <summary>
    /// Each event starts with an empty handler, so the forwarding methods can raise it without a
    /// null check even when nobody subscribed.
    /// </summary>
    public event EventHandler<UpdateValuesEventArgs> UpdateValuesChanged = (a, b) => { };
    public event EventHandler<GenericStepEventArgs> GenericStep = (a, b) => { };
    public event EventHandler<TextValueEventArgs> TextValueChanged = (a, b) => { };
    public event EventHandler<EventArgs> Start = (a, b) => { };
    public event EventHandler<EventArgs> DestroyView = (a, b) => { };
    public event EventHandler<NavigationChangeEventArgs> Navigated = (a, b) => { };
    public event EventHandler<InterviewControlsEventArgs> CreateInterviewControls = (a, b) => { };
    public event EventHandler<EasyStepViewEventArgs> ShowEasyStepView = (a, b) => { };

    #endregion


    public TaxInterview(IInterviewAccessor accessor)
    {
      // A null accessor keeps the CoreInterviewAccessor from the field initializer.
      if (accessor != null)
      {
        InterviewAccessor = accessor;
      }

      // Subscriptions are made only here, against the interview the accessor returns at
      // construction. Assigning InterviewAccessor later redirects the calls but leaves these
      // events wired to the earlier interview.
      this.InterviewAccessor.Interview.Start += Interview_Start;
      this.InterviewAccessor.Interview.DestroyView += Interview_DestroyView;
      this.InterviewAccessor.Interview.Navigated += Interview_Navigated;
      this.InterviewAccessor.Interview.CreateInterviewControls += Interview_CreateInterviewControls;
      this.InterviewAccessor.Interview.ShowEasyStepView += Interview_ShowEasyStepView;
      this.InterviewAccessor.Interview.TextValueChanged += Interview_TextValueChanged;
      this.InterviewAccessor.Interview.UpdateValuesChanged += Interview_UpdateValuesChanged;
      this.InterviewAccessor.Interview.GenericStep += Interview_GenericStep;

    }


    public TaxInterview()
      : this(null)
    {
    }

    /// <summary>
    /// Handler for tax interop update values changed events
    /// </summary>
    void Interview_UpdateValuesChanged(object sender, UpdateValuesEventArgs e)
    {
      this.UpdateValuesChanged(this, e);
    }

    /// <summary>
    /// Handler for tax interop generic step event
    /// </summary>
    void Interview_GenericStep(object sender, GenericStepEventArgs e)
    {
      // Generic steps are published through the command mediator under GenericStepNotification
      // with this object as source, instead of being raised on the GenericStep event.
      Kernel.ServiceMediator.CommandMediator.Publish(GenericStepConst.GenericStepNotification, this, e);

    }


    void Interview_TextValueChanged(object sender, TextValueEventArgs e)
    {
      TextValueChanged(this, e);
    }



    void Interview_ShowEasyStepView(object sender, EasyStepViewEventArgs e)
    {
      ShowEasyStepView(this, e);
    }

    void Interview_CreateInterviewControls(object sender, InterviewControlsEventArgs e)
    {
      CreateInterviewControls(this, e);
    }

    void Interview_Navigated(object sender, NavigationChangeEventArgs e)
    {
      Navigated(this, e);
    }

    void Interview_Start(object sender, EventArgs e)
    {
      
      // Unlike the other forwarders, Start and DestroyView pass along the interop sender rather
      // than this.
      Start(sender, e);
    }

    void Interview_DestroyView(object sender, EventArgs e)
    {
      DestroyView(sender, e);
    }



    #region IInterview Members

    public IInterviewAccessor InterviewAccessor
    {
      get { return myInterviewAccessor; }
      set { myInterviewAccessor = value; }
    }

    public void StartEasyStep(EasyStepMode mode)
    {
      // Exceptions from starting or resuming propagate to the caller, while SuspendEasyStep logs
      // and swallows them.
      InterviewAccessor.Interview.StartEasyStep(mode);
    }
    public void SuspendEasyStep()
    {
      try
      {
        InterviewAccessor.Interview.SuspendEasyStep();
      }
      catch (Exception e)
      {
        Logger.Instance().Error("Exception caught by TaxInterview.SuspendEasyStep: " + e);
      }
    }
    public void ResumeEasyStep()
    {
      InterviewAccessor.Interview.ResumeEasyStep();
    }


    /// <summary>
    /// Catches and logs the LegacyErrorException
    /// </summary>
    /// <param name="epMapId"></param>
    /// <param name="epPoint"></param>
    /// <param name="formSetId"></param>
    public void JumpToEasyStep(string epMapId, string epPoint, string formSetId)
    {
      try
      {
        // Every exception is logged with the three identifiers and then swallowed, so a failed
        // jump looks the same to the caller as a successful one.
        InterviewAccessor.Interview.JumpToEasyStep(epMapId, epPoint, formSetId);
      }
      catch (LegacyErrorException e)
      {
        Logger.Instance().Error(string.Format("LegacyErrorException caught by TaxInterview.JumpToEasyStep: epMapId={0}, epPoint={1}, formSetId={2}, Stack={3} ", epMapId, epPoint, formSetId, e.StackTrace));

      }
      catch (Exception e)
      {
        Logger.Instance().Error(string.Format("Exception caught by TaxInterview.JumpToEasyStep: epMapId={0}, epPoint={1}, formSetId={2}, exception={3} ", epMapId, epPoint, formSetId, e.StackTrace));

      }
    }

    public void SetShowFormIfAvailableCallback(TestValue showFormCallback)
    {
      InterviewAccessor.Interview.SetShowFormIfAvailableCallback(showFormCallback);
    }
    public void SetUserControlResultCode(int resultCode)
    {
      InterviewAccessor.Interview.SetUserControlResultCode(resultCode);
    }

    public void ExecuteQAHandlerCommand(int resultCode)
    {
      InterviewAccessor.Interview.ExecuteQAHandlerCommand(resultCode);
    }
    public void SetActiveContext(int controlId)
    {
      InterviewAccessor.Interview.SetActiveContext(controlId);
    }

    public void SetFormContext(string address, int fieldIndex, int elementIndex)
    {
      InterviewAccessor.Interview.SetFormContext(address, fieldIndex, elementIndex);
    }

    public void ButtonPush(int ControlId, string value)
    {
      // After the push, a done result code is reported so the interop side treats the control
      // interaction as finished.
      InterviewAccessor.Interview.ButtonPush(ControlId, value);
      InterviewAccessor.Interview.SetUserControlResultCode(ResultCodes.kEPRC_Done);
    }

    public void PrintButtonPush(int ControlId, string value)
    {
      // This bypasses the interview and resolves the print manager from the container on every
      // call.
      var printManger = Factory.Ioc.Resolve<IPrintManager>();
      printManger.InterviewPrintControlHandler(ControlId, value);
    }

    public string GenericButtonAction(int controlId, string action)
    {
      return InterviewAccessor.Interview.GenericButtonAction(controlId, action);
    }

    public void CheckboxPutState(int controlId, bool state)
    {
      InterviewAccessor.Interview.CheckboxPutState(controlId, state);
    }
    public bool CheckboxGetState(int controlId)
    {
      return InterviewAccessor.Interview.CheckboxGetState(controlId);
    }

    public void ListPutSelection(int controlId, int selection)
    {
      InterviewAccessor.Interview.ListPutSelection(controlId, selection);
    }

    public int ListGetSelection(int controlId)
    {
      return InterviewAccessor.Interview.ListGetSelection(controlId);
    }
    public string TextGetValue(int controlId)
    {
      return InterviewAccessor.Interview.TextGetValue(controlId);
    }
    public void TextPushFinalValue(int controlId, string finalValue)
    {
      InterviewAccessor.Interview.TextPushFinalValue(controlId, finalValue);
    }
    public void FiListPushValue(int controlId, string value)
    {
      InterviewAccessor.Interview.FiListPushValue(controlId, value);
    }

    public FieldContext GetFieldContext(int controlId)
    {
      return InterviewAccessor.Interview.GetFieldContext(controlId);
    }
    public FormContext GetActiveFormContext()
    {
      return InterviewAccessor.Interview.GetActiveFormContext();
    }
    public void SetApproximated(int controlId, bool state)
    {
      InterviewAccessor.Interview.SetApproximated(controlId, state);
    }
    public string ErrorTipString(int controlId)
    {
      return InterviewAccessor.Interview.ErrorTipString(controlId);
    }


    public ICollection<Cell> DynamicLookupGetRow(int controlId)
    {
      return InterviewAccessor.Interview.DynamicLookupGetRow(controlId);
    }

    public string DynamicLookupGetRecordDesc(int controlId, int selectedIndex)
    {
      return InterviewAccessor.Interview.DynamicLookupGetRecordDesc(controlId, selectedIndex);
    }
    public bool DynamicLookupDeleteRecord(int controlId, int selectedIndex)
    {
      return InterviewAccessor.Interview.DynamicLookupDeleteRecord(controlId, selectedIndex);
    }
    public void LandingTableVisit(int controlId, int index)
    {
      InterviewAccessor.Interview.LandingTableVisit(controlId, index);
    }

    public void AddMcuiRecord(int controlId)
    {
      // Adding or editing a record is followed by a done result code, the same way ButtonPush is.
      InterviewAccessor.Interview.AddMcuiRecord(controlId);
      InterviewAccessor.Interview.SetUserControlResultCode(ResultCodes.kEPRC_Done);
    }
    public void EditMcuiRecord(int controlId, int selectedIndex)
    {
      InterviewAccessor.Interview.EditMcuiRecord(controlId, selectedIndex);
      InterviewAccessor.Interview.SetUserControlResultCode(ResultCodes.kEPRC_Done);
    }
    public void DeleteMcuiRecord(int controlId, int selectedIndex)
    {
      InterviewAccessor.Interview.DeleteMcuiRecord(controlId, selectedIndex);
      // Deletion is followed by QA handler command 2001 rather than by a done result code.
      InterviewAccessor.Interview.ExecuteQAHandlerCommand(2001);
    }

    public string GetEasyStepProperty(string propertyName)
    {
      return InterviewAccessor.Interview.GetEasyStepProperty(propertyName);
    }
    public void EasyStepAction(string id, string eventName)
    {
      // Only ServiceOperationException is caught. It is traced with its code and any inner
      // exception detail and then rethrown, and all other exceptions pass through without logging.
      try
      {
        InterviewAccessor.Interview.EasyStepAction(id, eventName);
      }
      catch (ServiceOperationException e)
      {
        Logger.Instance().Trace(string.Format("EasyStepAction threw ServiceOperationException, Id={0}, EventName={1}", id, eventName));
        if (e.InnerException != null)
        {
          Logger.Instance().Trace(string.Format("ServiceOperationException: Message={0},Code={1}, InnerMessage={2}, InnerStack={3}", e.Message, e.Code, e.InnerException.Message, e.InnerException.StackTrace));
        }
        else
        {
          Logger.Instance().Trace(string.Format("ServiceOperationException: Message={0},Code={1}", e.Message, e.Code));

        }

        throw e;

      }

    }
    public string GetEasyStepValue(string id)
    {
      return InterviewAccessor.Interview.GetEasyStepValue(id);
    }
    public void SetEasyStepValue(string id, string value)
    {
      InterviewAccessor.Interview.SetEasyStepValue(id, value);
    }


    public IExternalContent ExternalContentManager
    {
      get
      {
        // The manager is stored on the interop interview, not on this object, so both the getter
        // and the setter go through the current accessor.
        return InterviewAccessor.Interview.ExternalContentManager;
      }
      set
      {
        InterviewAccessor.Interview.ExternalContentManager = value;
      }
    }

    #endregion
  }

}
