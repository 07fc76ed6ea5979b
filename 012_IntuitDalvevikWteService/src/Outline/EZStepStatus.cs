using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Intuit.Dalvevik.Wte.Service.Outline
{
    /// <summary>Kind of form set the EasyStep last worked on.</summary>
    public enum FormsetTypes
    {
        federal,
        state
    }

    /// <summary>How the federal return is to be filed or printed; Unknown until chosen.</summary>
    public enum FederalPrintChoices
    {
        Unknown
    }

    /// <summary>How a state return is to be filed or printed; Unknown until chosen.</summary>
    public enum StatePrintChoices
    {
        Unknown
    }

    /// <summary>A stored EasyStep place.</summary>
    public class EasyLocation
    {
        [XmlAttribute]
        public string MapId { get; set; }

        [XmlAttribute]
        public string EntryId { get; set; }
    }

    /// <summary>Where the EasyStep of one form set stands, and whether it runs.</summary>
    public abstract class FormsetStatus
    {
        protected FormsetStatus()
        {
            RunningEasyStep = true;
        }

        protected FormsetStatus(string mapId, string entryId, string formsetId)
            : this()
        {
            FormsetId = formsetId;
            UpdateLocation(mapId, entryId);
        }

        [XmlAttribute]
        public string FormsetId { get; set; }

        [XmlAttribute]
        public bool RunningEasyStep { get; set; }

        public EasyLocation CurrentLocation { get; set; }

        public void UpdateLocation(string mapId, string entryId)
        {
            CurrentLocation = new EasyLocation { MapId = mapId, EntryId = entryId };
        }
    }

    public class FederalFormsetStatus : FormsetStatus
    {
        public FederalFormsetStatus()
        {
        }

        public FederalFormsetStatus(string mapId, string entryId, string formsetId)
            : base(mapId, entryId, formsetId)
        {
        }

        [XmlAttribute]
        public FederalPrintChoices PrintChoice { get; set; }
    }

    public class StateFormsetStatus : FormsetStatus
    {
        public StateFormsetStatus()
        {
        }

        public StateFormsetStatus(string mapId, string entryId, string formsetId)
            : base(mapId, entryId, formsetId)
        {
        }

        [XmlAttribute]
        public StatePrintChoices PrintChoice { get; set; }
    }

    /// <summary>The form set the EasyStep last worked on.</summary>
    public class CurrentFormset
    {
        [XmlAttribute]
        public string FormsetId { get; set; }

        [XmlAttribute]
        public FormsetTypes CurrentType { get; set; }
    }

    /// <summary>
    /// The EasyStep status kept in the return: the federal and state places and the last form set.
    /// </summary>
    [XmlRoot("EZStepStatus")]
    public class EZStepStatus
    {
        public EZStepStatus()
        {
        }

        /// <summary>A new status for a return that has none yet.</summary>
        public EZStepStatus(bool initialize)
        {
            if (initialize)
            {
                CurrentFormset = new CurrentFormset();
                StateStatus = new StateFormsetStatus[0];
            }
        }

        public CurrentFormset CurrentFormset { get; set; }

        public FederalFormsetStatus FederalStatus { get; set; }

        [XmlArray("States")]
        [XmlArrayItem("State")]
        public StateFormsetStatus[] StateStatus { get; set; }

        [XmlIgnore]
        public List<StateFormsetStatus> StateStatusList
        {
            get { return StateStatus == null ? null : StateStatus.ToList(); }
        }

        [XmlIgnore]
        public bool HasStates
        {
            get { return StateStatus != null && StateStatus.Length > 0; }
        }

        [XmlIgnore]
        public string LastFormsetId
        {
            get { return CurrentFormset == null ? null : CurrentFormset.FormsetId; }
        }

        public StateFormsetStatus FindState(string formsetId)
        {
            return StateStatus == null ? null : StateStatus.FirstOrDefault(state => state.FormsetId == formsetId);
        }

        public void SetCurrentFormsetId(string formsetId, bool isFederal)
        {
            CurrentFormset = new CurrentFormset { FormsetId = formsetId, CurrentType = isFederal ? FormsetTypes.federal : FormsetTypes.state };
        }
    }

    /// <summary>A form set's EasyStep place, federal or state.</summary>
    public class EasyStepCompleteLocation
    {
        public EasyStepCompleteLocation(string formsetId, bool isFederal, EZStepLocation location)
        {
            FormsetId = formsetId;
            IsFederal = isFederal;
            Location = location;
        }

        public string FormsetId { get; private set; }

        public bool IsFederal { get; private set; }

        public EZStepLocation Location { get; private set; }
    }
}
