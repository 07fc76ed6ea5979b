using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Reflection;
using System.ComponentModel;
using System.Globalization;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements;
using data = Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Properties
{
   /// <summary>
   /// Used to get the offering properties associated with an entitlement.
   /// </summary>
   /// <example>
   /// <code>
   /// using System;
   /// using Intuit.Jalrato.Map.Features.EntitlementClient.Api;
   /// 
   /// namespace APIDoc
   /// {
   ///    class Program
   ///    {
   ///       static void Main (string[] args)
   ///       {
   ///          try
   ///          {
   ///             EntitlementParam entitlementParam = new EntitlementParam("E-ACCOUNTANTS", "LICENSENUM", "CODE", "JD", "TSTSVC", "DEV");
   ///
   ///             Manifest manifest = new Manifest("manifest.oem");
   ///             manifest.SetEntitlementParam(entitlementParam);
   ///
   ///             OfferingEntitlement offeringEntitlement = manifest.GetOfferingEntitlement(entitlementParam);
   ///             OfferingProperties offeringProperties = offeringEntitlement.GetOfferingProperties();
   ///
   ///             if ((bool)offeringProperties.GetPropertyValue("EPT_OFFERINGEXPIRES") == false)
   ///             {
   ///                Console.Write("Offering Doesn't Expire\n");
   ///             }
   ///             else
   ///             {
   ///                Console.Write("Offering Expires - End Date = " + offeringProperties.GetPropertyValue("EPT_OFFERINGENDDATE") + "\n");
   ///                Console.Write("Offering Expires - End Date - Already Formatted = " + offeringProperties.GetPropertyValue("EPT_OFFERINGENDDATE_FORMATTED")+"\n");
   ///             }
   ///
   ///             Console.Write("Offering Start Date = " + offeringProperties.GetPropertyValue("EPT_OFFERINGSTARTDATE") + "\n");
   ///
   ///             Console.Write("Offering Start Date - Already Formatted = " + offeringProperties.GetPropertyValue("EPT_OFFERINGSTARTDATE_FORMATTED") + "\n");
   ///
   ///             IPropertyEnumerator propertyEnum = offeringProperties.PropertyEnumerator;
   ///             while (propertyEnum.MoveNext())
   ///             {
   ///                Console.Write("Property: " + propertyEnum.Current.Name + "\n");
   ///                Console.Write("Value: " + propertyEnum.Current.Value + "\n");
   ///             }
   ///          }
   ///          catch (Exception e)
   ///          {
   ///             Diagnostics.ErrorLog errorLog = Diagnostics.ErrorLog.GetErrorLog(Diagnostics.Constants.API_AREA);
   /// 
   ///             if (errorLog != null)
   ///             {
   ///                errorLog.Write("Error Verifying Entitlement: ", e);
   ///             }
   /// 
   ///             Console.WriteLine(e.Message);
   ///          }
   ///       }
   ///    }
   /// }
   /// </code>
   /// </example>
   /// <seealso cref="Intuit.Jalrato.Map.Features.EntitlementClient.Api.Properties.Property"/>
   /// <seealso cref="Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements.Custom.OfferingEntitlement"/>
   [ClassInterface(ClassInterfaceType.None)]
   [ComVisible(false)]
   [EditorBrowsable(EditorBrowsableState.Never)]
   public class OfferingProperties: IOfferingProperties
   {
      private static readonly ILog mLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
      private FileInfo mManifestFileInfo = null;
      private SortedList mProperties = null;

      internal OfferingProperties(FileInfo manifestFileInfo, EntitlementParam entitlementParam)
      {
         mManifestFileInfo = manifestFileInfo;

         mProperties = new SortedList();

         Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data.Properties propertyCollection =
            data.EntitlementDataStore.GetEntitlementDataStore(mManifestFileInfo).GetEntitlementData(entitlementParam.CustomParam, entitlementParam.OfferingCode).Properties;

         ProcessPropertyCollection(propertyCollection);
      }

      internal OfferingProperties(data.Properties properties)
      {
         mProperties = new SortedList();
         ProcessPropertyCollection(properties);
      }

      private void ProcessPropertyCollection(data.Properties propertyCollection)
      {
         //Get strings
         int stringpropCount = propertyCollection.GetStringPropertyCount();
         for (int i = 0; i < stringpropCount; i++)
         {
            data.StringProperty dsp = propertyCollection.GetStringProperty(i);
            StringProperty property = new StringProperty(dsp.Name, dsp.Value);
            mProperties[dsp.Name.ToUpper()] = property;
         }

         //Get booleans
         int booleanpropCount = propertyCollection.GetBooleanPropertyCount();
         for (int i = 0; i < booleanpropCount; i++)
         {
            data.BooleanProperty dbp = propertyCollection.GetBooleanProperty(i);
            BooleanProperty property = new BooleanProperty(dbp.Name, bool.Parse(dbp.Value));
            mProperties[dbp.Name.ToUpper()] = property;
         }

         //Get ints
         int intpropCount = propertyCollection.GetIntegerPropertyCount();
         for (int i = 0; i < intpropCount; i++)
         {
            data.IntegerProperty dip = propertyCollection.GetIntegerProperty(i);
            IntegerProperty property = new IntegerProperty(dip.Name, Int32.Parse(dip.Value, NumberFormatInfo.InvariantInfo));
            mProperties[dip.Name.ToUpper()] = property;
         }

         //Get datetimes
         int datetimepropCount = propertyCollection.GetDateTimePropertyCount();
         for (int i = 0; i < datetimepropCount; i++)
         {
            data.DateTimeProperty ddtp = propertyCollection.GetDateTimeProperty(i);
            string dateStr = ddtp.Value;
            DateTimeProperty property = new DateTimeProperty(ddtp.Name, DateTime.Parse(dateStr, CultureInfo.InvariantCulture));
            mProperties[ddtp.Name.ToUpper()] = property;
         }
      }

#if API
      /// <summary>
      /// Checks if a property exists
      /// </summary>
      /// <param name="propertyType">property type to check existance for</param>
      /// <returns>true is the property exists, false otherwise</returns>
#endif
      public bool PropertyExists(string propertyType)
      {
         try
         {
            mLog.Method("ECAPI", MethodInfo.GetCurrentMethod(), propertyType);

            ErrorUtilities.ValidateArgumentsNotNull("propertyType", propertyType);

            return null == ((Property)mProperties[propertyType.ToUpper()]) ? false : true;
         }
         catch (Exception e)
         {
            mLog.Error(e);
            throw;
         }
      }

#if API
      /// <summary>
      /// Gets the value of a property given the property type
      /// </summary>
      /// <param name="propertyType">property type to get the value for</param>
      /// <returns>
      /// Returns the value of the property type
      /// </returns>
      /// <seealso cref="PropertyExists">PropertyExists</seealso>
      /// <seealso cref="Intuit.Jalrato.Map.Features.EntitlementClient.Api.Synchronization.SynchronizationManager"/>
      /// <seealso cref="Intuit.Jalrato.Map.Features.EntitlementClient.Api.Properties.Property"/>
#endif
      public object GetPropertyValue(string propertyType)
      {
         try
         {
            mLog.Method("ECAPI", MethodInfo.GetCurrentMethod(), propertyType);

            ErrorUtilities.ValidateStringArguments("propertyType", propertyType);

            Property property = (Property)mProperties[propertyType.ToUpper()];
            if (null == property)
            {
               throw new PropertyNotFoundException("The property type: " + propertyType + ", does not exist.");
            }

            return property.Value;
         }
         catch (Exception e)
         {
            mLog.Error(e);
            throw;
         }
      }

#if API
      /// <summary>
      /// Returns the property Id corresponding to the <paramref name="propertyValue"/> for
      /// a <paramref name="propertyType"/>.  As an example, EPT_SUBSCRIPTIONLEVEL is a 
      /// valid <paramref name="propertyType"/> and possible 
      /// <paramref name="propertyValue"/> values are DEFAULT_SUBSCRIPTIONLEVEL1, FOO, etc.  
      /// The method will return the property Id values 0, 1, etc.
      /// </summary>
      /// <param name="propertyType">The property type to get the property Id for.</param>
      /// <param name="propertyValue">The property value to get the property Id for.</param>
      /// <returns>An Integer</returns>
      /// <example>
      /// <code>
      /// using System;
      /// using Intuit.Jalrato.Map.Features.EntitlementClient.Api;
      /// 
      /// namespace APIDoc
      /// {
      ///    class Program
      ///    {
      ///       static void Main (string[] args)
      ///       {
      ///          try
      ///          {
      ///             EntitlementParam entitlementParam = new EntitlementParam("E-ACCOUNTANTS", "LICENSENUM", "CODE", "JD", "TSTSVC", "DEV");
      ///
      ///             Manifest manifest = new Manifest("manifest.oem");
      ///             manifest.SetEntitlementParam(entitlementParam);
      ///
      ///             OfferingEntitlement offeringEntitlement = manifest.GetOfferingEntitlement(entitlementParam);
      ///             OfferingProperties offeringProperties = offeringEntitlement.GetOfferingProperties();
      ///
      ///             int propertyId = offeringProperties.GetPropertyIdByValue("EPT_SUBSCRIPTIONLEVEL", "DEFAULT_SUBSCRIPTIONLEVEL1");
      ///             Console.WriteLine("Property Id = " + propertyId);
      ///
      ///             try
      ///             {
      ///                propertyId = offeringProperties.GetPropertyIdByValue("EPT_SUBSCRIPTIONLEVEL", "FOO");
      ///             }
      ///             catch (Exception e)
      ///             {
      ///                Diagnostics.ErrorLog errorLog = Diagnostics.ErrorLog.GetErrorLog(Diagnostics.Constants.SERVICE_AREA);
      ///
      ///                if (errorLog != null)
      ///                {
      ///                   errorLog.Write("GetPropertyIdByValue failed: ", e);
      ///                }
      ///
      ///                Console.WriteLine(e.Message);
      ///             }
      ///          }
      ///          catch (Exception e)
      ///          {
      ///             Diagnostics.ErrorLog errorLog = Diagnostics.ErrorLog.GetErrorLog(Diagnostics.Constants.API_AREA);
      ///
      ///             if (errorLog != null)
      ///             {
      ///                errorLog.Write("Error Verifying Entitlement: ", e);
      ///             }
      ///
      ///             Console.WriteLine(e.Message);
      ///          }
      ///       }
      ///    }
      /// }
      /// </code>
      /// </example>
#endif
      public int GetPropertyIdByValue(string propertyType, object propertyValue)
      {
         try
         {
            mLog.Method("ECAPI", MethodInfo.GetCurrentMethod(), propertyType, propertyValue);

            ErrorUtilities.ValidateStringArguments("propertyType", propertyType);

            ErrorUtilities.ValidateArgumentsNotNull("propertyValue", propertyValue);
            int propertyId = Manifest.GetManifest(mManifestFileInfo).GetPropertyTypeDescriptorByName(propertyType).GetPropertyIdByValue((string)propertyValue);

            mLog.Info(string.Format("Id = {0}", propertyId));
            return propertyId;
         }
         catch (Exception e)
         {
            mLog.Error(e);
            throw;
         }
      }

#if API
      /// <summary>
      /// Returns the property value corresponding to the <paramref name="propertyId"/> for
      /// a <paramref name="propertyType"/>.  <paramref name="propertyType"/> and <paramref name="propertyId"/>
      /// arguments are supplied to the '<see cref="GetPropertyIdByValue">GetPropertyIdByValue</see>' 
      /// method.  As an example, EPT_SUBSCRIPTIONLEVEL is a 
      /// valid <paramref name="propertyType"/> and possible 
      /// <paramref name="propertyId"/> values are 0, 1, etc.  
      /// The method will return the property values DEFAULT_SUBSCRIPTIONLEVEL1, etc.
      /// </summary>
      /// <param name="propertyType">The property type to get the property value for.</param>
      /// <param name="propertyId">The property Id to get the property value for.</param>
      /// <returns>A String</returns>
      /// <example>
      /// <code>
      /// using System;
      /// using Intuit.Jalrato.Map.Features.EntitlementClient.Api;
      /// 
      /// namespace APIDoc
      /// {
      ///    class Program
      ///    {
      ///       static void Main (string[] args)
      ///       {
      ///          try
      ///          {
      ///             EntitlementParam entitlementParam = new EntitlementParam("E-ACCOUNTANTS", "LICENSENUM", "CODE", "JD", "TSTSVC", "DEV");
      ///
      ///             Manifest manifest = new Manifest("manifest.oem");
      ///             manifest.SetEntitlementParam(entitlementParam);
      ///
      ///             OfferingEntitlement offeringEntitlement = manifest.GetOfferingEntitlement(entitlementParam);
      ///             OfferingProperties offeringProperties = offeringEntitlement.GetOfferingProperties();
      ///
      ///             string propertyValue = (string)offeringProperties.GetPropertyValueById("EPT_SUBSCRIPTIONLEVEL", 1);
      ///             Console.WriteLine("Property Value = " + propertyValue);
      ///
      ///             try
      ///             {
      ///                propertyValue = (string)offeringProperties.GetPropertyValueById("EPT_SUBSCRIPTIONLEVEL", 99);
      ///             }
      ///             catch (Exception e)
      ///             {
      ///                Diagnostics.ErrorLog errorLog = Diagnostics.ErrorLog.GetErrorLog(Diagnostics.Constants.SERVICE_AREA);
      ///
      ///                if (errorLog != null)
      ///                {
      ///                   errorLog.Write("GetPropertyIdByValue failed: ", e);
      ///                }
      ///
      ///                Console.WriteLine(e.Message);
      ///             }
      ///          }
      ///          catch (Exception e)
      ///          {
      ///             Diagnostics.ErrorLog errorLog = Diagnostics.ErrorLog.GetErrorLog(Diagnostics.Constants.API_AREA);
      ///
      ///             if (errorLog != null)
      ///             {
      ///                errorLog.Write("Error Verifying Entitlement: ", e);
      ///             }
      ///
      ///             Console.WriteLine(e.Message);
      ///          }
      ///       }
      ///    }
      /// }
      /// </code>
      /// </example>
#endif
      public object GetPropertyValueById(string propertyType, int propertyId)
      {
         try
         {
            mLog.Method("ECAPI", MethodInfo.GetCurrentMethod(), propertyType, propertyId);

            ErrorUtilities.ValidateStringArguments("PropertyType", propertyType);

            string propertyValue = Manifest.GetManifest(mManifestFileInfo).GetPropertyTypeDescriptorByName(propertyType).GetPropertyValueById(propertyId);

            mLog.Info(string.Format("Value = {0}", propertyValue));
            return propertyValue;
         }
         catch (Exception e)
         {
            mLog.Error(e);
            throw;
         }
      }

#if API
      /// <summary>
      /// This enumerator can be used to iterate through all the properties
      /// </summary>
      /// <example>
      /// <code>
      /// using System;
      /// using Intuit.Jalrato.Map.Features.EntitlementClient.Api;
      /// 
      /// namespace APIDoc
      /// {
      ///    class Program
      ///    {
      ///       static void Main (string[] args)
      ///       {
      ///          try
      ///          {
      ///             EntitlementParam entitlementParam = new EntitlementParam("E-ACCOUNTANTS", "LICENSENUM", "CODE", "JD", "TSTSVC", "DEV");
      ///
      ///             Manifest manifest = new Manifest("manifest.oem");
      ///             manifest.SetEntitlementParam(entitlementParam);
      ///
      ///             OfferingEntitlement offeringEntitlement = manifest.GetOfferingEntitlement(entitlementParam);
      ///             OfferingProperties offeringProperties = offeringEntitlement.GetOfferingProperties();
      ///             IPropertyEnumerator propertyEnumerator = offeringProperties.PropertyEnumerator;
      ///
      ///             while (propertyEnumerator.MoveNext())
      ///             {
      ///                Console.WriteLine("Property = " + propertyEnumerator.Current.Name);
      ///                Console.WriteLine("Value = " + propertyEnumerator.Current.Value);
      ///             }
      ///          }
      ///          catch (Exception e)
      ///          {
      ///             Diagnostics.ErrorLog errorLog = Diagnostics.ErrorLog.GetErrorLog(Diagnostics.Constants.API_AREA);
      ///
      ///             if (errorLog != null)
      ///             {
      ///                errorLog.Write("Error Verifying Entitlement: ", e);
      ///             }
      ///
      ///             Console.WriteLine(e.Message);
      ///          }
      ///       }
      ///    }
      /// }
      /// </code>
      /// </example>
      /// <value>PropertyEnumerator</value>
#endif
      public IPropertyEnumerator PropertyEnumerator
      {
         get
         {
            try
            {
               mLog.Method("ECAPI", MethodInfo.GetCurrentMethod());
               return new PropertyEnumerator(mProperties.GetEnumerator());
            }
            catch (Exception e)
            {
               mLog.Error(e);
               throw;
            }
         }
      }
   }
}
