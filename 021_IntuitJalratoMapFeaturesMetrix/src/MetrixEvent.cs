/*
 * Defines the concrete named event with free-form string properties, checks it before queueing and
 * turns a batch into QuickBase record rows. Validate rejects a missing name or a blank property
 * key and shortens long property values. SaveEventsToQuickBase writes one Metrix Events row per
 * event through the supplied add method and reads back the new record ids. It then uses each id to
 * link that event's property rows, written in a second call. Field ids and table aliases come from
 * MetrixConfiguration.Current, and any other event type in the batch is handed back unsent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;
using System.Collections;
using Intuit.Jalrato.Map.Features.Metrix.Models;
using System.Diagnostics;
using Intuit.Jalrato.Map.Features.Metrix.Xml;
using System.Collections.ObjectModel;
using Intuit.Jalrato.Map.Features.Metrix.Tracing;
using System.Xml.Serialization;

namespace Intuit.Jalrato.Map.Features.Metrix
{
    /// <summary>
    /// An empty root namespace makes the serialized element carry no XML namespace.
    /// </summary>
    [XmlRoot( Namespace = "" )]
    public sealed class MetrixEvent : AbstractMetrixEvent
    {
        #region Public API
        /// <summary>
        /// This constructor should be used by dependency injection frameworks.
        /// </summary>
        public MetrixEvent(int applicationConfigurationId)
            : base (applicationConfigurationId)
        {
            // Both constructors create the property collection, so Validate and
            // SaveEventsToQuickBase can enumerate it without a null check.
            this.AdditionalProperties = new XmlSerializableNameValueCollection();
        }

        /// <summary>
        /// This constructor should NEVER be used.  It is necessary for XML deserialization.
        /// </summary>
        public MetrixEvent()
        {
            this.AdditionalProperties = new XmlSerializableNameValueCollection();
        }
        public string
            EventName
        {
            get;
            set;
        }

        public XmlSerializableNameValueCollection
            AdditionalProperties
        {
            get;
            set;
        }
        #endregion

        protected override void
            Validate()
        {
            base.Validate();

            // Runs after the base checks; a null or empty name stops validation before any
            // property is examined.
            if ( String.IsNullOrEmpty( this.EventName ) )
            {
                throw new MetrixDataException( "The EventName must be set before this item can be added to the queue." );
            }

            foreach ( string additionalPropertiesKey in this.AdditionalProperties.AllKeys )
            {
                if ( string.IsNullOrEmpty( additionalPropertiesKey ) )
                {
                    throw new MetrixDataException( "MetrixEvent additional property key name must not be empty or null." );
                }

                string additionalPropertiesValue = this.AdditionalProperties[additionalPropertiesKey];

                if ( !string.IsNullOrEmpty( additionalPropertiesValue )
                    && additionalPropertiesValue.Length > 4000 )
                {
                    // With a debugger attached an over-long value throws instead of being
                    // truncated.
                    if ( Debugger.IsAttached )
                    {
                        throw new MetrixDataException( @"MetrixEvent named: '" + this.EventName + @"' has additional property value for key: '" + additionalPropertiesKey +
                            @"' that is too long. Max length of property values is " + 4000 + @"." );
                    }

                    // Keeps 3999 characters and appends a one-character ellipsis, so a
                    // 5000-character value is stored as exactly 4000 characters, the same limit
                    // the check uses.
                    additionalPropertiesValue = additionalPropertiesValue.Substring( 0, 4000 - 1 ) + "…";
                    this.AdditionalProperties[additionalPropertiesKey] = additionalPropertiesValue;
                }
            }
        }

        protected internal override List<AbstractMetrixEvent>
            SaveEventsToQuickBase( AbstractMetrixEvent.AddMetrixRecords addRecordMethod, MetrixClientConfiguration config, List<AbstractMetrixEvent> events, out Collection<int> transactionIds )
        {
            transactionIds = new Collection<int>();

            try
            {
                MetrixTraceSource.Instance.Enter();

                List<AbstractMetrixEvent> returnedEvents = new List<AbstractMetrixEvent>();
    
                List<MetrixEvent> allMetrixEvents = new List<MetrixEvent>();
                List<System.Collections.SortedList> metrixEvents = new List<System.Collections.SortedList>();
                foreach ( AbstractMetrixEvent eventBase in events )
                {
                    // Exact type match: only MetrixEvent instances are turned into rows, and
                    // everything else goes back to the caller in the returned list.
                    if ( eventBase.GetType() == typeof( MetrixEvent ) )
                    {
                        System.Collections.SortedList newItem = new System.Collections.SortedList();

                        // The configuration holds the percentage scaled by 1000 as an integer; for
                        // example 12500 becomes 12.5f, which is sent with every row of the batch.
                        float throttlingPecentage = (float)config.ThrottlingPercentageTimes1000/1000f;
                        // Each row is a SortedList keyed by QuickBase field id, so the six ids
                        // used here must differ or Add throws.
                        newItem.Add(MetrixConfiguration.Current.EventNameFieldId, ((MetrixEvent)eventBase).EventName);
                        newItem.Add(MetrixConfiguration.Current.CreatedLocalDateTimeFieldId, eventBase.CreatedLocalDateTime);
                        newItem.Add(MetrixConfiguration.Current.CreatedNetworkUtcDateTimeFieldId, eventBase.CreatedNetworkUtcDateTime);
                        newItem.Add(MetrixConfiguration.Current.RelatedApplicationConfigurationFieldId, eventBase.ApplicationConfigurationId);
                        newItem.Add(MetrixConfiguration.Current.MetrixEventSourceFieldId, eventBase.MetrixEventSource);
                        newItem.Add(MetrixConfiguration.Current.MetrixEventsThrottlingPercentageFieldId, throttlingPecentage);

                        metrixEvents.Add(newItem);
                        allMetrixEvents.Add( (MetrixEvent)eventBase );
                    }
                    else
                    {
                        returnedEvents.Add( eventBase );
                    }
                }

                int noOfRecordsAdded = 0;
                int noOfRecordsUpdated = 0;
                int noOfRecordsUnchanged = 0;
                int[] transactionIdsArr = new int[0];
                
                // The add method is only called when at least one MetrixEvent was found; an empty
                // batch yields no ids and no property rows.
                if (metrixEvents.Count > 0)
                {
                    addRecordMethod.Invoke(MetrixConfiguration.Current.QuickBaseMetrixEventsTableAlias, metrixEvents.ToArray(),
                        out noOfRecordsAdded, out noOfRecordsUpdated, out noOfRecordsUnchanged, out transactionIdsArr);
                }
                else
                {
                    transactionIdsArr = new int[0];
                }

                // The out collection receives the ids from this first call only, which are the ids
                // of the new Metrix Events records.
                foreach ( int t in  transactionIdsArr )
                {
                    transactionIds.Add( t );
                }
                
                List<System.Collections.SortedList> additionalProperties = new List<System.Collections.SortedList>();
                // Pairs the i-th returned id with the i-th MetrixEvent, so this relies on the add
                // method returning ids in the same order as the submitted rows.
                for (int i = 0; i < transactionIdsArr.Length; i++)
                {
                    int relatedMetrixEventId = transactionIdsArr[i];
                    foreach (string key in allMetrixEvents[i].AdditionalProperties.Keys)
                    {
                        System.Collections.SortedList newProperty = new System.Collections.SortedList();
                        // Each property becomes its own row whose related-event field holds the
                        // parent record id.
                        newProperty.Add(MetrixConfiguration.Current.RelatedMetrixEventFieldId, relatedMetrixEventId);
                        newProperty.Add(MetrixConfiguration.Current.PropertyNameFieldId, key);
                        newProperty.Add(MetrixConfiguration.Current.PropertyValueFieldId, allMetrixEvents[i].AdditionalProperties[key]);
                        additionalProperties.Add(newProperty);
                    }
                }
                if (additionalProperties.Count > 0)
                {
                    // This second call overwrites the counters and the id array, and its results
                    // are not used further.
                    addRecordMethod.Invoke(MetrixConfiguration.Current.QuickBaseMetrixEventAdditionalPropertiesTableAlias, additionalProperties.ToArray(),
                        out noOfRecordsAdded, out noOfRecordsUpdated, out noOfRecordsUnchanged, out transactionIdsArr);
                }
                
                return returnedEvents;
            }
            catch( Exception ex )
            {
                // Logs and rethrows the original exception; the finally block pairs Exit with the
                // Enter above on every path.
                MetrixTraceSource.Instance.Error(ex);
                throw;
            }
            finally
            {
                MetrixTraceSource.Instance.Exit();
            }
        }
    }
}
