using System;
using System.Collections.Generic;
using System.Xml;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.Service.Forms
{
  /// <summary>
  /// The engine's forms: which form to show, itemizations, tax history and the debug fill.
  /// </summary>
  public interface IForms
  {
    event EventHandler<FormsDisplayEventArgs> DisplayForm;
    event EventHandler<EventArgs> CloseAllOpenedForms;
    event EventHandler<EventArgs> RefreshFormErrors;
    event EventHandler<ItemizationDisplayEventArgs> DisplayItemization;
    event EventHandler<EventArgs> DebugMenuPromptUser;

    TaxHistoryData TaxHistory { get; set; }
    string GetStateTaxSummaryForm();
    string GetTaxHistoryForm();
    string GetFormId(string formCopyAddress);
    bool EnableDebugMenuFillAll(string formAddress);
    void DebugMenuFillAllFields(bool printCheckboxFlag, string formAddress);
  }

  /// <summary>
  /// Hands the forms presenter the engine's forms.
  /// </summary>
  public class CoreFormsAccessor : IFormsAccessor
  {
    public IForms Forms
    {
      get { return IntuitTaxInterop.Forms.Instance(); }
    }
  }

  /// <summary>
  /// Where a value of a form came from.
  /// </summary>
  public interface ITaxDataService
  {
    ICollection<TaxDataItem> TaxDataSourceList { get; }
    TaxDataItem GetDataSourceInfo(string formName, string fieldName, string copyNum, string elementindex, bool isMultipleCopyForm, bool isHeaderRequest);
    void GoToInterview(TaxDataItem taxDataEntry);
  }

  /// <summary>
  /// A source of a form value: the form copy and field it stands on.
  /// </summary>
  public class TaxDataItem
  {
    public string FormName { get; set; }
    public string FieldName { get; set; }
    public string ValueName { get; set; }
    public string FormAddress { get; set; }
    public int FieldIndex { get; set; }
    public int ElementIndex { get; set; }
    public ContainerCopy TaxDataContainerCopy { get; set; }
  }

  /// <summary>
  /// A form (and field) to show.
  /// </summary>
  public class FormsDisplayEventArgs : EventArgs
  {
    public string DisplayName { get; set; }
    public string FormAddress { get; set; }
    public string FormCopyAddress { get; set; }
    public string FormTemplateAddress { get; set; }
    public int FieldIndex { get; set; }
    public int ElementIndex { get; set; }
  }

  /// <summary>
  /// The field whose itemization to show.
  /// </summary>
  public class ItemizationDisplayEventArgs : EventArgs
  {
    public string FormAddress { get; set; }
    public int FieldIndex { get; set; }
    public int ElementIndex { get; set; }
  }

  /// <summary>
  /// A form copy or form template the user chose to open.
  /// </summary>
  public class ContainerEventArgs : EventArgs
  {
    public ContainerEventArgs(ContainerCopy copy, bool useLegacyPopup)
    {
      Copy = copy;
      UseLegacyPopup = useLegacyPopup;
    }

    public ContainerEventArgs(ContainerTemplate template, bool useLegacyPopup)
    {
      Template = template;
      UseLegacyPopup = useLegacyPopup;
    }

    public ContainerCopy Copy { get; private set; }
    public ContainerTemplate Template { get; private set; }
    public bool UseLegacyPopup { get; private set; }
  }

  /// <summary>
  /// The form to add to the return.
  /// </summary>
  public class AddFormToTaxReturnEventArgs : EventArgs
  {
    public ContainerTemplate TemplateToCreate { get; set; }
  }

  /// <summary>
  /// A value of a form field, read or written through the forms view.
  /// </summary>
  public class FormFieldValueEventArgs : EventArgs
  {
    public string FormAddress { get; set; }
    public int FieldIndex { get; set; }
    public int ElementIndex { get; set; }
    public string FieldValue { get; set; }
    public bool FieldCanBeEdited { get; set; }
    public bool FieldCanBeOverriden { get; set; }
    public System.Windows.Forms.DialogResult Result { get; set; }
  }

  /// <summary>
  /// Five years of a taxpayer's history as the engine keeps it.
  /// </summary>
  public class TaxHistoryData
  {
    private readonly Dictionary<int, TaxHistoryYear> myYears = new Dictionary<int, TaxHistoryYear>();

    /// <summary>
    /// Which summary values each form set shows.
    /// </summary>
    public static XmlDocument HistoryDataMap { get; set; }

    public string Name { get; set; }
    public string FedFormSetIdKey { get; set; }

    public void SetTaxYear(int index, TaxHistoryYear year)
    {
      myYears[index] = year;
    }

    /// <summary>
    /// The year at the slot (1 is the oldest); an empty year where none was kept.
    /// </summary>
    public TaxHistoryYear GetTaxYear(int index)
    {
      TaxHistoryYear year;
      return myYears.TryGetValue(index, out year) ? year : new TaxHistoryYear();
    }
  }

  /// <summary>
  /// The figures of one year of the tax history.
  /// </summary>
  public class TaxHistoryYear
  {
    private readonly Dictionary<string, double> myValues = new Dictionary<string, double>();

    public string TaxYear { get; set; }

    public void SetValue(string name, double value)
    {
      myValues[name] = value;
    }

    public double GetValue(string name)
    {
      double value;
      return myValues.TryGetValue(name, out value) ? value : 0;
    }
  }

  /// <summary>
  /// A form that is not final yet for the filing season.
  /// </summary>
  public class NonFinalFormInfo
  {
    public string FormId { get; set; }
    public string FormSetId { get; set; }
  }
}
