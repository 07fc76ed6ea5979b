/*
 * Builds the platform-specific objects behind the portable abstract factory SpcfFactory, one
 * override per kind of object, and is installed as that factory's shared instance through
 * Initialize. Most overrides construct the matching Impl class and pass their arguments through
 * unchanged, so any validation happens in those constructors. Array lists are the exception: the
 * running platform version string selects between an in-assembly implementation for "2.0" and one
 * loaded by reflection from a separate assembly for "3.0", and any other value throws. The
 * reflected generic type definition is looked up once and cached in a volatile static field under
 * double-checked locking, so later calls only close it over T and call a constructor.
 */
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

    /// <summary>
    /// Concrete factory whose single instance is stored in SpcfFactory.sFactory; callers reach
    /// these overrides through that base-class field, not through this type.
    /// </summary>
    internal class SpcfFactoryImpl : SpcfFactory {

        /// <summary>
        /// Installs a new factory only when none is present, so a second call, or a call after
        /// another factory was registered, leaves the existing instance in place. The check and the
        /// assignment are not under a lock.
        /// </summary>
        public static void Initialize()  {
            if (null == SpcfFactory.sFactory) {
                SpcfFactory.sFactory = new SpcfFactoryImpl();
            } 
        }

        /// <summary>
        /// Protected, so outside code cannot construct the factory directly; Initialize is the
        /// route that creates it.
        /// </summary>
        protected SpcfFactoryImpl() {
        }

        /// <summary>
        /// Wraps the given version string in SpcfVersionImpl; parsing and handling of null or
        /// malformed strings happen in that constructor.
        /// </summary>
        public override SpcfVersion CreateVersion(System.String ver) {
            return new SpcfVersionImpl(ver);
        }


        public override SpcfArraysUtil CreateArraysUtil() {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfArraysUtilImpl();
        }


        public override SpcfCollectionsUtil CreateCollectionsUtil() {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfCollectionsUtilImpl();
        }


        /// <summary>
        /// Picks the implementation by exact, case-sensitive comparison of
        /// RunningAsPlatformVersionString. For example, "2.0" gives SpcfArrayListImpl&lt;T&gt;,
        /// "3.0" loads SpcfArrayList30Impl&lt;T&gt; by reflection with no constructor arguments,
        /// and "2" or "4.0" throws SpcfInvalidOperationException.
        /// </summary>
        public override SpcfArrayList<T> CreateArrayList<T>() {
            SpcfArrayList<T> SpcfArrayList = null;

            // If RunningAsPlatformVersionString were null, Equals would throw
            // NullReferenceException here before any branch is taken.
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
        /// Same version dispatch as the parameterless overload; typeParam is forwarded to whichever
        /// constructor is chosen, as the single reflected argument in the "3.0" case.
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

        /// <summary>
        /// Returns the open generic type SpcfArrayList30Impl`1, where `1 is the CLR suffix for a
        /// generic type with one type parameter. Double-checked locking keeps the assembly load to
        /// at most one successful run across threads. The outer check skips the lock once the field
        /// is set, and the inner check stops a thread that waited on the lock from loading again.
        /// </summary>
        private Type GetSpcfArrayList30ImplType() {
            if (null == sSpcfArrayList30ImplType) {

                lock (sSpcfArrayList30ImplTypeLock) {
                    if (null == sSpcfArrayList30ImplType) {
                        // Assembly.Load throws if the named assembly cannot be found. In that case
                        // the field stays null, so a later call tries the load again.
                        System.Reflection.Assembly a = System.Reflection.Assembly.Load("Intuit.Spc.Foundations.PortabilitySpecific30");
                        // Type.GetType(string) on an assembly returns null when the name does not
                        // match. Nothing is cached then, and the null is returned to the caller.
                        sSpcfArrayList30ImplType = a.GetType("Intuit.Spc.Foundations.PortabilitySpecific.Collections.SpcfArrayList30Impl`1");
                    }
                }
            }
            return sSpcfArrayList30ImplType;
        }

        /// <summary>
        /// Closes the cached open type over T and constructs it by reflection, so this assembly
        /// needs no compile-time reference to the "3.0" implementation. The params array becomes
        /// the constructor argument list. For example, CreateArrayList&lt;string&gt;(10) yields p =
        /// {10}, and the public instance constructor of SpcfArrayList30Impl&lt;string&gt; that
        /// accepts one int is invoked.
        /// </summary>
        private SpcfArrayList<T> CreateArrayList30Impl<T>(params object[] p) {
            Type t = GetSpcfArrayList30ImplType();
            // MakeGenericType(typeof(T)) turns SpcfArrayList30Impl`1 into SpcfArrayList30Impl<T>;
            // the open definition itself cannot be instantiated.
            Type generic = t.MakeGenericType(typeof(T));
            // The binding flags restrict the search to public instance constructors. The cast
            // throws InvalidCastException if the constructed type does not derive from
            // SpcfArrayList<T>.
            return (SpcfArrayList<T>) Activator.CreateInstance(generic, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance, null, p, null);
        }

        /// <summary>
        /// Volatile, so a thread reading outside the lock sees the reference another thread
        /// published inside it. Shared by all instances and all T, since it holds the open generic
        /// definition.
        /// </summary>
        private static volatile Type sSpcfArrayList30ImplType = null;
        /// <summary>
        /// Private lock target for the one-time type lookup. Being private, it cannot be locked by
        /// unrelated code.
        /// </summary>
        private static object sSpcfArrayList30ImplTypeLock = new object();
        
        /// <summary>
        /// Version-dispatched like the other array-list overloads. initialCapacity is passed as the
        /// only constructor argument, boxed as an int in the reflected "3.0" path.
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
        /// Passes both capacity and element-type description in that order. The reflected
        /// constructor must accept (int, SpcfClass) in the same order for the "3.0" path to bind.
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


        /// <summary>
        /// Tree sets have no version dispatch; every call constructs SpcfTreeSetImpl&lt;T&gt;
        /// directly.
        /// </summary>
        public override SpcfTreeSet<T> CreateTreeSet<T>() {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfTreeSetImpl<T>();
        }


        /// <summary>
        /// The comparator c is handed to the set implementation, which decides element ordering.
        /// </summary>
        public override SpcfTreeSet<T> CreateTreeSet<T>(ISpcfComparator<T> c) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfTreeSetImpl<T>(c);
        }


        /// <summary>
        /// typeParam is an SpcfClass describing the element type, forwarded unchanged to the
        /// constructor.
        /// </summary>
        public override SpcfTreeSet<T> CreateTreeSet<T>(SpcfClass typeParam) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfTreeSetImpl<T>(typeParam);
        }


        /// <summary>
        /// Each call returns a new, independent hash set.
        /// </summary>
        public override SpcfHashSet<T> CreateHashSet<T>() {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfHashSetImpl<T>();
        }


        public override SpcfHashSet<T> CreateHashSet<T>(SpcfClass typeParam) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfHashSetImpl<T>(typeParam);
        }


        /// <summary>
        /// Creates a new queue implementation each call; the typeParam overload below differs only
        /// in forwarding an element-type description.
        /// </summary>
        public override SpcfQueue<T> CreateQueue<T>() {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfQueueImpl<T>();
        }


        public override SpcfQueue<T> CreateQueue<T>(SpcfClass typeParam) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfQueueImpl<T>(typeParam);
        }


        /// <summary>
        /// Returns a fresh SpcfEmptySetImpl&lt;T&gt; per call rather than a shared instance, so
        /// reference equality between two empty sets does not hold.
        /// </summary>
        public override SpcfSet<T> CreateEmptySet<T>() {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfEmptySetImpl<T>();
        }


        public override SpcfSet<T> CreateEmptySet<T>(SpcfClass typeParam) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfEmptySetImpl<T>(typeParam);
        }


        /// <summary>
        /// Fresh empty-list implementation per call, as with empty sets.
        /// </summary>
        public override SpcfList<T> CreateEmptyList<T>() {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfEmptyListImpl<T>();
        }


        public override SpcfList<T> CreateEmptyList<T>(SpcfClass typeParam) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfEmptyListImpl<T>(typeParam);
        }


        /// <summary>
        /// Fresh empty-map implementation per call. The two-SpcfClass overload passes key and value
        /// type descriptions in that order.
        /// </summary>
        public override SpcfMap<K, V> CreateEmptyMap<K, V>() {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfEmptyMapImpl<K, V>();
        }


        public override SpcfMap<K, V> CreateEmptyMap<K, V>(SpcfClass param1, SpcfClass param2) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfEmptyMapImpl<K, V>(param1, param2);
        }


        /// <summary>
        /// initialCapacity is forwarded unchecked; how negative or zero values are handled is
        /// decided by SpcfHashSetImpl&lt;T&gt;.
        /// </summary>
        public override SpcfHashSet<T> CreateHashSet<T>(int initialCapacity) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfHashSetImpl<T>(initialCapacity);
        }


        public override SpcfHashSet<T> CreateHashSet<T>(int initialCapacity, SpcfClass typeParam) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfHashSetImpl<T>(initialCapacity, typeParam);
        }


        /// <summary>
        /// Builds a hash set from the elements of the given collection c, which is passed directly
        /// to the constructor.
        /// </summary>
        public override SpcfHashSet<T> CreateHashSet<T>(SpcfCollection<T> c) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfHashSetImpl<T>(c);
        }


        /// <summary>
        /// Hash maps are constructed directly; param1 and param2 in the overloads describe the key
        /// and value types respectively.
        /// </summary>
        public override SpcfHashMap<K, V> CreateHashMap<K, V>() {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfHashMapImpl<K, V>();
        }


        public override SpcfHashMap<K, V> CreateHashMap<K, V>(SpcfClass param1, SpcfClass param2) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfHashMapImpl<K, V>(param1, param2);
        }


        public override SpcfHashMap<K, V> CreateHashMap<K, V>(int initialCapacity) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfHashMapImpl<K, V>(initialCapacity);
        }


        /// <summary>
        /// Capacity comes first, then the key and value type descriptions, matching the constructor
        /// order.
        /// </summary>
        public override SpcfHashMap<K, V> CreateHashMap<K, V>(int initialCapacity, SpcfClass param1, SpcfClass param2) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfHashMapImpl<K, V>(initialCapacity, param1, param2);
        }


        /// <summary>
        /// Linked hash map variants mirror the hash map overloads one for one, including argument
        /// order.
        /// </summary>
        public override SpcfLinkedHashMap<K, V> CreateLinkedHashMap<K, V>() {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfLinkedHashMapImpl<K, V>();
        }


        public override SpcfLinkedHashMap<K, V> CreateLinkedHashMap<K, V>(SpcfClass param1, SpcfClass param2) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfLinkedHashMapImpl<K, V>(param1, param2);
        }


        public override SpcfLinkedHashMap<K, V> CreateLinkedHashMap<K, V>(int initialCapacity) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfLinkedHashMapImpl<K, V>(initialCapacity);
        }


        public override SpcfLinkedHashMap<K, V> CreateLinkedHashMap<K, V>(int initialCapacity, SpcfClass param1, SpcfClass param2) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfLinkedHashMapImpl<K, V>(initialCapacity, param1, param2);
        }


        /// <summary>
        /// Tree map variants; the comparator overload takes an ISpcfComparator&lt;K&gt; over keys
        /// only, not values.
        /// </summary>
        public override SpcfTreeMap<K, V> CreateTreeMap<K, V>() {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfTreeMapImpl<K, V>();
        }


        public override SpcfTreeMap<K, V> CreateTreeMap<K, V>(SpcfClass param1, SpcfClass param2) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfTreeMapImpl<K, V>(param1, param2);
        }


        public override SpcfTreeMap<K, V> CreateTreeMap<K, V>(ISpcfComparator<K> c) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfTreeMapImpl<K, V>(c);
        }


        /// <summary>
        /// Stack overloads mirror the array-list argument combinations but, unlike array lists, do
        /// not depend on the running platform version.
        /// </summary>
        public override SpcfStack<T> CreateStack<T>() {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfStackImpl<T>();
        }


        public override SpcfStack<T> CreateStack<T>(SpcfClass typeParam) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfStackImpl<T>(typeParam);
        }


        public override SpcfStack<T> CreateStack<T>(int initialCapacity) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfStackImpl<T>(initialCapacity);
        }


        public override SpcfStack<T> CreateStack<T>(int initialCapacity, SpcfClass typeParam) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfStackImpl<T>(initialCapacity, typeParam);
        }


        /// <summary>
        /// Creates a new SpcfSystemImpl each call; nothing here caches or shares it.
        /// </summary>
        public override SpcfSystem CreateSystem() {
            return new SpcfSystemImpl();
        }


        /// <summary>
        /// Calendar with no time zone argument; any default zone is chosen by SpcfCalendarImpl.
        /// </summary>
        public override SpcfCalendar CreateCalendar() {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Util.SpcfCalendarImpl();
        }


        public override SpcfCalendar CreateCalendar(SpcfTimeZone zone) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Util.SpcfCalendarImpl(zone);
        }


        /// <summary>
        /// All seven date and time fields are forwarded as given, with no range or month-base
        /// conversion done here.
        /// </summary>
        public override SpcfCalendar CreateCalendar(int year, int month, int day, int hour, int minute, int second, int millisecond) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Util.SpcfCalendarImpl(year, month, day, hour, minute, second, millisecond);
        }


        public override SpcfCalendar CreateCalendar(int year, int month, int day, int hour, int minute, int second, int millisecond, SpcfTimeZone zone) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Util.SpcfCalendarImpl(year, month, day, hour, minute, second, millisecond, zone);
        }


        /// <summary>
        /// Date-only calendar; the time-of-day fields are left to the implementation's defaults.
        /// </summary>
        public override SpcfCalendar CreateCalendar(int year, int month, int day) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Util.SpcfCalendarImpl(year, month, day);
        }


        public override SpcfCalendar CreateCalendar(int year, int month, int day, SpcfTimeZone zone) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Util.SpcfCalendarImpl(year, month, day, zone);
        }


        /// <summary>
        /// The milliseconds value is passed straight through; its epoch and meaning are defined by
        /// SpcfCalendarImpl.
        /// </summary>
        public override SpcfCalendar CreateCalendar(long milliseconds) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Util.SpcfCalendarImpl(milliseconds);
        }


        public override SpcfCalendar CreateCalendar(long milliseconds, SpcfTimeZone zone) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Util.SpcfCalendarImpl(milliseconds, zone);
        }


        /// <summary>
        /// New math helper instance per call.
        /// </summary>
        public override SpcfMath CreateMath() {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Util.SpcfMathImpl();
        }


        public override SpcfStringUtil CreateStringUtil() {
            return new SpcfStringUtilImpl();
        }


        public override SpcfStringBuilder CreateStringBuilder() {
            return new SpcfStringBuilderImpl();
        }


        /// <summary>
        /// String-seeded builder. The SpcfStringBuilder and char[] overloads below likewise pass
        /// their source object straight to the constructor.
        /// </summary>
        public override SpcfStringBuilder CreateStringBuilder(string str) {
            return new SpcfStringBuilderImpl(str);
        }


        public override SpcfStringBuilder CreateStringBuilder(SpcfStringBuilder str) {
            return new SpcfStringBuilderImpl(str);
        }


        public override SpcfStringBuilder CreateStringBuilder(char[] buffer) {
            return new SpcfStringBuilderImpl(buffer);
        }


        /// <summary>
        /// capacity is forwarded without validation.
        /// </summary>
        public override SpcfStringBuilder CreateStringBuilder(int capacity) {
            return new SpcfStringBuilderImpl(capacity);
        }


        /// <summary>
        /// Delegates to the four-argument overload with no encoding. The typed null local makes the
        /// call bind to the overload taking SpcfEncoding, and the implementation decides how a null
        /// encoding is decoded.
        /// </summary>
        public override SpcfStringBuilder CreateStringBuilder(byte[] buffer, int offset, int length) {
            SpcfEncoding encoding = null;
            return CreateStringBuilder(buffer, offset, length, encoding);
        }


        /// <summary>
        /// Reads length bytes of buffer starting at offset using the given encoding; bounds
        /// checking is left to SpcfStringBuilderImpl.
        /// </summary>
        public override SpcfStringBuilder CreateStringBuilder(byte[] buffer, int offset, int length, SpcfEncoding encoding) {
            return new SpcfStringBuilderImpl(buffer, offset, length, encoding);
        }


        /// <summary>
        /// Date and number formats come in pairs: one with no locale, and one taking an
        /// SpcfLocaleInfo that is forwarded unchanged.
        /// </summary>
        public override SpcfDateFormat CreateDateFormat() {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Text.SpcfDateFormatImpl();
        }


        public override SpcfDateFormat CreateDateFormat(SpcfLocaleInfo localeInfo) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Text.SpcfDateFormatImpl(localeInfo);
        }


        public override SpcfNumberFormat CreateNumberFormat() {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Text.SpcfNumberFormatImpl();
        }


        public override SpcfNumberFormat CreateNumberFormat(SpcfLocaleInfo localeInfo) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Text.SpcfNumberFormatImpl(localeInfo);
        }


        /// <summary>
        /// Each decimal overload maps one-to-one onto an SpcfDecimalImpl constructor; parsing of
        /// the string form happens there.
        /// </summary>
        public override SpcfDecimal CreateDecimal(string decimalString) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Util.SpcfDecimalImpl(decimalString);
        }


        /// <summary>
        /// sign, integerPart, fractionalPart and scale are passed in this order, and their
        /// combination into a value is done by the implementation.
        /// </summary>
        public override SpcfDecimal CreateDecimal(int sign, long integerPart, int fractionalPart, int scale) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Util.SpcfDecimalImpl(sign, integerPart, fractionalPart, scale);
        }


        public override SpcfDecimal CreateDecimal(byte[] bytes) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Util.SpcfDecimalImpl(bytes);
        }


        public override SpcfDecimal CreateDecimal(double decimalVar) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Util.SpcfDecimalImpl(decimalVar);
        }


        public override SpcfDecimal CreateDecimal(long decimalVar) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Util.SpcfDecimalImpl(decimalVar);
        }


        /// <summary>
        /// Creates an SpcfClassImpl with no wrapped type.
        /// </summary>
        public override SpcfClass CreateClass() {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Reflect.SpcfClassImpl();
        }
        
        /// <summary>
        /// New resolver instance per call.
        /// </summary>
        public override SpcfPortabilityResolver CreatePortabilityResolver() {
            return new SpcfPortabilityResolverImpl();
        }


        /// <summary>
        /// Wraps the System.Type and, for array types, also records an SpcfClass for the element
        /// type. A null c gives a wrapper around null with no element type set.
        /// </summary>
        public override SpcfClass CreateClass(Type c) {
            SpcfClass SpcfClass = new Intuit.Jalrato.Foundations.PortabilitySpecific.Reflect.SpcfClassImpl(c);
            if ( null != c && c.IsArray ) {

                // For typeof(int[][]) the element type is int[], and for typeof(string[]) it is
                // string. Only one level is handled here; deeper levels depend on what
                // SpcfClass.CreateInstance builds for the element type.
                Type elementType = c.GetElementType();
                // The cast on the following line is valid because the local was assigned an
                // SpcfClassImpl just above.
                SpcfClass elementClass = SpcfClass.CreateInstance(elementType);

                ((SpcfClassImpl)SpcfClass).ElementType = elementClass;
            }
            return SpcfClass;
        }


        /// <summary>
        /// Throws through the parameter validator when classInstance is null. Otherwise it wraps
        /// the runtime type of the object, so a List&lt;string&gt; instance gives a class for the
        /// closed type List&lt;string&gt;.
        /// </summary>
        public override SpcfClass CreateClassFromInstance(System.Object classInstance) {
            SpcfParamValidator.CheckIsNotNull(classInstance, "class instance");

            SpcfClassImpl spcfClass = new Intuit.Jalrato.Foundations.PortabilitySpecific.Reflect.SpcfClassImpl();
            spcfClass.EncapsulatedClassType = classInstance.GetType();
            return spcfClass;
        }


        /// <summary>
        /// typeParams is ignored; the result is the same as the single-argument overload.
        /// </summary>
        public override SpcfClass CreateClassFromInstance(System.Object classInstance, SpcfClass[] typeParams) {
            return CreateClassFromInstance(classInstance);
        }


        /// <summary>
        /// typeParams is ignored; array handling still applies through CreateClass(c).
        /// </summary>
        public override SpcfClass CreateClass(Type c, SpcfClass[] typeParams) {
            return CreateClass(c);
        }


        /// <summary>
        /// Compiles nothing here; the regex string is handed to SpcfPatternImpl, and the options
        /// overload forwards its int flags unchanged.
        /// </summary>
        public override SpcfPattern CreateRegexPattern(string regex) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Text.RegularExpressions.SpcfPatternImpl(regex);
        }


        public override SpcfPattern CreateRegexPattern(string regex, int options) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Text.RegularExpressions.SpcfPatternImpl(regex, options);
        }


        /// <summary>
        /// The zip reader and writer wrap a caller-supplied stream; opening and closing it are
        /// outside this factory.
        /// </summary>
        public override SpcfZipReader CreateZipReader(SpcfStream zipIn) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Io.Zip.SpcfZipReaderImpl(zipIn);
        }


        public override SpcfZipWriter CreateZipWriter(SpcfStream zipOut) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Io.Zip.SpcfZipWriterImpl(zipOut);
        }


        /// <summary>
        /// Zip files can be built from an SpcfFile or a name; the mode overload forwards its int
        /// mode as given.
        /// </summary>
        public override SpcfZipFile CreateZipFile(SpcfFile file) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Io.Zip.SpcfZipFileImpl(file);
        }


        public override SpcfZipFile CreateZipFile(string name) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Io.Zip.SpcfZipFileImpl(name);
        }


        public override SpcfZipFile CreateZipFile(SpcfFile file, int mode) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Io.Zip.SpcfZipFileImpl(file, mode);
        }

        /// <summary>
        /// Creates an entry with the given name only; adding it to an archive is a separate step.
        /// </summary>
        public override SpcfZipEntry CreateZipEntry(string zipEntryName) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Io.Zip.SpcfZipEntryImpl(zipEntryName);
        }

        /// <summary>
        /// New CRC32 accumulator per call.
        /// </summary>
        public override SpcfCRC32 CreateCRC32() {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Io.Zip.SpcfCRC32Impl();
        }

        /// <summary>
        /// URL from a full spec string. The overloads below build one from protocol, host, optional
        /// port and file, in that argument order.
        /// </summary>
        public override SpcfUrl CreateUrl(string spec) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Net.SpcfUrlImpl(spec);
        }

        /// <summary>
        /// URL decoder and encoder are separate, stateless-looking factories that return a new
        /// instance each call.
        /// </summary>
        public override SpcfUrlDecoder CreateUrlDecoder() {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Net.SpcfUrlDecoderImpl();
        }
        public override SpcfUrlEncoder CreateUrlEncoder() {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Net.SpcfUrlEncoderImpl();
        }

        public override SpcfUrl CreateUrl(System.String protocol, System.String host, System.String file) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Net.SpcfUrlImpl(protocol, host, file);
        }
        public override SpcfUrl CreateUrl(System.String protocol, System.String host, int port, System.String file) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Net.SpcfUrlImpl(protocol, host, port, file);
        }

        /// <summary>
        /// File and directory objects wrap the path string; whether the path must exist is up to
        /// the implementations.
        /// </summary>
        public override SpcfFile CreateFile(System.String path) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Io.SpcfFileImpl(path);
        }

        public override SpcfDirectory CreateDirectory(System.String path) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Io.SpcfDirectoryImpl(path);
        }

        /// <summary>
        /// The reader and writer both pair a binary stream with a text encoding supplied by the
        /// caller.
        /// </summary>
        public override SpcfReader CreateReader(SpcfStream binaryStream, SpcfEncoding encoding) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Io.SpcfReaderImpl(binaryStream, encoding);
        }

        public override SpcfWriter CreateWriter(SpcfStream binaryStream, SpcfEncoding encoding) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Io.SpcfWriterImpl(binaryStream, encoding);
        }

        /// <summary>
        /// Requires a little-endian host and throws SpcfUnsupportedEncodingException otherwise,
        /// whatever byte order was requested. On a little-endian host, LittleEndian selects
        /// SpcfLittleEndianBitConverter and every other enum value selects
        /// SpcfBigEndianBitConverter.
        /// </summary>
        public override SpcfBitConverter CreateBitConverter( SpcfByteOrderEnum byteOrder ) {
            if ( false == BitConverter.IsLittleEndian ) {
                throw new SpcfUnsupportedEncodingException( ".Net code expects platform to be little endian, but platform is big endian." );
            }
            if ( byteOrder == SpcfByteOrderEnum.LittleEndian ) {
                return new Intuit.Jalrato.Foundations.PortabilitySpecific.Io.SpcfLittleEndianBitConverter();
            } else {
                return new Intuit.Jalrato.Foundations.PortabilitySpecific.Io.SpcfBigEndianBitConverter();
            }
            
        }

        /// <summary>
        /// Thread bound to the given runnable; starting it is left to the caller.
        /// </summary>
        public override SpcfThread CreateThread(Intuit.Jalrato.Foundations.Portability.Threading.ISpcfRunnable runnableObject) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Threading.SpcfThreadImpl(runnableObject);
        }

        /// <summary>
        /// Thread with no runnable supplied at construction.
        /// </summary>
        public override SpcfThread CreateThread() {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Threading.SpcfThreadImpl();
        }

        /// <summary>
        /// Resource manager for a base name in a named assembly. The locale overload inserts
        /// SpcfLocaleInfo between those two arguments.
        /// </summary>
        public override SpcfResourceManager CreateResourceManager(System.String baseName, System.String assemblyName) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Resources.SpcfResourceManagerImpl(baseName, assemblyName);
        }

        public override SpcfResourceManager CreateResourceManager(System.String baseName, Intuit.Jalrato.Foundations.Portability.Text.SpcfLocaleInfo locale, System.String assemblyName) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Resources.SpcfResourceManagerImpl(baseName, locale, assemblyName);
        }

        /// <summary>
        /// New password-derived key object per call, with no parameters supplied here.
        /// </summary>
        public override SpcfPasswordDerivedKey CreatePasswordDerivedKey() {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Security.SpcfPasswordDerivedKeyImpl();
        }

        /// <summary>
        /// Unique id with default construction. The bool overload asks for a random initial value,
        /// and the string overload parses an existing id.
        /// </summary>
        public override SpcfUniqueId CreateUniqueId() {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.SpcfUniqueIdImpl();
        }

        public override SpcfUniqueId CreateUniqueId( bool initializeToRandomValue ) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.SpcfUniqueIdImpl(initializeToRandomValue);
        }

        public override SpcfUniqueId CreateUniqueId( String s ) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.SpcfUniqueIdImpl(s);
        }

        /// <summary>
        /// All principal fields, including both lists, are passed by reference to SpcfPrincipalImpl
        /// in the given order.
        /// </summary>
        public override SpcfPrincipal CreatePrincipal( String id, SpcfRealm realm, String name, SpcfList<SpcfRole> roles, SpcfList<SpcfRealm> realms ) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Security.SpcfPrincipalImpl(id, realm, name, roles, realms);
        }

        /// <summary>
        /// New strategy instance per call.
        /// </summary>
        public override SpcfCurrentPrincipalStrategy CreateCurrentPrincipalStrategy() {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Security.SpcfCurrentPrincipalStrategyImpl();
        }

        /// <summary>
        /// Role by name, optionally with a role type string.
        /// </summary>
        public override SpcfRole CreateRole( String name ) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Security.SpcfRoleImpl(name);
        }

        public override SpcfRole CreateRole( String name, String roleType ) {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Security.SpcfRoleImpl(name, roleType);
        }

        /// <summary>
        /// Realm, itemizable decimal and item are constructed from the portable types themselves,
        /// since there are no platform-specific subclasses for them.
        /// </summary>
        public override SpcfRealm CreateRealm( String realmId ) {
            return new Intuit.Jalrato.Foundations.Portability.Security.SpcfRealm(realmId);
        }

        public override SpcfItemizableDecimal CreateItemizableDecimal( SpcfDecimal dec ) {
            return new Intuit.Jalrato.Foundations.Portability.Util.SpcfItemizableDecimal(dec);
        }

        /// <summary>
        /// Item pairs a description with an SpcfDecimal amount, forwarded unchanged.
        /// </summary>
        public override SpcfItem CreateItem( String description, SpcfDecimal amount ) {
            return new Intuit.Jalrato.Foundations.Portability.Util.SpcfItem(description, amount);
        }

        /// <summary>
        /// Time zone for the local machine, as determined by SpcfTimeZoneImpl.
        /// </summary>
        public override SpcfTimeZone CreateLocalTimeZone() {
            return new Intuit.Jalrato.Foundations.PortabilitySpecific.Util.SpcfTimeZoneImpl();
        }
    }
}
