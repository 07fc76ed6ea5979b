using System;
using System.Runtime.InteropServices;
using System.Reflection;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
using System.ComponentModel;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Properties
{
   /// <summary>
   /// Used to get the offering properties associated with an entitlement.
   /// <seealso cref="Intuit.Jalrato.Map.Features.EntitlementClient.Api.Properties.OfferingProperties"/>
   /// <seealso cref="Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements.Custom.OfferingEntitlement"/>
   /// </summary>
   [ClassInterface(ClassInterfaceType.None)]
   [ComVisible(false)]
   [EditorBrowsable(EditorBrowsableState.Never)]
   public abstract class Property: IProperty
   {
      private static readonly ILog mLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

      private string mName = null;
      private object mValue = null;


      protected Property(string name, object value)
      {
         mName = name;
         mValue = value;
      }

#if API
      /// <summary>
      /// Name
      /// </summary>
      /// <value>String</value>
#endif
      public string Name
      {
         get
         {
            try
            {
               mLog.Method("ECAPI", MethodInfo.GetCurrentMethod());
               return mName;
            }
            catch (Exception e)
            {
               mLog.Error(e);
               throw;
            }
         }
      }

#if API
      /// <summary>
      /// The value of the object type
      /// </summary>
      /// <value>Object</value>
#endif
      public object Value
      {
         get
         {
            try
            {
               mLog.Method("ECAPI", MethodInfo.GetCurrentMethod());
               return mValue;
            }
            catch (Exception e)
            {
               mLog.Error(e);
               throw;
            }
         }
      }
   }

#if API
   /// <summary>
   /// This class is used to get back the boolean value for a boolean property type
   /// </summary>
   /// <example>
   /// <code>
   /// OfferingProperties op = OfferingProperties.GetOfferingProperties("MOD_DSN", 27, 
   /// EntitlementItemType.Offering, Environment.PROD);
   /// IPropertyEnumerator pro = op.PropertyEnumerator;
   /// while (pro.HasNext)
   /// {
   ///    IProperty prop = (IProperty) pro.Next;
   ///    string name = prop.Name;
   ///    if (prop is BooleanProperty)
   ///    {
   ///       BooleanProperty bp = (BooleanProperty) prop;
   ///       bool val = bp.BoolValue;
   ///       WriteLine(name + " IS A BOOLEAN: " + val);
   ///    }
   ///    else
   ///    {
   ///       object val = prop.Value;
   ///       WriteLine(name + " IS NOT A BOOLEAN: " + val);
   ///    }
   /// }
   /// </code>
   /// </example>
   /// <seealso cref="Intuit.Jalrato.Map.Features.EntitlementClient.Api.Properties.OfferingProperties"/>
   /// <seealso cref="Intuit.Jalrato.Map.Features.EntitlementClient.Api.Properties.Property"/>
#endif
   [ClassInterface(ClassInterfaceType.None)]
   [ComVisible(false)]
   [EditorBrowsable(EditorBrowsableState.Never)]
   public class BooleanProperty: Property, IBooleanProperty
   {
      private static readonly ILog mLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

      public BooleanProperty(string name, bool boolValue):
         base(name, boolValue)
      {
      }

      public bool BoolValue
      {
         get
         {
            try
            {
               mLog.Method("ECAPI", MethodInfo.GetCurrentMethod());
               return (bool)Value;
            }
            catch (Exception e)
            {
               mLog.Error(e);
               throw;
            }
         }
      }
   }

#if API
   /// <summary>
   /// This class is used to get the DateTime value for a DateTime property
   /// </summary>
   /// <example>
   /// <code>
   /// OfferingProperties op = OfferingProperties.GetOfferingProperties("MOD_DSN", 27, 
   /// EntitlementItemType.Offering, Environment.PROD);
   /// IPropertyEnumerator pro = op.PropertyEnumerator;
   /// while (pro.HasNext)
   /// {
   ///    IProperty prop = (IProperty) pro.Next;
   ///    string name = prop.Name;
   ///    if (prop is DateTimeProperty)
   ///    {
   ///       DateTimeProperty dp = (DateTimeProperty) prop;
   ///       DateTime val = dp.DateTimeValue;
   ///       WriteLine(name + " IS A DATETIME: " + val);
   ///    }
   ///    else
   ///    {
   ///       object val = prop.Value;
   ///       WriteLine(name + " IS NOT A DATETIME: " + val);
   ///    }
   /// }
   /// </code>
   /// </example>
   /// <seealso cref="Intuit.Jalrato.Map.Features.EntitlementClient.Api.Properties.OfferingProperties"/>
   /// <seealso cref="Intuit.Jalrato.Map.Features.EntitlementClient.Api.Properties.Property"/>
#endif
   [ClassInterface(ClassInterfaceType.None)]
   [ComVisible(false)]
   [EditorBrowsable(EditorBrowsableState.Never)]
   public class DateTimeProperty: Property, IDateTimeProperty
   {
      private static readonly ILog mLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

      public DateTimeProperty(string name, DateTime dateTimeValue):
         base(name, dateTimeValue)
      {
      }

#if API
      /// <summary>
      /// DateTimeValue
      /// </summary>
      /// <value>DateTime</value>
#endif
      public DateTime DateTimeValue
      {
         get
         {
            try
            {
               mLog.Method("ECAPI", MethodInfo.GetCurrentMethod());
               return (DateTime)Value;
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
