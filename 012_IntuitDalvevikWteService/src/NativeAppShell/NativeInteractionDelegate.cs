/*
 * Receives callbacks from the native app shell and forwards them into this application. Before
 * use, the host supplies a function that answers data requests and a map from action name to
 * handler. Analytics events are flattened into string properties and published as metrics events.
 * Log events go to both the local logger and the cloud logger at the matching level, and the
 * remaining handlers only write the message to the cloud log. Each handler catches its own
 * exceptions and logs them under TAG, so none of them throws back to the shell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Intuit.AppShell.Native.WindowsAppShell;
using Intuit.AppShell.Native.ResponseModel;
using Intuit.Dalvevik.LoggerWindows;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Kernel.Config;
using LogLevel = Intuit.AppShell.Native.LogLevel;

namespace Intuit.Dalvevik.Wte.Service.NativeAppShell
{
    public class NativeInteractionDelegate : INativeInteractionDelegate
    {
        /// <summary>
        /// Prefix for every cloud log entry this instance writes.
        /// </summary>
        private readonly string TAG = string.Empty;
        /// <summary>
        /// When false, the analytics and log handlers return at once, without even their
        /// "Triggered" entries.
        /// </summary>
        private bool LOG = true;

        /// <summary>
        /// Answers dataEventHandler; while it is unset, data requests get an empty string.
        /// </summary>
        private Func<SandBoxResponse,string> GetDataDelegate;
        /// <summary>
        /// Maps an action name to the handler that receives the action's data.
        /// </summary>
        private Dictionary<string, Action<Dictionary<string, object>>> DoActionDelegates;

        public NativeInteractionDelegate(string classTag,bool log=true)
        {
            TAG = classTag;
            LOG =log;
        }

        /// <summary>
        /// Replaces any earlier function; passing null makes data requests return empty again.
        /// </summary>
        public void SetGetDataDelegate(Func<SandBoxResponse, string> func)
        {
            try
            {
                LoggerUtil.CloudLoggingInfo(TAG, "Set GetData Delegates");
                GetDataDelegate = func;
            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError(TAG, "Error on GetData Delegates.\n" + ex);
            }
        }

        /// <summary>
        /// Stores the caller's dictionary itself, so later changes the caller makes to it are seen
        /// by doActionEventHandler.
        /// </summary>
        public void SetDoActionDelegates(Dictionary<string, Action<Dictionary<string, object>>> delegates)
        {
            try
            {
                LoggerUtil.CloudLoggingInfo(TAG, "Set DoAction Delegates");
                DoActionDelegates = delegates;
            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError(TAG, "Error on DoAction Delegates.\n" + ex);
            }
        }
        #region INativeInteractionDelegate Members

        void INativeInteractionDelegate.analyticsEventHandler(SandBoxResponse response)
        {
            try
            {
                if(LOG)
                {
                    LoggerUtil.CloudLoggingInfo(TAG, "AnalyticsEventHandler Triggered");
                    if (response == null)
                        return;
                    // A direct cast, so a payload of another type throws and only the error log
                    // records it, while a null payload stops the handler.
                    Intuit.AppShell.Native.ResponseModel.AnalyticsEvent analytics = (Intuit.AppShell.Native.ResponseModel.AnalyticsEvent)response.payload;
                    if (analytics == null || string.IsNullOrWhiteSpace(analytics.eventName))
                        return;
                    Dictionary<string, string> properties = GetAnalyticsProperties(analytics.eventData);
                    // Published on the metrics event topic with this delegate as sender, carrying
                    // the event name and the flattened properties.
                    Intuit.Dalvevik.Wte.Kernel.ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", this, new Intuit.Dalvevik.Map.MetricsAggregatorEventArgs(analytics.eventName, properties));
                }
            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError(TAG, "Error on Analytics Event Handler.\n" + ex);
            }

        }

        /// <summary>
        /// Returns an empty string when the response or the delegate is missing, the delegate's
        /// result otherwise, and null when anything throws.
        /// </summary>
        string INativeInteractionDelegate.dataEventHandler(SandBoxResponse response)
        {
            try
            {
                LoggerUtil.CloudLoggingInfo(TAG, "DataEventHandler Triggered");
                if (response == null)
                    return string.Empty;

                if (GetDataDelegate == null)
                    return string.Empty;

                return GetDataDelegate(response);
            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError(TAG, "Error on Data Event Handler.\n" + ex);
            }
            return null;
        }

        void INativeInteractionDelegate.defaultHandler(Dictionary<string, object> message)
        {
            try
            {
                if (message == null)
                    return;
                LoggerUtil.CloudLoggingInfo(TAG, message);
            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError(TAG, "Error on Default Handler.\n" + ex);
            }
        }

        void INativeInteractionDelegate.displayShellEventHandler(Dictionary<string, object> message)
        {
            try
            {
                if (message == null)
                    return;
                LoggerUtil.CloudLoggingInfo(TAG, message);
            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError(TAG, "Error on Display Shell Event Handler.\n" + ex);
            }
        }

        void INativeInteractionDelegate.doActionEventHandler(SandBoxResponse response)
        {
            try
            {
                LoggerUtil.CloudLoggingInfo(TAG, "DoActionEventHandler Triggered");
                if (response == null)
                    return;

                if (DoActionDelegates == null)
                    return;

                DoAction action = (DoAction)response.payload;

                // The dictionary indexer throws for an action name that is not registered, so an
                // unknown action ends in the error log rather than a call.
                Action<Dictionary<string, object>> dele = DoActionDelegates[action.action.ToString()];

                // A registered name mapped to a null handler is skipped without logging.
                if (dele == null)
                    return;

                dele(action.data);
                LoggerUtil.CloudLoggingInfo(TAG, "DoActionEventHandler Completed");
            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError(TAG, "Error on DoAction Event Handler.\n" + ex);
            }
        }

        void INativeInteractionDelegate.logEventHandler(SandBoxResponse response)
        {
            try
            {
                if(LOG)
                {
                    LoggerUtil.CloudLoggingInfo(TAG, "LogEventHandler Triggered");
                    if (response == null)
                        return;
                    StringBuilder sb = new StringBuilder();
                    var logging = (Intuit.AppShell.Native.ResponseModel.Logging)response.payload;
                    if (logging == null)
                        return;

                    // Levels outside LogLevel are dropped silently.
                    if (!Enum.IsDefined(typeof(LogLevel), logging.level))
                        return;
                    // Each level is written to both the local logger and the cloud logger; a
                    // defined level with no case here writes only the completion entry.
                    switch ((LogLevel)logging.level)
                    {
                        case LogLevel.FATAL:
                            Intuit.Dalvevik.Map.Logger.Instance().Fatal(response);
                            LoggerUtil.CloudLoggingFatal(TAG, response);
                            break;
                        case LogLevel.ERROR:
                            Intuit.Dalvevik.Map.Logger.Instance().Error(response);
                            LoggerUtil.CloudLoggingError(TAG, response);
                            break;
                        case LogLevel.WARNING:
                            Intuit.Dalvevik.Map.Logger.Instance().Warn(response);
                            LoggerUtil.CloudLoggingWarn(TAG, response);
                            break;
                        case LogLevel.INFO:
                            Intuit.Dalvevik.Map.Logger.Instance().Info(response);
                            LoggerUtil.CloudLoggingInfo(TAG, response);
                            break;
                        case LogLevel.DEBUG:
                            Intuit.Dalvevik.Map.Logger.Instance().Debug(response);
                            LoggerUtil.CloudLoggingDebug(TAG, response);
                            break;
                    }
                    LoggerUtil.CloudLoggingInfo(TAG, "LogEventHandler Completed");
                }                
            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError(TAG, "Error on Log Event Handler.\n" + ex);
            }
        }

        void INativeInteractionDelegate.navigationEventHandler(Dictionary<string, object> message)
        {
            try
            {
                if (message == null)
                    return;
                LoggerUtil.CloudLoggingInfo(TAG, message);
            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError(TAG, "Error on Navigation Event Handler.\n" + ex);
            }
        }

        void INativeInteractionDelegate.showHelpTopicEventHandler(Dictionary<string, object> message)
        {
            try
            {
                if (message == null)
                    return;
                LoggerUtil.CloudLoggingInfo(TAG, message);
            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError(TAG, "Error on Show help topic Event Handler.\n" + ex);
            }
        }

        void INativeInteractionDelegate.webShellEventHandler(SandBoxResponse response)
        {
            try
            {
                if (response == null)
                    return;
                LoggerUtil.CloudLoggingInfo(TAG, response);
            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError(TAG, "Error on Webshell Event Handler.\n" + ex);
            }
        }

        void INativeInteractionDelegate.widgetEventHandler(Dictionary<string, object> message)
        {
            try
            {
                if (message == null)
                    return;
                LoggerUtil.CloudLoggingInfo(TAG, message);
            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError(TAG, "Error on Widget Event Handler.\n" + ex);
            }
        }

        #endregion

        /// <summary>
        /// Flattens nested dictionaries into colon-joined keys. For example,
        /// {"a":1,"b":{"c":"x","d":{"e":2}}} becomes {"a":"1","b:c":"x","b:d:e":"2"}. The first
        /// value seen for a key wins on both paths: the ContainsKey check skips later scalars, and
        /// the GroupBy keeps First from the existing entries. Values that are not
        /// Dictionary&lt;string, object&gt;, including other collection types, go through
        /// Convert.ToString, which turns a null value into an empty string.
        /// </summary>
        private Dictionary<string, string> GetAnalyticsProperties(Dictionary<string, object> eventData)
        {
            try
            {
                LoggerUtil.CloudLoggingInfo(TAG, "GetAnalyticsProperties Triggered");
                if (eventData == null)
                    return new Dictionary<string, string>();
                Dictionary<string, string> properties = new Dictionary<string, string>();
                foreach (KeyValuePair<string, object> prop in eventData)
                {
                    if (prop.Value is Dictionary<string, object>)
                    {
                        Dictionary<string, string> nestedProps = GetAnalyticsProperties((Dictionary<string, object>)prop.Value);
                        if (nestedProps != null)
                        {
                            nestedProps = nestedProps.ToDictionary(pair => prop.Key + ":" + pair.Key, pair => pair.Value);
                            properties = properties.Concat(nestedProps)
                           .GroupBy(d => d.Key)
                           .ToDictionary(d => d.Key, d => d.First().Value);
                        }
                    }
                    else
                    {
                        if (!properties.ContainsKey(prop.Key))
                            properties.Add(prop.Key, Convert.ToString(prop.Value));
                    }
                }
                LoggerUtil.CloudLoggingInfo(TAG, "GetAnalyticsProperties Completed");
                return properties;
            }
            catch(Exception ex)
            {
                LoggerUtil.CloudLoggingError(TAG, "Error on Get analytics properties.\n" + ex);
            }
            // Reached only after an exception, in which case any partial result is discarded. In a
            // nested call, the parent receives an empty dictionary for that branch and carries on
            // with its remaining keys.
            return new Dictionary<string, string>();
        }
    }
}
