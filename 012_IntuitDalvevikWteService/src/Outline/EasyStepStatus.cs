using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Intuit.Dalvevik.Wte.Service.Outline
{
    /// <summary>
    /// Keeps track of the state of our EZstep subsystem.  This will let us know where we stop when the view is closed. 
    /// </summary>
    public class EasyStepStatus : IEasyStepStatus
    {
        /// <summary>
        /// Starts as a default status until LoadStatus succeeds: with no interop it keeps the default,
        /// and a failed deserialize leaves the previous value. The getters and setters below read it without a null check.
        /// </summary>
        private EZStepStatus myStatus = new EZStepStatus(true);

        /// <summary>
        /// Initializes a new instance of the EasyStepStatus class.  This will handle all of the persistance needed for the 
        /// easy outline user.  
        /// </summary>
        public EasyStepStatus() 
        {
            // Loading runs in the constructor, so every instance starts from whatever the interop
            // holds at creation time. Later changes made by other instances are not seen unless
            // LoadStatus is called again.
            LoadStatus();
        }

        /// <summary>
        /// Handle working out the active formset current
        /// </summary>
        internal string ActiveFormset
        {
            get
            {
                var tds = Factory.Ioc.TryResolve<ITaxDataModelService>();
                return tds != null ? tds.ActiveFormsetId : null;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the active formset is the federal one.
        /// </summary>
        internal bool IsActiveFormsetFederal
        {
            get
            {
                var tds = Factory.Ioc.TryResolve<ITaxDataModelService>();
                // With no tax data service, this reports federal. Every property that switches
                // between federal and state therefore falls back to the federal branch.
                return tds == null || tds.IsActiveFormsetFederal;
            }
        }
        
        /// <summary>
        /// Gets or sets the current complete location saved in the status.  Which
        /// covers the current location and which formset.
        /// </summary>
        public EasyStepCompleteLocation CurrentCompleteLocation 
        {
            get
            {
                // The formset recorded by the last Set*Location call decides what is returned, not
                // the formset that is active now. Null or empty means nothing has been saved yet,
                // and the result is null.
                var formsetId = this.myStatus.LastFormsetId;
                if (string.IsNullOrEmpty(formsetId))
                {
                    return null;
                }

                // Federal versus state comes from the stored current-formset type, so a state id
                // is looked up in the state list while a federal id uses the single FederalStatus.
                var isFederal = this.myStatus.CurrentFormset.CurrentType == FormsetTypes.federal;
                FormsetStatus formsetStatus = null;
                if (isFederal)
                {
                    formsetStatus = this.myStatus.FederalStatus;
                }
                else
                {
                    formsetStatus = this.myStatus.FindState(formsetId);
                }

                if (formsetStatus == null)
                {
                    return null;
                }

                // A new EZStepLocation is built from the stored ids, so a caller that changes the
                // returned location does not change the saved status. This assumes CurrentLocation
                // is set whenever a formset status exists.
                var location = new EasyStepCompleteLocation(formsetId, isFederal, new EZStepLocation(formsetStatus.CurrentLocation.MapId, formsetStatus.CurrentLocation.EntryId));

                return location;
            }

            set
            {
                // Null is ignored, so assigning null never clears a saved location.
                if (value == null)
                {
                    return;
                }

                if (value.IsFederal)
                {
                    this.SetFederalLocation(value.Location, value.FormsetId);
                }
                else
                {
                    this.SetStateLocation(value.Location, value.FormsetId);
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the current location that we are storing.
        /// </summary>
        public EZStepLocation CurrentLocation
        {
            get
            {
                return this.IsActiveFormsetFederal ? this.CurrentFederalLocation : this.CurrentStateLocation;
            }

            set
            {
                if (this.IsActiveFormsetFederal)
                {
                    this.CurrentFederalLocation = value;
                }
                else
                {
                    this.CurrentStateLocation = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the current location that we are storing.
        /// </summary>
        public EZStepLocation CurrentFederalLocation
        {
            get
            {
                if (this.myStatus.FederalStatus != null && this.myStatus.FederalStatus.CurrentLocation != null)
                {
                    var location = this.myStatus.FederalStatus.CurrentLocation;
                    return new EZStepLocation(location.MapId, location.EntryId);
                }
                else
                {
                    return null;
                }
            }

            set
            {
                if (value == null)
                {
                    return;
                }

                string formsetId = ActiveFormset;
                SetFederalLocation(value, formsetId);
            }
        }

        /// <summary>
        /// Handle setting a federal location
        /// </summary>
        internal void SetFederalLocation(EZStepLocation location, string formsetId)
        {
            // The first federal location creates the federal record. After that only the map and
            // entry ids change, so RunningEasyStep and PrintChoice survive a move.
            if (this.myStatus.FederalStatus == null)
            {
                this.myStatus.FederalStatus = new FederalFormsetStatus(location.MapId, location.EntryId, formsetId);
            }
            else
            {
                this.myStatus.FederalStatus.UpdateLocation(location.MapId, location.EntryId);
            }

            // Marks this formset as the last used one, with the federal flag, before saving.
            // CurrentCompleteLocation and CurrentFormsetId depend on this.
            this.myStatus.SetCurrentFormsetId(formsetId, true);
            // Every location change is written straight through to storage.
            this.StoreStatus();
        }

        /// <summary>
        /// Handle setting a state location
        /// </summary>
        internal void SetStateLocation(EZStepLocation location, string formsetId)
        {
            bool formsetFound = false;
            if (this.myStatus.StateStatus != null)
            {
                foreach (StateFormsetStatus formset in this.myStatus.StateStatus)
                {
                    // The match on formset id is exact and case-sensitive. An entry with a null
                    // FormsetId would throw here.
                    if (formset.FormsetId.Equals(formsetId))
                    {

                        formset.UpdateLocation(location.MapId, location.EntryId);
                        formsetFound = true;
                        break;
                    }
                }
            }

            if (!formsetFound)
            {
                // The first location for a state formset adds a new entry. Together with the
                // search above, this keeps at most one entry per formset id.
                StateFormsetStatus newFormset = new StateFormsetStatus(location.MapId, location.EntryId, formsetId);
                var stateStatusList = this.myStatus.StateStatusList;
                if (stateStatusList == null)
                {
                    stateStatusList = new List<StateFormsetStatus>();
                }
                stateStatusList.Add(newFormset);

                // The list is rebuilt from StateStatusList and written back as the StateStatus
                // array that the serializer persists.
                this.myStatus.StateStatus = stateStatusList.ToArray();
            }

            this.myStatus.SetCurrentFormsetId(formsetId, false);
            this.StoreStatus();
        }

        /// <summary>
        /// Gets or sets the current location that we are storing.
        /// </summary>
        public EZStepLocation CurrentStateLocation
        {
            get
            {
                string formsetId = ActiveFormset;
                StateFormsetStatus status = this.myStatus.FindState(formsetId);
                
                if (status != null && status.CurrentLocation != null)
                {
                    EasyLocation location = status.CurrentLocation;
                    return new EZStepLocation(location.MapId, location.EntryId);
                }
                else
                {
                    return null;
                }
            }

            set
            {
                if (value == null)
                {
                    return;
                }

                string formsetId = ActiveFormset;
                SetStateLocation(value, formsetId);
            }
        }

        /// <summary>
        /// Gets a value indicating whether we are current running the easy step baby steps.
        /// </summary>
        public bool InEasyStep
        {
            get
            {
                return this.IsActiveFormsetFederal ? this.InFederalEasyStep : this.InStateEasyStep;
            }
            set
            {
                if (this.IsActiveFormsetFederal)
                {
                    this.InFederalEasyStep = value;
                }
                else
                {
                    this.InStateEasyStep = value;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether we are current running the easy step baby steps.
        /// </summary>
        public bool InFederalEasyStep
        {
            get
            {
                // With no federal record yet, this reports true, so a new return starts in guided
                // mode. The setter does nothing until a location has created the record.
                bool inEasystep = true;
                if (this.myStatus.FederalStatus != null)
                {
                    inEasystep = this.myStatus.FederalStatus.RunningEasyStep;
                }

                return inEasystep;
            }
            set
            {
                if (this.myStatus.FederalStatus != null && this.myStatus.FederalStatus.RunningEasyStep != value)
                {
                    this.myStatus.FederalStatus.RunningEasyStep = value;
                    this.StoreStatus();
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether we are current running the easy step baby steps.
        /// </summary>
        public bool InStateEasyStep
        {
            get
            {
                // Same default as federal: a state with no entry reports true, and the setter
                // leaves unknown states untouched.
                bool inEasystep = true;
                string formsetId = ActiveFormset;
                StateFormsetStatus state = this.myStatus.FindState(formsetId);

                if (state != null)
                {
                    inEasystep = state.RunningEasyStep;
                }

                return inEasystep;
            }
            set
            {
                string formsetId = ActiveFormset;
                if (this.myStatus.HasStates)
                {
                    foreach (StateFormsetStatus state in this.myStatus.StateStatus)
                    {
                        // There is no break here, so every entry with the active id is checked. A
                        // save happens only when the value actually changes.
                        if (state.FormsetId.Equals(formsetId) && state.RunningEasyStep != value)
                        {
                            state.RunningEasyStep = value;
                            this.StoreStatus();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the id of the formset that was last used.
        /// </summary>
        public string CurrentFormsetId
        {
            get
            {
                return this.myStatus.LastFormsetId;
            }
        }

        /// <summary>
        /// Gets or sets the user choice as to what is supposed to be printed or not.
        /// </summary>
        public FederalPrintChoices FederalPrintChoice
        {
            get
            {
                // Decided to provide a default here for federal.  We added this due to some resource where not initialized completely....
                return this.myStatus.FederalStatus != null ? this.myStatus.FederalStatus.PrintChoice : FederalPrintChoices.Unknown;
            }

            set
            {
                if (this.myStatus.FederalStatus != null && this.myStatus.FederalStatus.PrintChoice != value)
                {
                    this.myStatus.FederalStatus.PrintChoice = value;
                    this.StoreStatus();
                }
            }
        }

        /// <summary>
        /// Gets or sets the user print choice for the current state.
        /// </summary>
        public StatePrintChoices StatePrintChoice
        {
            get
            {
                string formsetId = ActiveFormset;
                if (formsetId != null)
                {
                    StateFormsetStatus status = this.myStatus.FindState(formsetId);
                    if (status != null)
                    {
                        return status.PrintChoice;
                    }
                }
                return StatePrintChoices.Unknown;
            }

            set
            {
                // With no state entries there is nothing to update, so the choice is not recorded
                // until a state location has been saved.
                if (!this.myStatus.HasStates)
                {
                    return;
                }

                string formsetId = ActiveFormset;
                if (formsetId != null)
                {
                    foreach (StateFormsetStatus state in this.myStatus.StateStatus)
                    {
                        if (state.FormsetId.Equals(formsetId))
                        {
                            // Writing to storage only on an actual change avoids a
                            // serialize-and-store round trip on every assignment.
                            if (state.PrintChoice != value)
                            {
                                state.PrintChoice = value;
                                this.StoreStatus();
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Load the status from the interop.
        /// </summary>
        public void LoadStatus()
        {
            IEasyStepInterop interop = Factory.Ioc.TryResolve<IEasyStepInterop>();
            if (interop != null)
            {
                string data = interop.LoadEZStatus();
                if (data != null)
                {
                    // The stored XML replaces myStatus completely. An empty string gives an empty
                    // EZStepStatus through Deserialize, while null takes the branch below and gets
                    // the default-initialised constructor.
                    this.StorageData = data;
                }
                else
                {
                    // create a default file.
                    this.myStatus = new EZStepStatus(true);
                }
            }
            else
            {
                Logger.Instance().Info("There is no interop available to pull Status information from.");
            }
        }

        /// <summary>
        /// Store the status into the appropriate place via the interop.  We will store the status as an XML blob.  All values are stored
        /// in one key.
        /// </summary>
        public void StoreStatus()
        {
            // The interop is resolved on every save, so saving is silently skipped while no
            // interop is registered.
            IEasyStepInterop interop = Factory.Ioc.TryResolve<IEasyStepInterop>();
            if (interop != null)
            {
                interop.StoreEZStatus(this.StorageData);
            }
        }

        /// <summary>
        /// Provide access to the xml document for persistance.
        /// </summary>
        public string StorageData
        {
            // Each read runs a full XML serialization. If myStatus is null or serialization fails,
            // the result is null, and that null is what StoreStatus passes on.
            get { return this.Serialize(); }
            set { this.Deserialize(value); }
        }

        #region helpers

        /// <summary>
        /// Serialize the status into the underlying data storage method.
        /// </summary>
        /// <returns>The XML doc as a string.</returns>
        internal string Serialize()
        {
            string value = null;

            try
            {
                if (this.myStatus == null)
                {
                    return null;
                }

                // The serializer works on the EZStepStatus type, so its public members and XML
                // attributes decide the stored format. Renaming them breaks loading of data
                // already saved.
                XmlSerializer ser = new XmlSerializer(typeof(EZStepStatus));
                StringBuilder sb = new StringBuilder();
                TextWriter writer = new StringWriter(sb);
                ser.Serialize(writer, this.myStatus);
                value = sb.ToString();
            }
            catch (InvalidOperationException ex)
            {
                Logger.Instance().Error(this, ex);
            }
            catch (XmlException ex)
            {
                Logger.Instance().Error(this, ex);
            }

            return value;
        }

        /// <summary>
        /// Deserialize the interop here, working with the xml doc as the source.
        /// </summary>
        internal void Deserialize(string xmlString)
        {
            try
            {
                // Empty input resets to a blank status instead of throwing, and this is the
                // parameterless constructor, unlike the default created in LoadStatus.
                if (string.IsNullOrEmpty(xmlString))
                {
                    this.myStatus = new EZStepStatus();
                    return;
                }

                XmlSerializer ser = new XmlSerializer(typeof(EZStepStatus));
                TextReader reader = new StringReader(xmlString);
                // If the XML is malformed or does not match, the cast is never reached and
                // myStatus keeps its previous value. Only InvalidOperationException and
                // XmlException are caught and logged.
                this.myStatus = (EZStepStatus)ser.Deserialize(reader);
            }
            catch (InvalidOperationException ex)
            {
                Logger.Instance().Error(this, ex);
            }
            catch (XmlException ex)
            {
                Logger.Instance().Error(this, ex);
            }
        }
        #endregion helpers
    }
}
