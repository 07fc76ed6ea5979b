using System;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.PortabilitySpecific.Collections;
using Intuit.Jalrato.Foundations.PortabilitySpecific.Util;
using Intuit.Jalrato.Foundations.PortabilitySpecific.Text;
using Intuit.Jalrato.Foundations.Portability.Text;
using Intuit.Jalrato.Foundations.PortabilitySpecific.Reflect;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.PortabilitySpecific.Text.RegularExpressions;
using Intuit.Jalrato.Foundations.PortabilitySpecific.Io.Zip;
using Intuit.Jalrato.Foundations.Portability.Io.Zip;
using Intuit.Jalrato.Foundations.Portability.Net;
using Intuit.Jalrato.Foundations.PortabilitySpecific.Net;
using Intuit.Jalrato.Foundations.PortabilitySpecific.Io;
using Intuit.Jalrato.Foundations.PortabilitySpecific.Threading;
using Intuit.Jalrato.Foundations.PortabilitySpecific.Resources;
using Intuit.Jalrato.Foundations.Portability.Resources;
using Intuit.Jalrato.Foundations.PortabilitySpecific.Security;
using Intuit.Jalrato.Foundations.Portability.Util;
using Intuit.Jalrato.Foundations.Portability.Reflect;
using Intuit.Jalrato.Foundations.Portability.Text.RegularExpressions;
using Intuit.Jalrato.Foundations.Portability.Io;
using Intuit.Jalrato.Foundations.Portability.Threading;
using Intuit.Jalrato.Foundations.Portability.Security;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific {

    internal class SpcfFactoryImpl : SpcfFactory {

        /// <summary>
        /// Installs this factory as the shared instance only when none is set yet, so a factory
        /// that is already installed is kept and repeat calls do nothing. The check and the
        /// assignment are not under a lock.
        /// </summary>
        public static void Initialize()  {
            if (null == SpcfFactory.sFactory) {
                SpcfFactory.sFactory = new SpcfFactoryImpl();
            } 
        }

        /// <summary>
        /// Protected so instances are made through Initialize or by subclasses rather than by
        /// arbitrary callers.
        /// </summary>
        protected SpcfFactoryImpl() {
        }

        public override SpcfVersion CreateVersion(System.String ver) {
            SpcfVersion SpcfVersion = new SpcfVersionImpl(ver);
            return SpcfVersion;
        }


        public override SpcfArraysUtil CreateArraysUtil() {
            SpcfArraysUtil SpcfArraysUtil = new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfArraysUtilImpl();
            return SpcfArraysUtil;
        }


        public override SpcfCollectionsUtil CreateCollectionsUtil() {
            SpcfCollectionsUtil SpcfCollectionsUtil = new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfCollectionsUtilImpl();
            return SpcfCollectionsUtil;
        }


        /// <summary>
        /// The list implementation is chosen by the platform version string at every call, not once
        /// at startup; only "2.0" and "3.0" are accepted, compared exactly, so a value like "2" or
        /// "3.0.0" throws.
        /// </summary>
        public override SpcfArrayList<T> CreateArrayList<T>() {
            SpcfArrayList<T> SpcfArrayList = null;

            // Version 2.0 uses the list type compiled into this assembly; 3.0 goes through
            // reflection into the separate assembly.
            if (SpcfSystem.RunningAsPlatformVersionString.Equals("2.0")) {
                SpcfArrayList = new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfArrayListImpl<T>();
            } else if (SpcfSystem.RunningAsPlatformVersionString.Equals("3.0")) {
                SpcfArrayList = CreateArrayList30Impl<T>();
            } else {
                throw new SpcfInvalidOperationException("Array List for the running platform version " + SpcfSystem.RunningAsPlatformVersionString + " is not supported. Set the running platform version to either 2.0 or 3.0.");
            }
            return SpcfArrayList;
        }


        /// <summary>
        /// Same version dispatch as the parameterless overload; typeParam is passed to whichever
        /// implementation is chosen.
        /// </summary>
        public override SpcfArrayList<T> CreateArrayList<T>(SpcfClass typeParam) {
            SpcfArrayList<T> SpcfArrayList = null;

            if (SpcfSystem.RunningAsPlatformVersionString.Equals("2.0")) {
                SpcfArrayList = new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfArrayListImpl<T>(typeParam);
            } else if (SpcfSystem.RunningAsPlatformVersionString.Equals("3.0")) {
                SpcfArrayList = CreateArrayList30Impl<T>(typeParam);
            } else {
                throw new SpcfInvalidOperationException("Array List for the running platform version " + SpcfSystem.RunningAsPlatformVersionString + " is not supported. Set the running platform version to either 2.0 or 3.0.");
            }
            return SpcfArrayList;
        }

        private Type GetSpcfArrayList30ImplType() {
            // Double-checked locking: the first test avoids taking the lock once the type is
            // cached, and the second test inside the lock stops two threads that both saw null
            // from loading the assembly twice.
            if (null == sSpcfArrayList30ImplType) {

                lock (sSpcfArrayList30ImplTypeLock) {
                    if (null == sSpcfArrayList30ImplType) {
                        // The 3.0 list type lives in a separate assembly loaded by name on first
                        // use, so this assembly carries no compile-time reference to it; if that
                        // assembly cannot be found the load throws here and every 3.0 list
                        // creation fails.
                        System.Reflection.Assembly a = System.Reflection.Assembly.Load("Intuit.Spc.Foundations.PortabilitySpecific30");
                        // The name ends in `1 because that is the reflection name of an open
                        // generic type with one type parameter; without the suffix GetType returns
                        // null and the MakeGenericType call in CreateArrayList30Impl then throws a
                        // NullReferenceException.
                        sSpcfArrayList30ImplType = a.GetType("Intuit.Spc.Foundations.PortabilitySpecific.Collections.SpcfArrayList30Impl`1");
                    }
                }
            }
            return sSpcfArrayList30ImplType;
        }

        /// <summary>
        /// Builds the 3.0 list through reflection, passing p on to the constructor of the closed
        /// generic type. The arguments must match a public instance constructor of
        /// SpcfArrayList30Impl in count and type; for example, CreateArrayList&lt;T&gt;(16) passes
        /// one int, so a constructor taking an int must exist, or CreateInstance throws
        /// MissingMethodException.
        /// </summary>
        private SpcfArrayList<T> CreateArrayList30Impl<T>(params object[] p) {
            Type t = GetSpcfArrayList30ImplType();
            // Closes the open generic type over T, so a call for T = string creates
            // SpcfArrayList30Impl<string>.
            Type generic = t.MakeGenericType(typeof(T));
            // The result is cast to SpcfArrayList<T>, so the loaded type must derive from it or an
            // InvalidCastException is thrown here.
            SpcfArrayList<T> SpcfArrayList = (SpcfArrayList<T>) Activator.CreateInstance(generic, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance, null, p, null);
            return SpcfArrayList;
        }

        /// <summary>
        /// Volatile so a thread that reads this field outside the lock sees the Type written by the
        /// thread that loaded it, not a stale null.
        /// </summary>
        private static volatile Type sSpcfArrayList30ImplType = null;
        /// <summary>
        /// Guards only the one-time load in GetSpcfArrayList30ImplType; it is never taken once the
        /// type is cached.
        /// </summary>
        private static object sSpcfArrayList30ImplTypeLock = new object();
        
        /// <summary>
        /// Same version dispatch; the capacity is boxed into the params array for the 3.0 path.
        /// </summary>
        public override SpcfArrayList<T> CreateArrayList<T>(int initialCapacity) {
            SpcfArrayList<T> SpcfArrayList = null;

            if (SpcfSystem.RunningAsPlatformVersionString.Equals("2.0")) {
                SpcfArrayList = new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfArrayListImpl<T>(initialCapacity);
            } else if (SpcfSystem.RunningAsPlatformVersionString.Equals("3.0")) {
                SpcfArrayList = CreateArrayList30Impl<T>(initialCapacity);
            } else {
                throw new SpcfInvalidOperationException("Array List for the running platform version " + SpcfSystem.RunningAsPlatformVersionString + " is not supported. Set the running platform version to either 2.0 or 3.0.");
            }

            return SpcfArrayList;
        }


        /// <summary>
        /// Same version dispatch; for 3.0 the arguments go in the order capacity then typeParam,
        /// which must match the constructor order of the loaded type.
        /// </summary>
        public override SpcfArrayList<T> CreateArrayList<T>(int initialCapacity, SpcfClass typeParam) {
            SpcfArrayList<T> SpcfArrayList = null;

            if (SpcfSystem.RunningAsPlatformVersionString.Equals("2.0")) {
                SpcfArrayList = new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfArrayListImpl<T>(initialCapacity, typeParam);
            } else if (SpcfSystem.RunningAsPlatformVersionString.Equals("3.0")) {
                SpcfArrayList = CreateArrayList30Impl<T>(initialCapacity, typeParam);
            } else {
                throw new SpcfInvalidOperationException("Array List for the running platform version " + SpcfSystem.RunningAsPlatformVersionString + " is not supported. Set the running platform version to either 2.0 or 3.0.");
            }

            return SpcfArrayList;
        }


        public override SpcfTreeSet<T> CreateTreeSet<T>() {
            SpcfTreeSet<T> SpcfTreeSet = new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfTreeSetImpl<T>();
            return SpcfTreeSet;
        }


        public override SpcfTreeSet<T> CreateTreeSet<T>(ISpcfComparator<T> c) {
            SpcfTreeSet<T> SpcfTreeSet = new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfTreeSetImpl<T>(c);
            return SpcfTreeSet;
        }


        public override SpcfTreeSet<T> CreateTreeSet<T>(SpcfClass typeParam) {
            SpcfTreeSet<T> SpcfTreeSet = new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfTreeSetImpl<T>(typeParam);
            return SpcfTreeSet;
        }


        public override SpcfHashSet<T> CreateHashSet<T>() {
            SpcfHashSet<T> SpcfHashSet = new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfHashSetImpl<T>();
            return SpcfHashSet;
        }


        public override SpcfHashSet<T> CreateHashSet<T>(SpcfClass typeParam) {
            SpcfHashSet<T> SpcfHashSet = new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfHashSetImpl<T>(typeParam);
            return SpcfHashSet;
        }


        public override SpcfQueue<T> CreateQueue<T>() {
            SpcfQueue<T> SpcfQueue = new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfQueueImpl<T>();
            return SpcfQueue;
        }


        public override SpcfQueue<T> CreateQueue<T>(SpcfClass typeParam) {
            SpcfQueue<T> SpcfQueue = new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfQueueImpl<T>(typeParam);
            return SpcfQueue;
        }


        public override SpcfSet<T> CreateEmptySet<T>() {
            SpcfSet<T> SpcfSet = new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfEmptySetImpl<T>();
            return SpcfSet;
        }


        public override SpcfSet<T> CreateEmptySet<T>(SpcfClass typeParam) {
            SpcfSet<T> SpcfSet = new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfEmptySetImpl<T>(typeParam);
            return SpcfSet;
        }


        public override SpcfList<T> CreateEmptyList<T>() {
            SpcfList<T> SpcfList = new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfEmptyListImpl<T>();
            return SpcfList;
        }


        public override SpcfList<T> CreateEmptyList<T>(SpcfClass typeParam) {
            SpcfList<T> SpcfList = new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfEmptyListImpl<T>(typeParam);
            return SpcfList;
        }


        public override SpcfMap<K, V> CreateEmptyMap<K, V>() {
            SpcfMap<K, V> SpcfMap = new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfEmptyMapImpl<K, V>();
            return SpcfMap;
        }


        public override SpcfMap<K, V> CreateEmptyMap<K, V>(SpcfClass param1, SpcfClass param2) {
            SpcfMap<K, V> SpcfMap = new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfEmptyMapImpl<K, V>(param1, param2);
            return SpcfMap;
        }


        public override SpcfHashSet<T> CreateHashSet<T>(int initialCapacity) {
            SpcfHashSet<T> SpcfHashSet = new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfHashSetImpl<T>(initialCapacity);
            return SpcfHashSet;
        }


        public override SpcfHashSet<T> CreateHashSet<T>(int initialCapacity, SpcfClass typeParam) {
            SpcfHashSet<T> SpcfHashSet = new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfHashSetImpl<T>(initialCapacity, typeParam);
            return SpcfHashSet;
        }


        public override SpcfHashSet<T> CreateHashSet<T>(SpcfCollection<T> c) {
            SpcfHashSet<T> SpcfHashSet = new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfHashSetImpl<T>(c);
            return SpcfHashSet;
        }


        public override SpcfHashMap<K, V> CreateHashMap<K, V>() {
            SpcfHashMap<K, V> SpcfHashMap = new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfHashMapImpl<K, V>();
            return SpcfHashMap;
        }


        public override SpcfHashMap<K, V> CreateHashMap<K, V>(SpcfClass param1, SpcfClass param2) {
            SpcfHashMap<K, V> SpcfHashMap = new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfHashMapImpl<K, V>(param1, param2);
            return SpcfHashMap;
        }


        public override SpcfHashMap<K, V> CreateHashMap<K, V>(int initialCapacity) {
            SpcfHashMap<K, V> SpcfHashMap = new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfHashMapImpl<K, V>(initialCapacity);
            return SpcfHashMap;
        }


        public override SpcfHashMap<K, V> CreateHashMap<K, V>(int initialCapacity, SpcfClass param1, SpcfClass param2) {
            SpcfHashMap<K, V> SpcfHashMap = new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfHashMapImpl<K, V>(initialCapacity, param1, param2);
            return SpcfHashMap;
        }


        public override SpcfLinkedHashMap<K, V> CreateLinkedHashMap<K, V>() {
            SpcfLinkedHashMap<K, V> SpcfLinkedHashMap = new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfLinkedHashMapImpl<K, V>();
            return SpcfLinkedHashMap;
        }


        public override SpcfLinkedHashMap<K, V> CreateLinkedHashMap<K, V>(SpcfClass param1, SpcfClass param2) {
            SpcfLinkedHashMap<K, V> SpcfLinkedHashMap = new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfLinkedHashMapImpl<K, V>(param1, param2);
            return SpcfLinkedHashMap;
        }


        public override SpcfLinkedHashMap<K, V> CreateLinkedHashMap<K, V>(int initialCapacity) {
            SpcfLinkedHashMap<K, V> SpcfLinkedHashMap = new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfLinkedHashMapImpl<K, V>(initialCapacity);
            return SpcfLinkedHashMap;
        }


        public override SpcfLinkedHashMap<K, V> CreateLinkedHashMap<K, V>(int initialCapacity, SpcfClass param1, SpcfClass param2) {
            SpcfLinkedHashMap<K, V> SpcfLinkedHashMap = new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfLinkedHashMapImpl<K, V>(initialCapacity, param1, param2);
            return SpcfLinkedHashMap;
        }


        public override SpcfTreeMap<K, V> CreateTreeMap<K, V>() {
            SpcfTreeMap<K, V> SpcfTreeMap = new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfTreeMapImpl<K, V>();
            return SpcfTreeMap;
        }


        public override SpcfTreeMap<K, V> CreateTreeMap<K, V>(SpcfClass param1, SpcfClass param2) {
            SpcfTreeMap<K, V> SpcfTreeMap = new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfTreeMapImpl<K, V>(param1, param2);
            return SpcfTreeMap;
        }


        public override SpcfTreeMap<K, V> CreateTreeMap<K, V>(ISpcfComparator<K> c) {
            SpcfTreeMap<K, V> SpcfTreeMap = new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfTreeMapImpl<K, V>(c);
            return SpcfTreeMap;
        }


        public override SpcfStack<T> CreateStack<T>() {
            SpcfStack<T> SpcfStack = new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfStackImpl<T>();
            return SpcfStack;
        }


        public override SpcfStack<T> CreateStack<T>(SpcfClass typeParam) {
            SpcfStack<T> SpcfStack = new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfStackImpl<T>(typeParam);
            return SpcfStack;
        }


        public override SpcfStack<T> CreateStack<T>(int initialCapacity) {
            SpcfStack<T> SpcfStack = new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfStackImpl<T>(initialCapacity);
            return SpcfStack;
        }


        public override SpcfStack<T> CreateStack<T>(int initialCapacity, SpcfClass typeParam) {
            SpcfStack<T> SpcfStack = new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfStackImpl<T>(initialCapacity, typeParam);
            return SpcfStack;
        }


        public override SpcfSystem CreateSystem() {
            SpcfSystem SpcfSystem = new SpcfSystemImpl();
            return SpcfSystem;
        }


        public override SpcfCalendar CreateCalendar() {
            SpcfCalendar SpcfCalendar = new Intuit.Jalrato.Foundations.PortabilitySpecific.Util.SpcfCalendarImpl();
            return SpcfCalendar;
        }


        public override SpcfCalendar CreateCalendar(SpcfTimeZone zone) {
            SpcfCalendar SpcfCalendar = new Intuit.Jalrato.Foundations.PortabilitySpecific.Util.SpcfCalendarImpl(zone);
            return SpcfCalendar;
        }


        public override SpcfCalendar CreateCalendar(int year, int month, int day, int hour, int minute, int second, int millisecond) {
            SpcfCalendar SpcfCalendar = new Intuit.Jalrato.Foundations.PortabilitySpecific.Util.SpcfCalendarImpl(year, month, day, hour, minute, second, millisecond);
            return SpcfCalendar;
        }


        public override SpcfCalendar CreateCalendar(int year, int month, int day, int hour, int minute, int second, int millisecond, SpcfTimeZone zone) {
            SpcfCalendar SpcfCalendar = new Intuit.Jalrato.Foundations.PortabilitySpecific.Util.SpcfCalendarImpl(year, month, day, hour, minute, second, millisecond, zone);
            return SpcfCalendar;
        }


        public override SpcfCalendar CreateCalendar(int year, int month, int day) {
            SpcfCalendar SpcfCalendar = new Intuit.Jalrato.Foundations.PortabilitySpecific.Util.SpcfCalendarImpl(year, month, day);
            return SpcfCalendar;
        }


        public override SpcfCalendar CreateCalendar(int year, int month, int day, SpcfTimeZone zone) {
            SpcfCalendar SpcfCalendar = new Intuit.Jalrato.Foundations.PortabilitySpecific.Util.SpcfCalendarImpl(year, month, day, zone);
            return SpcfCalendar;
        }


        public override SpcfCalendar CreateCalendar(long milliseconds) {
            SpcfCalendar SpcfCalendar = new Intuit.Jalrato.Foundations.PortabilitySpecific.Util.SpcfCalendarImpl(milliseconds);
            return SpcfCalendar;
        }


        public override SpcfCalendar CreateCalendar(long milliseconds, SpcfTimeZone zone) {
            SpcfCalendar SpcfCalendar = new Intuit.Jalrato.Foundations.PortabilitySpecific.Util.SpcfCalendarImpl(milliseconds, zone);
            return SpcfCalendar;
        }


        public override SpcfMath CreateMath() {
            SpcfMath SpcfMath = new Intuit.Jalrato.Foundations.PortabilitySpecific.Util.SpcfMathImpl();
            return SpcfMath;
        }


        public override SpcfStringUtil CreateStringUtil() {
            SpcfStringUtil SpcfStringUtil = new SpcfStringUtilImpl();
            return SpcfStringUtil;
        }


        public override SpcfStringBuilder CreateStringBuilder() {
            SpcfStringBuilder SpcfStringBuilder = new SpcfStringBuilderImpl();
            return SpcfStringBuilder;
        }


        public override SpcfStringBuilder CreateStringBuilder(string str) {
            SpcfStringBuilder SpcfStringBuilder = new SpcfStringBuilderImpl(str);
            return SpcfStringBuilder;
        }


        public override SpcfStringBuilder CreateStringBuilder(SpcfStringBuilder str) {
            SpcfStringBuilder SpcfStringBuilder = new SpcfStringBuilderImpl(str);
            return SpcfStringBuilder;
        }


        public override SpcfStringBuilder CreateStringBuilder(char[] buffer) {
            SpcfStringBuilder SpcfStringBuilder = new SpcfStringBuilderImpl(buffer);
            return SpcfStringBuilder;
        }


        public override SpcfStringBuilder CreateStringBuilder(int capacity) {
            SpcfStringBuilder SpcfStringBuilder = new SpcfStringBuilderImpl(capacity);
            return SpcfStringBuilder;
        }


        public override SpcfStringBuilder CreateStringBuilder(byte[] buffer, int offset, int length) {
            // A null encoding is passed on, leaving the choice of default encoding to
            // SpcfStringBuilderImpl.
            SpcfEncoding encoding = null;
            SpcfStringBuilder SpcfStringBuilder = CreateStringBuilder(buffer, offset, length, encoding);
            return SpcfStringBuilder;
        }


        public override SpcfStringBuilder CreateStringBuilder(byte[] buffer, int offset, int length, SpcfEncoding encoding) {
            SpcfStringBuilder SpcfStringBuilder = new SpcfStringBuilderImpl(buffer, offset, length, encoding);
            return SpcfStringBuilder;
        }


        public override SpcfDateFormat CreateDateFormat() {
            SpcfDateFormat SpcfDateFormat = new Intuit.Jalrato.Foundations.PortabilitySpecific.Text.SpcfDateFormatImpl();
            return SpcfDateFormat;
        }


        public override SpcfDateFormat CreateDateFormat(SpcfLocaleInfo localeInfo) {
            SpcfDateFormat SpcfDateFormat = new Intuit.Jalrato.Foundations.PortabilitySpecific.Text.SpcfDateFormatImpl(localeInfo);
            return SpcfDateFormat;
        }


        public override SpcfNumberFormat CreateNumberFormat() {
            SpcfNumberFormat SpcfNumberFormat = new Intuit.Jalrato.Foundations.PortabilitySpecific.Text.SpcfNumberFormatImpl();
            return SpcfNumberFormat;
        }


        public override SpcfNumberFormat CreateNumberFormat(SpcfLocaleInfo localeInfo) {
            SpcfNumberFormat SpcfNumberFormat = new Intuit.Jalrato.Foundations.PortabilitySpecific.Text.SpcfNumberFormatImpl(localeInfo);
            return SpcfNumberFormat;
        }


        public override SpcfDecimal CreateDecimal(string decimalString) {
            SpcfDecimal SpcfDecimal = new Intuit.Jalrato.Foundations.PortabilitySpecific.Util.SpcfDecimalImpl(decimalString);
            return SpcfDecimal;
        }


        public override SpcfDecimal CreateDecimal(int sign, long integerPart, int fractionalPart, int scale) {
            SpcfDecimal SpcfDecimal = new Intuit.Jalrato.Foundations.PortabilitySpecific.Util.SpcfDecimalImpl(sign, integerPart, fractionalPart, scale);
            return SpcfDecimal;
        }


        public override SpcfDecimal CreateDecimal(byte[] bytes) {
            SpcfDecimal SpcfDecimal = new Intuit.Jalrato.Foundations.PortabilitySpecific.Util.SpcfDecimalImpl(bytes);
            return SpcfDecimal;
        }


        public override SpcfDecimal CreateDecimal(double decimalVar) {
            SpcfDecimal SpcfDecimal = new Intuit.Jalrato.Foundations.PortabilitySpecific.Util.SpcfDecimalImpl(decimalVar);
            return SpcfDecimal;
        }


        public override SpcfDecimal CreateDecimal(long decimalVar) {
            SpcfDecimal SpcfDecimal = new Intuit.Jalrato.Foundations.PortabilitySpecific.Util.SpcfDecimalImpl(decimalVar);
            return SpcfDecimal;
        }


        public override SpcfClass CreateClass() {
            SpcfClass SpcfClass = new Intuit.Jalrato.Foundations.PortabilitySpecific.Reflect.SpcfClassImpl();
            return SpcfClass;
        }
        
        public override SpcfPortabilityResolver CreatePortabilityResolver() {
            SpcfPortabilityResolver SpcfPortabilityResolver = new SpcfPortabilityResolverImpl();
            return SpcfPortabilityResolver;
        }


        /// <summary>
        /// A null Type is passed on to SpcfClassImpl unchanged; only the array check below tests
        /// for null.
        /// </summary>
        public override SpcfClass CreateClass(Type c) {
            SpcfClass SpcfClass = new Intuit.Jalrato.Foundations.PortabilitySpecific.Reflect.SpcfClassImpl(c);
            // For array types the element type is wrapped as well and attached to the result, so a
            // Type for int[] yields a class whose ElementType wraps int. Arrays of arrays repeat
            // this through CreateInstance for each nested level.
            if ( null != c && c.IsArray ) {

                Type elementType = c.GetElementType();
                SpcfClass elementClass = SpcfClass.CreateInstance(elementType);

                ((SpcfClassImpl)SpcfClass).ElementType = elementClass;
            }
            return SpcfClass;
        }


        /// <summary>
        /// Throws through the parameter check when classInstance is null. The wrapped type is the
        /// runtime type of the object, so a string passed as object gives the string type.
        /// </summary>
        public override SpcfClass CreateClassFromInstance(System.Object classInstance) {
            SpcfParamValidator.CheckIsNotNull(classInstance, "class instance");

            SpcfClassImpl spcfClass = new Intuit.Jalrato.Foundations.PortabilitySpecific.Reflect.SpcfClassImpl();
            spcfClass.EncapsulatedClassType = classInstance.GetType();
            return spcfClass;
        }


        /// <summary>
        /// typeParams is ignored; the result depends only on the runtime type of classInstance.
        /// </summary>
        public override SpcfClass CreateClassFromInstance(System.Object classInstance, SpcfClass[] typeParams) {
            SpcfClass SpcfClass = CreateClassFromInstance(classInstance);
            return SpcfClass;
        }


        /// <summary>
        /// typeParams is ignored; the result is the same as CreateClass(c), including the array
        /// element handling.
        /// </summary>
        public override SpcfClass CreateClass(Type c, SpcfClass[] typeParams) {
            SpcfClass SpcfClass = CreateClass(c);
            return SpcfClass;
        }


        public override SpcfPattern CreateRegexPattern(string regex) {
            SpcfPattern SpcfPattern = new Intuit.Jalrato.Foundations.PortabilitySpecific.Text.RegularExpressions.SpcfPatternImpl(regex);
            return SpcfPattern;
        }


        public override SpcfPattern CreateRegexPattern(string regex, int options) {
            SpcfPattern SpcfPattern = new Intuit.Jalrato.Foundations.PortabilitySpecific.Text.RegularExpressions.SpcfPatternImpl(regex, options);
            return SpcfPattern;
        }


        public override SpcfZipReader CreateZipReader(SpcfStream zipIn) {
            SpcfZipReader SpcfZipReader = new Intuit.Jalrato.Foundations.PortabilitySpecific.Io.Zip.SpcfZipReaderImpl(zipIn);
            return SpcfZipReader;
        }


        public override SpcfZipWriter CreateZipWriter(SpcfStream zipOut) {
            SpcfZipWriter SpcfZipWriter = new Intuit.Jalrato.Foundations.PortabilitySpecific.Io.Zip.SpcfZipWriterImpl(zipOut);
            return SpcfZipWriter;
        }


        public override SpcfZipFile CreateZipFile(SpcfFile file) {
            SpcfZipFile SpcfZipFile = new Intuit.Jalrato.Foundations.PortabilitySpecific.Io.Zip.SpcfZipFileImpl(file);
            return SpcfZipFile;
        }


        public override SpcfZipFile CreateZipFile(string name) {
            SpcfZipFile SpcfZipFile = new Intuit.Jalrato.Foundations.PortabilitySpecific.Io.Zip.SpcfZipFileImpl(name);
            return SpcfZipFile;
        }


        public override SpcfZipFile CreateZipFile(SpcfFile file, int mode) {
            SpcfZipFile SpcfZipFile = new Intuit.Jalrato.Foundations.PortabilitySpecific.Io.Zip.SpcfZipFileImpl(file, mode);
            return SpcfZipFile;
        }

        public override SpcfZipEntry CreateZipEntry(string zipEntryName) {
            SpcfZipEntry SpcfZipEntry = new Intuit.Jalrato.Foundations.PortabilitySpecific.Io.Zip.SpcfZipEntryImpl(zipEntryName);
            return SpcfZipEntry;
        }

        public override SpcfCRC32 CreateCRC32() {
            SpcfCRC32 SpcfCRC32 = new Intuit.Jalrato.Foundations.PortabilitySpecific.Io.Zip.SpcfCRC32Impl();
            return SpcfCRC32;
        }

        public override SpcfUrl CreateUrl(string spec) {
            SpcfUrl SpcfUrl = new Intuit.Jalrato.Foundations.PortabilitySpecific.Net.SpcfUrlImpl(spec);
            return SpcfUrl;
        }

        public override SpcfUrlDecoder CreateUrlDecoder() {
            SpcfUrlDecoder SpcfUrlDecoder = new Intuit.Jalrato.Foundations.PortabilitySpecific.Net.SpcfUrlDecoderImpl();
            return SpcfUrlDecoder;
        }
        public override SpcfUrlEncoder CreateUrlEncoder() {
            SpcfUrlEncoder SpcfUrlEncoder = new Intuit.Jalrato.Foundations.PortabilitySpecific.Net.SpcfUrlEncoderImpl();
            return SpcfUrlEncoder;
        }

        public override SpcfUrl CreateUrl(System.String protocol, System.String host, System.String file) {
            SpcfUrl SpcfUrl = new Intuit.Jalrato.Foundations.PortabilitySpecific.Net.SpcfUrlImpl(protocol, host, file);
            return SpcfUrl;
        }
        public override SpcfUrl CreateUrl(System.String protocol, System.String host, int port, System.String file) {
            SpcfUrl SpcfUrl = new Intuit.Jalrato.Foundations.PortabilitySpecific.Net.SpcfUrlImpl(protocol, host, port, file);
            return SpcfUrl;
        }

        public override SpcfFile CreateFile(System.String path) {
            SpcfFile SpcfFile = new Intuit.Jalrato.Foundations.PortabilitySpecific.Io.SpcfFileImpl(path);
            return SpcfFile;
        }

        public override SpcfDirectory CreateDirectory(System.String path) {
            SpcfDirectory SpcfDirectory = new Intuit.Jalrato.Foundations.PortabilitySpecific.Io.SpcfDirectoryImpl(path);
            return SpcfDirectory;
        }

        public override SpcfReader CreateReader(SpcfStream binaryStream, SpcfEncoding encoding) {
            SpcfReader SpcfReader = new Intuit.Jalrato.Foundations.PortabilitySpecific.Io.SpcfReaderImpl(binaryStream, encoding);
            return SpcfReader;
        }

        public override SpcfWriter CreateWriter(SpcfStream binaryStream, SpcfEncoding encoding) {
            SpcfWriter SpcfWriter = new Intuit.Jalrato.Foundations.PortabilitySpecific.Io.SpcfWriterImpl(binaryStream, encoding);
            return SpcfWriter;
        }

        /// <summary>
        /// Rejects big-endian hosts before looking at the requested order, so on such a machine
        /// this throws even when little-endian output is asked for.
        /// </summary>
        public override SpcfBitConverter CreateBitConverter( SpcfByteOrderEnum byteOrder ) {
            if ( false == BitConverter.IsLittleEndian ) {
                throw new SpcfUnsupportedEncodingException( ".Net code expects platform to be little endian, but platform is big endian." );
            }
            // Any value other than LittleEndian, not only BigEndian, yields the big-endian
            // converter.
            if ( byteOrder == SpcfByteOrderEnum.LittleEndian ) {
                return new Intuit.Jalrato.Foundations.PortabilitySpecific.Io.SpcfLittleEndianBitConverter();
            } else {
                return new Intuit.Jalrato.Foundations.PortabilitySpecific.Io.SpcfBigEndianBitConverter();
            }
            
        }

        public override SpcfThread CreateThread(Intuit.Jalrato.Foundations.Portability.Threading.ISpcfRunnable runnableObject) {
            SpcfThread SpcfThread = new Intuit.Jalrato.Foundations.PortabilitySpecific.Threading.SpcfThreadImpl(runnableObject);
            return SpcfThread;
        }

        public override SpcfThread CreateThread() {
            SpcfThread SpcfThread = new Intuit.Jalrato.Foundations.PortabilitySpecific.Threading.SpcfThreadImpl();
            return SpcfThread;
        }

        public override SpcfResourceManager CreateResourceManager(System.String baseName, System.String assemblyName) {
            SpcfResourceManager SpcfResourceManager = new Intuit.Jalrato.Foundations.PortabilitySpecific.Resources.SpcfResourceManagerImpl(baseName, assemblyName);
            return SpcfResourceManager;
        }

        public override SpcfResourceManager CreateResourceManager(System.String baseName, Intuit.Jalrato.Foundations.Portability.Text.SpcfLocaleInfo locale, System.String assemblyName) {
            SpcfResourceManager SpcfResourceManager = new Intuit.Jalrato.Foundations.PortabilitySpecific.Resources.SpcfResourceManagerImpl(baseName, locale, assemblyName);
            return SpcfResourceManager;
        }

        public override SpcfPasswordDerivedKey CreatePasswordDerivedKey() {
            SpcfPasswordDerivedKey SpcfPasswordDerivedKey = new Intuit.Jalrato.Foundations.PortabilitySpecific.Security.SpcfPasswordDerivedKeyImpl();
            return SpcfPasswordDerivedKey;
        }

        public override SpcfUniqueId CreateUniqueId() {
            SpcfUniqueId SpcfUniqueId = new Intuit.Jalrato.Foundations.PortabilitySpecific.SpcfUniqueIdImpl();
            return SpcfUniqueId;
        }

        /// <summary>
        /// The flag picks whether the new id starts as a random value; the parameterless overload
        /// leaves that choice to the default constructor.
        /// </summary>
        public override SpcfUniqueId CreateUniqueId( bool initializeToRandomValue ) {
            SpcfUniqueId SpcfUniqueId = new Intuit.Jalrato.Foundations.PortabilitySpecific.SpcfUniqueIdImpl(initializeToRandomValue);
            return SpcfUniqueId;
        }

        public override SpcfUniqueId CreateUniqueId( String s ) {
            SpcfUniqueId SpcfUniqueId = new Intuit.Jalrato.Foundations.PortabilitySpecific.SpcfUniqueIdImpl(s);
            return SpcfUniqueId;
        }

        /// <summary>
        /// All five arguments go to SpcfPrincipalImpl as given, with no checking here.
        /// </summary>
        public override SpcfPrincipal CreatePrincipal( String id, SpcfRealm realm, String name, SpcfList<SpcfRole> roles, SpcfList<SpcfRealm> realms ) {
            SpcfPrincipal SpcfPrincipal = new Intuit.Jalrato.Foundations.PortabilitySpecific.Security.SpcfPrincipalImpl(id, realm, name, roles, realms);
            return SpcfPrincipal;
        }

        public override SpcfCurrentPrincipalStrategy CreateCurrentPrincipalStrategy() {
            SpcfCurrentPrincipalStrategy SpcfCurrentPrincipalStrategy = new Intuit.Jalrato.Foundations.PortabilitySpecific.Security.SpcfCurrentPrincipalStrategyImpl();
            return SpcfCurrentPrincipalStrategy;
        }

        public override SpcfRole CreateRole( String name ) {
            SpcfRole SpcfRole = new Intuit.Jalrato.Foundations.PortabilitySpecific.Security.SpcfRoleImpl(name);
            return SpcfRole;
        }

        public override SpcfRole CreateRole( String name, String roleType ) {
            SpcfRole SpcfRole = new Intuit.Jalrato.Foundations.PortabilitySpecific.Security.SpcfRoleImpl(name, roleType);
            return SpcfRole;
        }

        public override SpcfRealm CreateRealm( String realmId ) {
            // Realms, itemizable decimals and items are built from types in the portable assembly
            // itself, not from platform-specific implementations.
            SpcfRealm SpcfRealm = new Intuit.Jalrato.Foundations.Portability.Security.SpcfRealm(realmId);
            return SpcfRealm;
        }

        public override SpcfItemizableDecimal CreateItemizableDecimal( SpcfDecimal dec ) {
            // The decimal passed in is handed straight to the constructor.
            SpcfItemizableDecimal SpcfItemizableDecimal = new Intuit.Jalrato.Foundations.Portability.Util.SpcfItemizableDecimal(dec);
            return SpcfItemizableDecimal;
        }

        public override SpcfItem CreateItem( String description, SpcfDecimal amount ) {
            SpcfItem SpcfItem = new Intuit.Jalrato.Foundations.Portability.Util.SpcfItem(description, amount);
            return SpcfItem;
        }

        /// <summary>
        /// Built from the parameterless constructor, which this method treats as the local time
        /// zone.
        /// </summary>
        public override SpcfTimeZone CreateLocalTimeZone() {
            SpcfTimeZone SpcfTimeZone = new Intuit.Jalrato.Foundations.PortabilitySpecific.Util.SpcfTimeZoneImpl();
            return SpcfTimeZone;
        }
    }
}
