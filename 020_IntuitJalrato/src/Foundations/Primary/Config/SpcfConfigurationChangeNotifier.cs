using System;
using System.Collections.Generic;

using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Portability.Reflect;

using Intuit.Jalrato.Foundations.Primary.Config.Util;

namespace Intuit.Jalrato.Foundations.Primary.Config
{
    /// <summary>
    /// Keeps a static map from module id to that module's change listeners, shared by every caller
    /// in the process, and notifies them in the order they were added.
    /// </summary>
    internal class SpcfConfigurationChangeNotifier
    {
        #region Constructors

        public SpcfConfigurationChangeNotifier()
        {
        }
        #endregion

        #region Public methods

        /// <summary> Adds a configuration listener for a particular
        /// Configuration module where moduleId is the name of the
        /// Configuration module.
        /// </summary>
        /// <exception cref="SpcfParamValidationException"> 
        /// If listener is null.
        /// </exception>
        /// <exception cref="SpcfMetaConfigEntryMissingException">
        /// If module is not registered with SpcfConfigurationManager
        /// </exception>
        public static void AddListener(System.String moduleId, ISpcfConfigurationChangeListener listener)
        {
            // Validate Parameters.
            SpcfParamValidator.CheckIsNotNull(listener, "listener");
            // Listeners can only be added for a module id that SpcfConfigurationManager knows
            // about.
            CheckModuleIdExists(moduleId);

            // Synchronize the modification of Listeners
            lock (Listeners)
            {
                // Find Listeners for module.
                SpcfList<ISpcfConfigurationChangeListener> moduleListeners = Listeners.GetItem(moduleId);
                // The first listener for a module creates its list; the list is kept even after it
                // becomes empty.
                if (moduleListeners == null)
                {
                    // Create a list of module listeners if none currently exist.
                    moduleListeners = Factory.CreateArrayList<ISpcfConfigurationChangeListener>();
                    Listeners.Add(moduleId, moduleListeners);
                }

                // Add listener to module's configuration listeners.
                moduleListeners.Add(listener);
            }
        }

        /// <summary> Removes the specified listener from the configuration module's list.
        /// If the listener does not exist, the removal is ignored.
        /// </summary>
        /// <exception cref="SpcfParamValidationException"> 
        /// If listener is null.
        /// </exception>
        /// <exception cref="SpcfMetaConfigEntryMissingException">
        /// If module is not registered with SpcfConfigurationManager
        /// </exception>
        public static void RemoveListener(System.String moduleId, ISpcfConfigurationChangeListener listener)
        {
            // Validate Parameters.
            SpcfParamValidator.CheckIsNotNull(listener, "listener");
            CheckModuleIdExists(moduleId);

            // Synchronize the modification of Listeners
            lock (Listeners)
            {
                // Find Listeners for module.
                SpcfList<ISpcfConfigurationChangeListener> moduleListeners = Listeners.GetItem(moduleId);
                // A module with no listener list is treated as nothing to remove.
                if (moduleListeners != null)
                {
                    // remove the listener from list.
                    moduleListeners.Remove(listener);
                }
            }
        }

        /// <summary> Removes all listener from the configuration module's list. </summary>
        /// <exception cref="SpcfMetaConfigEntryMissingException">
        /// If module is not registered with SpcfConfigurationManager
        /// </exception>
        public static void RemoveListeners(System.String moduleId)
        {
            // Validate Parameters.
            CheckModuleIdExists(moduleId);

            // Note: Not synchronized because get & remove should be atomic
            Listeners.Remove(moduleId);
        }

        /// <summary> 
        /// Notifies all of a Configuration module listeners of a 
        /// configuration change if the configuration change impacts the
        /// client's configuration.
        /// </summary>
        /// <param name="moduleId">
        /// Indicates which configuration module.
        /// </param>
        /// <param name="oldConfig">
        /// Previous configuration.
        /// </param>
        /// <param name="newConfig">
        /// Current configuration.
        /// </param>
        /// <exception cref='SpcfConfigChangeNotificationException'>
        /// If notifying listeners fails. 
        /// </exception>
        /// <exception cref='Intuit.Spc.Foundations.Portability.SpcfParamValidationException'>
        /// If moduleId is null.
        /// </exception>
        public static void NotifyConfigurationListeners(
        System.String moduleId,
        ISpcfImmutableConfiguration oldConfig,
        ISpcfImmutableConfiguration newConfig)
        {
            SpcfParamValidator.CheckIsNotNull(moduleId, "moduleId");

            // If the configurations are equal, no listener is told anything.
            if (SpcfConfigurationComparator.AreEqual(oldConfig, newConfig) == true)
            {
                return;
            }

            // We do not need a synchronized copy here, though it would be safer, because we
            // are expecting the SpcfConfigurationManager to be the only one to call
            // NotifyConfigurationListeners (which all are synchronized).
            SpcfList<ISpcfConfigurationChangeListener> listenerList = Listeners.GetItem(moduleId);

            if (listenerList != null)
            {
                // All to Remove() and/or Add() while walking through iterator
                lock (Listeners)
                {
                    // Walks a copy of the list under the lock, so a listener added or removed
                    // during notification does not disturb the walk. Calls back into AddListener or RemoveListener from OnChange
                    // run on the same thread, so they re-enter the lock and are not blocked by it.
                    SpcfList<ISpcfConfigurationChangeListener> snapshot = Factory.CreateArrayList<ISpcfConfigurationChangeListener>();
                    ISpcfIterator<ISpcfConfigurationChangeListener> copyIterator = listenerList.Iterator;
                    while (copyIterator.HasNext())
                    {
                        snapshot.Add(copyIterator.Next());
                    }
                    ISpcfIterator<ISpcfConfigurationChangeListener> listenerIterator = snapshot.Iterator;

                    while (listenerIterator.HasNext())
                    {
                        // Notify all registered listeners that a configuration change has
                        // occured.
                        ISpcfConfigurationChangeListener listener = listenerIterator.Next();

                        // The first listener that throws is removed and the loop ends with a
                        // SpcfConfigChangeNotificationException; listeners after it are not
                        // notified of this change.
                        try
                        {
                            listener.OnChange(moduleId, newConfig);
                        }
                        catch (System.Exception e)
                        {
                            // Remove the listener from the Listeners SpcfList.
                            listenerList.Remove(listener);
                            throw new SpcfConfigChangeNotificationException(
                                SpcfClass.ClassNameForObject(listener), moduleId,
                                "A configuration change listener failed and has been removed from Notifier", e
                            );
                        }
                    }
                }
            }
        }

        /// <summary> 
        /// Notifies all of a module's  listeners of a configuration change 
        /// where the change affects only a single configuration entry.
        /// </summary>
        /// <param name="moduleId">
        /// Indicates which configuration module.
        /// </param>
        /// <param name="configurationKey">
        /// Indicates which configuration entry has changed.
        /// </param>
        /// <param name="newValue">
        /// Current configuration value.
        /// </param>
        /// <exception cref='SpcfConfigChangeNotificationException'>
        /// If notifying listeners fails. 
        /// </exception>
        /// <exception cref='Intuit.Spc.Foundations.Portability.SpcfParamValidationException'>
        /// If moduleId is null.
        /// </exception>
        public static void NotifyConfigurationListeners(
        System.String moduleId,
        System.String configurationKey,
        System.Object newValue)
        {
            // Unlike the whole-configuration overload, there is no equality check, so listeners
            // are told even if the value is unchanged.
            SpcfParamValidator.CheckIsNotNull(moduleId, "moduleId");

            // We do not need a synchronized copy here, though it would be safer, because we
            // are expecting the SpcfConfigurationManager to be the only one to call
            // NotifyConfigurationListeners (which all are synchronized).
            SpcfList<ISpcfConfigurationChangeListener> listenerList = Listeners.GetItem(moduleId);

            if (listenerList != null)
            {
                // All to Remove() and/or Add() while walking through iterator
                lock (Listeners)
                {
                    // Walks a copy of the list, as in the other overload.
                    SpcfList<ISpcfConfigurationChangeListener> snapshot = Factory.CreateArrayList<ISpcfConfigurationChangeListener>();
                    ISpcfIterator<ISpcfConfigurationChangeListener> copyIterator = listenerList.Iterator;
                    while (copyIterator.HasNext())
                    {
                        snapshot.Add(copyIterator.Next());
                    }
                    ISpcfIterator<ISpcfConfigurationChangeListener> listenerIterator = snapshot.Iterator;
                    while (listenerIterator.HasNext())
                    {
                        // Notify all registered listeners that a configuration change has
                        // occured.
                        ISpcfConfigurationChangeListener listener = listenerIterator.Next();

                        // Failure handling is the same as in the other overload: the failing
                        // listener is dropped and the rest are skipped.
                        try
                        {
                            listener.OnChange(moduleId, configurationKey, newValue);
                        }
                        catch (System.Exception e)
                        {
                            // Remove the listener from the Listeners SpcfList.
                            listenerList.Remove(listener);
                            throw new SpcfConfigChangeNotificationException(
                                SpcfClass.ClassNameForObject(listener), moduleId,
                                "A configuration change listener failed and has been removed from Notifier", e
                            );
                        }
                    }
                }
            }
        }
        #endregion

        #region Private methods

        /// <exception cref="SpcfMetaConfigEntryMissingException">
        /// If module is not registered with SpcfConfigurationManager
        /// </exception>
        private static void CheckModuleIdExists(String moduleId)
        {
            if (!SpcfConfigurationManager.Instance.HasModuleId(moduleId))
            {
                throw new SpcfMetaConfigEntryMissingException(moduleId, "Missing provider for module '" + moduleId + "'.");
            }
        }
        #endregion

        #region Fields

        /// <summary>
        /// Listeners is the lock object for every synchronized block in this class, so it must not
        /// be replaced.
        /// </summary>
        private static readonly SpcfFactory Factory = SpcfFactory.Instance;

        // Hashmap of listeners.  
        private static readonly SpcfHashMap<System.String, SpcfList<ISpcfConfigurationChangeListener>> Listeners = Factory.CreateHashMap<System.String, SpcfList<ISpcfConfigurationChangeListener>>();
        #endregion
    }
}
