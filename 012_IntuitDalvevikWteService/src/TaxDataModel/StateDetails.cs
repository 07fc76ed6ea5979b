using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Wte.Service.Filing;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
  /// <summary>
  /// The details for each state.
  /// </summary>
  public class StateDetails : IState
  {
    #region Static Methods
    /// <summary>
    /// A method to facilitate the creation of the StateDetails object.
    /// This method is for use where the form set Id is already populated.
    /// </summary>
    /// <param name="formsetId">The form set Id.</param>
    /// <returns>The StateDetails object.</returns>
    public static StateDetails CreateInstanceWithFormsetId(string formsetId)
    {
      var sd = new StateDetails();
      sd.FormsetId = formsetId;

      ITaxDataModelService svc = Ioc.TryResolve<ITaxDataModelService>();
      if (svc != null)
      {
        // MctCode must be set before Initialize, since every lookup there is keyed on it; without
        // the service it stays null.
        sd.MctCode = svc.GetFormsetInfoMapValue("tpsFormsetId", formsetId, "mct");
      }

      sd.Initialize();
      return sd;
    }

    /// <summary>
    /// A method to facilitate the creation of the StateDetails object.
    /// This method is for use where the form set Id is to be populated later.
    /// </summary>
    /// <param name="mctCode">The MCT code.</param>
    /// <returns>The StateDetails object.</returns>
    public static StateDetails CreateInstanceWithMctCode(string mctCode)
    {
      var sd = new StateDetails();
      sd.MctCode = mctCode;

      ITaxDataModelService svc = Ioc.TryResolve<ITaxDataModelService>();
      if (svc != null)
      {
        // FormsetId stays null when the service cannot be resolved, and
        // UpdateStateFilingRequirement then treats the state as having no form set.
        sd.FormsetId = svc.GetFormsetInfoMapValue("mct", mctCode, "tpsFormsetId");
      }

      sd.Initialize();
      return sd;
    }
    #endregion Static Methods
    #region IState members
    /// <summary>
    /// A method to initialize the StateDetails Object.
    /// </summary>
    internal void Initialize()
    {
      ITaxDataModelService svc = Ioc.TryResolve<ITaxDataModelService>();
      string mResidState = "";
      if (svc != null)
      {
        DisplayName = svc.GetFormsetInfoMapValue("mct", MctCode, "displayName");
        PostalCode = svc.GetFormsetInfoMapValue("mct", MctCode, "abbreviation");
        mResidState = svc.GetFormsetInfoMapValue("mct", MctCode, "hasIncomeTax");
        // Any value other than exactly "false", including an empty lookup, counts as having income
        // tax.
        HasIncomeTax = mResidState == "false" ? false : true;
        StateCommonName = svc.GetFormsetInfoMapValue("mct", MctCode, "topicName");
      }

      // These are reset on every Initialize, whether or not the service resolved.
      Residency = StateResidency.NotPrimaryResidency;
      IsUserSpecified = false;
    }

    /// <summary>
    /// Updates the StateDetails FileRequirement if it is to be set to the default.
    /// </summary>
    /// <param name="stateDetails">The StateDetails.</param>
    internal static void UpdateStateFilingRequirement(StateDetails stateDetails)
    {
      // Only an Undefined requirement is filled in; one already set is left unchanged. A form set
      // id always gives FileState.
      if (stateDetails.FileRequirement == StateFileRequirement.Undefined)
      {
        // State is a No Income Tax State
        if (string.IsNullOrEmpty(stateDetails.FormsetId))
        {
          if (!stateDetails.HasIncomeTax)
          {
            stateDetails.FileRequirement = StateFileRequirement.NoIncomeTaxState;
          }
          else
          {
            stateDetails.FileRequirement = StateFileRequirement.NotFileState;
          }
        }
        else
        {
          stateDetails.FileRequirement = StateFileRequirement.FileState;
        }
      }
    }
    #endregion IState members

    #region IStateDetails implementation
    /// <summary>
    /// Gets or sets the FormsetId.
    /// </summary>
    /// <value>
    /// The FormsetId.
    /// </value>
    public string FormsetId { get; private set; }

    /// <summary>
    /// Gets or sets the DisplayName.
    /// </summary>
    /// <value>
    /// The DisplayName.
    /// </value>
    public string DisplayName { get; private set; }

    /// <summary>
    /// Gets or sets the StateCommonName.
    /// </summary>
    /// <value>
    /// The StateCommonName.
    /// </value>
    public string StateCommonName { get; private set; }

    /// <summary>
    /// Gets or sets the MctCode.
    /// </summary>
    /// <value>
    /// The MctCode.
    /// </value>
    public string MctCode { get; private set; }

    /// <summary>
    /// Gets or sets the PostalCode.
    /// </summary>
    /// <value>
    /// The PostalCode.
    /// </value>
    public string PostalCode { get; private set; }

    /// <summary>
    /// Gets or sets the TemplateTitle.
    /// </summary>
    /// <value>
    /// The TemplateTitle.
    /// </value>
    public string TemplateTitle { get; set; }

    /// <summary>
    /// Gets the state info.
    /// </summary>
    public StateInfo Info
    {
      get
      {
        // A new snapshot on each read, so later changes to this object do not reach an earlier
        // StateInfo.
        return new StateInfo()
        {
          FormsetId = this.FormsetId,
          PostalCode = this.PostalCode,
          MctCode = this.MctCode,
          FileReq = this.FileRequirement,
        };
      }
    }

    /// <summary>
    /// Gets or sets the Residency.
    /// </summary>
    /// <value>
    /// The Residency.
    /// </value>
    public StateResidency Residency { get; set; }

    /// <summary>
    /// Gets or sets the flag determining HasIncomeTax.
    /// </summary>
    /// <value>
    /// The HasIncomeTax.
    /// </value>
    public bool HasIncomeTax { get; set; }

    /// <summary>
    /// Gets the flag determining IsEntitled.
    /// </summary>
    /// <value>
    /// The IsEntitled.
    /// </value>
    public bool IsEntitled
    {
      get
      {
        // Not cached: each read resolves the entitlement service and asks again, keyed by
        // PostalCode.
        IEntitlementService svc = Ioc.Resolve<IEntitlementService>();
        var item = new StateItem();
        item.StateId = this.PostalCode;
        return svc.IsEntitled(item);
      }
    }

    /// <summary>
    /// Gets or sets the flag determining IsPartOfReturn.
    /// </summary>
    /// <value>
    /// The IsPartOfReturn.
    /// </value>
    public bool IsPartOfReturn { get; set; }

    /// <summary>
    /// Gets or sets the flag determining IsInstalled.
    /// </summary>
    /// <value>
    /// The IsInstalled.
    /// </value>
    public bool IsInstalled { get; set; }

    /// <summary>
    /// Gets or sets the flag determining IsUserSpecified.
    /// </summary>
    /// <value>
    /// The IsUserSpecified.
    /// </value>
    public bool IsUserSpecified { get; set; }

    /// <summary>
    /// Gets or sets the FileRequirement.
    /// </summary>
    /// <value>
    /// The FileRequirement.
    /// </value>
    public StateFileRequirement FileRequirement { get; set; }
    #endregion IStateDetails implementation
  }
}
