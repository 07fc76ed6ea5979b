/*
 * An Entity Framework entity object for the QueueItem type of the MetrixModel conceptual model,
 * reached through MetrixEntities.QueueItems and AddToQueueItems. Each item has a QueueItemId key,
 * a required CreateDate, a Processed flag with an optional ProcessedDate, required Content and
 * AssemblyQualifiedContentType strings, and a failed-attempt counter. Setters share one sequence:
 * the Changing hook, ReportPropertyChanging, SetValidValue, ReportPropertyChanged and the Changed
 * hook. Only the key setter skips equal values. CreateQueueItem fills every non-nullable member,
 * so ProcessedDate is the only member it leaves null.
 */
using System;

namespace Intuit.Jalrato.Map.Features.Metrix.Models
{
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="MetrixModel", Name="QueueItem")]
    [global::System.Serializable()]
    public partial class QueueItem : global::System.Data.Objects.DataClasses.EntityObject
    {
        /// <summary>
        /// Create a new QueueItem object.
        /// </summary>
        /// <param name="queueItemId">Initial value of the QueueItemId property.</param>
        /// <param name="createDate">Initial value of the CreateDate property.</param>
        /// <param name="processed">Initial value of the Processed property.</param>
        /// <param name="content">Initial value of the Content property.</param>
        /// <param name="assemblyQualifiedContentType">Initial value of the AssemblyQualifiedContentType property.</param>
        /// <param name="numberOfConsecutiveFailedProcessAttempts">Initial value of the NumberOfConsecutiveFailedProcessAttempts property.</param>
        public static QueueItem CreateQueueItem(global::System.Int32 queueItemId, global::System.DateTime createDate, global::System.Boolean processed, global::System.String content, global::System.String assemblyQualifiedContentType, global::System.Int32 numberOfConsecutiveFailedProcessAttempts)
        {
            // Assignments run through the setters in order. A null content throws a
            // ConstraintException at the Content line after QueueItemId, CreateDate and Processed
            // are already set on an object that is then discarded; a null
            // assemblyQualifiedContentType throws one line later.
            QueueItem queueItem = new QueueItem();
            queueItem.QueueItemId = queueItemId;
            queueItem.CreateDate = createDate;
            // processed and ProcessedDate are not tied together: a caller passing true here still
            // gets a null ProcessedDate.
            queueItem.Processed = processed;
            queueItem.Content = content;
            queueItem.AssemblyQualifiedContentType = assemblyQualifiedContentType;
            queueItem.NumberOfConsecutiveFailedProcessAttempts = numberOfConsecutiveFailedProcessAttempts;
            return queueItem;
        }
    
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = true, IsNullable = false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int32 QueueItemId
        {
            get
            {
                return _QueueItemId;
            }
            set
            {
                // A same-value assignment is skipped entirely; with the default of 0,
                // CreateQueueItem(0, ...) therefore raises no key notifications at all.
                if (_QueueItemId != value)
                {
                    // Runs before the context is told, so throwing here vetoes the key change with
                    // nothing reported.
                    OnQueueItemIdChanging(value);
                    ReportPropertyChanging("QueueItemId");
                    _QueueItemId = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("QueueItemId");
                    OnQueueItemIdChanged();
                }
            }
        }
        private global::System.Int32 _QueueItemId;
        /// <summary>
        /// Optional hooks: with no implementing declaration, calls to them and their argument
        /// evaluation are removed, so the setter reduces to the reports and the store.
        /// </summary>
        partial void OnQueueItemIdChanging(global::System.Int32 value);
        partial void OnQueueItemIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.DateTime CreateDate
        {
            get
            {
                return _CreateDate;
            }
            set
            {
                OnCreateDateChanging(value);
                ReportPropertyChanging("CreateDate");
                // CreateDate has no null state; an instance made with new and never assigned holds
                // DateTime.MinValue, and the setter keeps the Kind it is given.
                _CreateDate = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("CreateDate");
                OnCreateDateChanged();
            }
        }
        private global::System.DateTime _CreateDate;
        partial void OnCreateDateChanging(global::System.DateTime value);
        partial void OnCreateDateChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<global::System.DateTime> ProcessedDate
        {
            get
            {
                return _ProcessedDate;
            }
            set
            {
                OnProcessedDateChanging(value);
                ReportPropertyChanging("ProcessedDate");
                // Null is allowed and is the starting value; nothing here compares ProcessedDate
                // with CreateDate, so a date earlier than creation is accepted.
                _ProcessedDate = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("ProcessedDate");
                OnProcessedDateChanged();
            }
        }
        private Nullable<global::System.DateTime> _ProcessedDate;
        partial void OnProcessedDateChanging(Nullable<global::System.DateTime> value);
        partial void OnProcessedDateChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Boolean Processed
        {
            get
            {
                return _Processed;
            }
            set
            {
                OnProcessedChanging(value);
                ReportPropertyChanging("Processed");
                // Setting Processed never touches ProcessedDate or the failure counter; keeping
                // those three in agreement is up to the caller.
                _Processed = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Processed");
                OnProcessedChanged();
            }
        }
        private global::System.Boolean _Processed;
        partial void OnProcessedChanging(global::System.Boolean value);
        partial void OnProcessedChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String Content
        {
            get
            {
                return _Content;
            }
            set
            {
                OnContentChanging(value);
                ReportPropertyChanging("Content");
                // false makes this non-nullable: null throws a ConstraintException after
                // ReportPropertyChanging, leaving the old content in the field. An empty string
                // passes, and the setter sets no length limit.
                _Content = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Content");
                OnContentChanged();
            }
        }
        /// <summary>
        /// Backing field; assigning it directly skips both the null check and the change reports.
        /// </summary>
        private global::System.String _Content;
        partial void OnContentChanging(global::System.String value);
        partial void OnContentChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String AssemblyQualifiedContentType
        {
            get
            {
                return _AssemblyQualifiedContentType;
            }
            set
            {
                OnAssemblyQualifiedContentTypeChanging(value);
                ReportPropertyChanging("AssemblyQualifiedContentType");
                // Same non-nullable rule as Content. The string is stored as text only; nothing in
                // this class resolves it to a Type or checks that it names one.
                _AssemblyQualifiedContentType = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("AssemblyQualifiedContentType");
                OnAssemblyQualifiedContentTypeChanged();
            }
        }
        private global::System.String _AssemblyQualifiedContentType;
        partial void OnAssemblyQualifiedContentTypeChanging(global::System.String value);
        partial void OnAssemblyQualifiedContentTypeChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int32 NumberOfConsecutiveFailedProcessAttempts
        {
            get
            {
                return _NumberOfConsecutiveFailedProcessAttempts;
            }
            set
            {
                OnNumberOfConsecutiveFailedProcessAttemptsChanging(value);
                ReportPropertyChanging("NumberOfConsecutiveFailedProcessAttempts");
                // Any Int32 is accepted, negative included; resetting the counter to zero reports
                // a change like any other assignment, even when it is already zero.
                _NumberOfConsecutiveFailedProcessAttempts = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("NumberOfConsecutiveFailedProcessAttempts");
                OnNumberOfConsecutiveFailedProcessAttemptsChanged();
            }
        }
        /// <summary>
        /// Default 0 for instances made with new; CreateQueueItem sets it from its last parameter.
        /// </summary>
        private global::System.Int32 _NumberOfConsecutiveFailedProcessAttempts;
        partial void OnNumberOfConsecutiveFailedProcessAttemptsChanging(global::System.Int32 value);
        partial void OnNumberOfConsecutiveFailedProcessAttemptsChanged();
    }
}
