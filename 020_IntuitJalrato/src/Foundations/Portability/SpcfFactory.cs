/*
 * Declares the abstract factory through which portable code obtains platform implementations of
 * collections, calendars, text, number and decimal types, files, zip, URLs, threads, resources and
 * security objects. The only shared state is the protected static sFactory, which Instance
 * returns. The static constructor calls SpcfPortabilityUtilNT.InitializeFactory before any static
 * member is first used. All factory methods except CreateMemoryStream are abstract, so a concrete
 * factory must implement them; CreateMemoryStream has a virtual default that picks the stream
 * constructor from the buffer.
 */
namespace Intuit.Jalrato.Foundations.Portability
{
	using System;
	using Intuit.Jalrato.Foundations.Portability.Collections;
	using Intuit.Jalrato.Foundations.Portability.Reflect;
	using Intuit.Jalrato.Foundations.Portability.Security;
	using Intuit.Jalrato.Foundations.Portability.Text;
	using Intuit.Jalrato.Foundations.Portability.Util;
	        
	/// 
	/// This class acts as an abstraction for general Foundations
	/// classes that are part of the module.
	///
	/// General code uses it to construct the language-specific
	/// implementations of the portability types.  The concrete
	/// factory is installed when this type is initialized and is
	/// available through Instance.
	///
	internal abstract class SpcfFactory
	{		
		//-----------------------------------------------------
		// attributes (begin)
		//-----------------------------------------------------
		
		protected static SpcfFactory sFactory = null;
		
		//-----------------------------------------------------
		// attributes (end)
		//-----------------------------------------------------
		
		//-----------------------------------------------------
		// operations (begin)
		//-----------------------------------------------------

		static SpcfFactory()
		{
		    SpcfPortabilityUtilNT.InitializeFactory();
		}

        /// <summary>
        /// Returns sFactory as it stands, which is null unless something has assigned it. Reading
        /// Instance triggers the static constructor first, so whatever InitializeFactory installs
        /// is visible on the first read.
        /// </summary>
        public static SpcfFactory Instance
        {
            get
            {
                return sFactory;
            }
        }

        /// <summary>
        /// Virtual default that concrete factories inherit unless they override it.
        /// </summary>
        public virtual Intuit.Jalrato.Foundations.Portability.Io.SpcfMemoryStream CreateMemoryStream(byte[] buffer)
        {
            Intuit.Jalrato.Foundations.Portability.Io.SpcfMemoryStream retVal;
            // A null buffer and a zero-length buffer both lead to the parameterless stream, so new
            // byte[0] and null behave the same. Any other array goes to the buffer constructor.
            if (buffer != null && buffer.Length > 0)
            {
                retVal = new Intuit.Jalrato.Foundations.Portability.Io.SpcfMemoryStream(buffer);
            }
            else
            {
                retVal = new Intuit.Jalrato.Foundations.Portability.Io.SpcfMemoryStream();
            }
            return retVal;
        }

		/// <summary>
		/// From here on each method is abstract, so adding one forces every non-abstract factory
		/// subclass to implement it before it compiles.
		/// </summary>
		public abstract SpcfArraysUtil CreateArraysUtil();

        public abstract SpcfCollectionsUtil CreateCollectionsUtil();
		
		/// <summary>
		/// The four list overloads cover the combinations of an optional SpcfClass argument and an
		/// optional initial capacity. T is still fixed at compile time by the caller.
		/// </summary>
		public abstract SpcfArrayList<T> CreateArrayList<T> ();
		public abstract SpcfArrayList<T> CreateArrayList<T> (SpcfClass typeParam);
		public abstract SpcfArrayList<T> CreateArrayList<T> (int initialCapacity);
		public abstract SpcfArrayList<T> CreateArrayList<T> (int initialCapacity, SpcfClass typeParam);
		
		/// <summary>
		/// Same four-way overload set as CreateArrayList, here for stacks.
		/// </summary>
		public abstract SpcfStack<T> CreateStack<T>() ;
		public abstract SpcfStack<T> CreateStack<T>(SpcfClass typeParam) ;
		public abstract SpcfStack<T> CreateStack<T>(int initialCapacity) ;
		public abstract SpcfStack<T> CreateStack<T>(int initialCapacity, SpcfClass typeParam) ;
		
		/// <summary>
		/// Constructs a new empty tree set.
		/// </summary>
		public abstract SpcfTreeSet<T> CreateTreeSet<T>();
		
		/// <summary>
		/// The SpcfClass form and the comparator form are alternatives; no overload takes both.
		/// </summary>
		public abstract SpcfTreeSet<T> CreateTreeSet<T>(SpcfClass typeParam);
		
		public abstract SpcfTreeSet<T> CreateTreeSet<T>(ISpcfComparator<T> c);
		
		/// <summary>
		/// Map overloads take no arguments, a SpcfClass for the key and then the value, or a
		/// comparator typed on the key type K.
		/// </summary>
		public abstract SpcfTreeMap<K, V> CreateTreeMap<K, V>() ;
		public abstract SpcfTreeMap<K, V> CreateTreeMap<K, V>(SpcfClass param1, SpcfClass param2) ;
		
		public abstract SpcfTreeMap<K, V> CreateTreeMap<K, V>(ISpcfComparator<K> c) ;
		
		/// <summary>
		/// Constructs an empty HashMap for the specified key and value types.
		/// </summary>
		/// <param name="param1">the key type.</param>
		/// <param name="param2">the value type.</param>
		public abstract SpcfHashMap<K, V> CreateHashMap<K, V>(SpcfClass param1, SpcfClass param2) ;
		
		/// <summary>
		/// Constructs an empty HashMap.
		/// </summary>
		public abstract SpcfHashMap<K, V> CreateHashMap<K, V>() ;
		
		/// <summary>
		/// Constructs an empty HashMap with the specified initial capacity.
		/// </summary>
		/// <param name="initialCapacity">the initial capacity.</param>
		public abstract SpcfHashMap<K, V> CreateHashMap<K, V>(int initialCapacity) ;
		
		/// <summary>
		/// Constructs an empty HashMap with the specified initial capacity for the
		/// specified key and value types.
		/// </summary>
		/// <param name="initialCapacity">the initial capacity.</param>
		/// <param name="param1">the key type.</param>
		/// <param name="param2">the value type.</param>
		public abstract SpcfHashMap<K, V> CreateHashMap<K, V>(int initialCapacity, SpcfClass param1, SpcfClass param2);
		
		/// <summary>
		/// Linked hash maps use the same key-then-value SpcfClass order and capacity overloads
		/// documented on CreateHashMap.
		/// </summary>
		public abstract SpcfLinkedHashMap<K, V> CreateLinkedHashMap<K, V>() ;
		public abstract SpcfLinkedHashMap<K, V> CreateLinkedHashMap<K, V>(SpcfClass param1, SpcfClass param2) ;
		public abstract SpcfLinkedHashMap<K, V> CreateLinkedHashMap<K, V>(int initialCapacity) ;
		public abstract SpcfLinkedHashMap<K, V> CreateLinkedHashMap<K, V>(int initialCapacity, SpcfClass param1, SpcfClass param2);
		
		/// <summary>
		/// Hash set overloads follow the list pattern, plus one that takes an existing
		/// SpcfCollection&lt;T&gt; of the same element type.
		/// </summary>
		public abstract SpcfHashSet<T> CreateHashSet<T>() ;
		public abstract SpcfHashSet<T> CreateHashSet<T>(SpcfClass typeParam) ;
		public abstract SpcfHashSet<T> CreateHashSet<T>(int initialCapacity) ;
		public abstract SpcfHashSet<T> CreateHashSet<T>(int initialCapacity, SpcfClass typeParam) ;
		public abstract SpcfHashSet<T> CreateHashSet<T>(SpcfCollection<T> c) ;
		
		/// <summary>
		/// Queues have only the parameterless and SpcfClass forms; there is no capacity overload.
		/// </summary>
		public abstract SpcfQueue<T> CreateQueue<T>() ;
		public abstract SpcfQueue<T> CreateQueue<T>(SpcfClass typeParam) ;

		/// <summary>
		/// The empty-collection methods are declared to return the general SpcfSet, SpcfList and
		/// SpcfMap types rather than a specific collection class.
		/// </summary>
		public abstract SpcfSet<T> CreateEmptySet<T>();
		public abstract SpcfSet<T> CreateEmptySet<T>(SpcfClass typeParam);
		
		public abstract SpcfList<T> CreateEmptyList<T>();
		public abstract SpcfList<T> CreateEmptyList<T>(SpcfClass typeParam);
		
		public abstract SpcfMap<K, V> CreateEmptyMap<K, V>();
		public abstract SpcfMap<K, V> CreateEmptyMap<K, V>(SpcfClass param1, SpcfClass param2);
        
		public abstract SpcfSystem CreateSystem();
		/// <summary>
		/// Calendar overloads without a SpcfTimeZone leave the zone choice to the implementation;
		/// the others take it as the last argument.
		/// </summary>
		public abstract SpcfCalendar CreateCalendar();
		public abstract SpcfCalendar CreateCalendar(SpcfTimeZone zone);
		/// <summary>
		/// Date fields are passed as plain ints in year-to-millisecond order. Any range checks are
		/// up to the implementation.
		/// </summary>
		public abstract SpcfCalendar CreateCalendar(int year, int month, int day, 
		    int hour, int minute, int second, int millisecond);
		public abstract SpcfCalendar CreateCalendar(int year, int month, int day,
		    int hour, int minute, int second, int millisecond, SpcfTimeZone zone);
		public abstract SpcfCalendar CreateCalendar(int year, int month, int day);
		public abstract SpcfCalendar CreateCalendar(int year, int month, int day, SpcfTimeZone zone);
		public abstract SpcfCalendar CreateCalendar(long milliseconds);
		public abstract SpcfCalendar CreateCalendar(long milliseconds, SpcfTimeZone zone);
		public abstract SpcfMath CreateMath();
		public abstract SpcfStringUtil CreateStringUtil();
		/// <summary>
		/// String builder overloads accept text, another builder, a char array, a capacity or a
		/// byte range.
		/// </summary>
		public abstract SpcfStringBuilder CreateStringBuilder();
		public abstract SpcfStringBuilder CreateStringBuilder(String str);
		public abstract SpcfStringBuilder CreateStringBuilder(SpcfStringBuilder str);
		public abstract SpcfStringBuilder CreateStringBuilder(char[] buffer);
		public abstract SpcfStringBuilder CreateStringBuilder(int capacity);
		/// <summary>
		/// The byte forms take a buffer, offset and length. Only the next overload names the
		/// SpcfEncoding, so decoding here is the implementation's choice.
		/// </summary>
		public abstract SpcfStringBuilder CreateStringBuilder(byte[] buffer, int offset, int length);
		public abstract SpcfStringBuilder CreateStringBuilder(byte[] buffer, int offset, int length, SpcfEncoding encoding);
		/// <summary>
		/// Date and number formats come with and without a SpcfLocaleInfo; the parameterless ones
		/// leave locale selection to the implementation.
		/// </summary>
		public abstract SpcfDateFormat CreateDateFormat();
		public abstract SpcfDateFormat CreateDateFormat(SpcfLocaleInfo localeInfo);
		public abstract SpcfNumberFormat CreateNumberFormat();
		public abstract SpcfNumberFormat CreateNumberFormat(SpcfLocaleInfo localeInfo);
		/// <summary>
		/// Decimals can be built from a string, bytes, a double, a long, or separate sign, integer,
		/// fraction and scale parts. Parsing and rounding rules belong to the concrete factory.
		/// </summary>
		public abstract SpcfDecimal CreateDecimal(String decimalString);
		public abstract SpcfDecimal CreateDecimal(byte[] bytes);
		public abstract SpcfDecimal CreateDecimal(double decimalVar);
		public abstract SpcfDecimal CreateDecimal(long decimalVar);
		public abstract SpcfDecimal CreateDecimal(int sign, long integerPart, int fractionalPart, int scale);
		/// <summary>
		/// SpcfClass wrappers are built from a Type, from an object instance or with no argument.
		/// The array overloads add type arguments as further SpcfClass values.
		/// </summary>
		public abstract SpcfClass CreateClass(Type c);
		public abstract SpcfClass CreateClass(Type c, SpcfClass[] typeParams);
		public abstract SpcfClass CreateClass();
		public abstract SpcfVersion CreateVersion(String ver);
		public abstract SpcfPortabilityResolver CreatePortabilityResolver();
		public abstract SpcfClass CreateClassFromInstance(Object classInstance);
		public abstract SpcfClass CreateClassFromInstance(Object classInstance, SpcfClass[] typeParams);
		/// <summary>
		/// The int options value is passed through as given, and its meaning is defined by the
		/// implementation.
		/// </summary>
		public abstract Intuit.Jalrato.Foundations.Portability.Text.RegularExpressions.SpcfPattern CreateRegexPattern(String regex);
		public abstract Intuit.Jalrato.Foundations.Portability.Text.RegularExpressions.SpcfPattern CreateRegexPattern(String regex, int options);
		
		// Zip entry methods (begin)
		public abstract Intuit.Jalrato.Foundations.Portability.Io.Zip.SpcfZipReader CreateZipReader(Intuit.Jalrato.Foundations.Portability.Io.SpcfStream zipIn);	
		/// <summary>
		/// Zip reader and writer each wrap an existing SpcfStream supplied by the caller.
		/// </summary>
		public abstract Intuit.Jalrato.Foundations.Portability.Io.Zip.SpcfZipWriter CreateZipWriter(Intuit.Jalrato.Foundations.Portability.Io.SpcfStream zipOut);
		// Zip entry methods (end)
		
		public abstract Intuit.Jalrato.Foundations.Portability.Io.Zip.SpcfZipEntry CreateZipEntry(String zipEntryName);		
		/// <summary>
		/// Zip files open from a SpcfFile or a name. The third overload adds an int mode that the
		/// implementation interprets.
		/// </summary>
		public abstract Intuit.Jalrato.Foundations.Portability.Io.Zip.SpcfZipFile CreateZipFile(Intuit.Jalrato.Foundations.Portability.Io.SpcfFile file);
		public abstract Intuit.Jalrato.Foundations.Portability.Io.Zip.SpcfZipFile CreateZipFile(String name);
		public abstract Intuit.Jalrato.Foundations.Portability.Io.Zip.SpcfZipFile CreateZipFile(Intuit.Jalrato.Foundations.Portability.Io.SpcfFile file, int mode);
		public abstract Intuit.Jalrato.Foundations.Portability.Io.Zip.SpcfCRC32 CreateCRC32();
		/// <summary>
		/// URLs are created from one spec string or from parts, with an optional int port between
		/// host and file.
		/// </summary>
		public abstract Intuit.Jalrato.Foundations.Portability.Net.SpcfUrl CreateUrl(String spec);
		public abstract Intuit.Jalrato.Foundations.Portability.Net.SpcfUrlDecoder CreateUrlDecoder();
		public abstract Intuit.Jalrato.Foundations.Portability.Net.SpcfUrlEncoder CreateUrlEncoder();
		public abstract Intuit.Jalrato.Foundations.Portability.Net.SpcfUrl CreateUrl(String protocol, String host, String file);
		public abstract Intuit.Jalrato.Foundations.Portability.Net.SpcfUrl CreateUrl(String protocol, String host, int port, String file);
		/// <summary>
		/// File and directory objects are created from a path string only.
		/// </summary>
		public abstract Intuit.Jalrato.Foundations.Portability.Io.SpcfFile CreateFile(String path);
		public abstract Intuit.Jalrato.Foundations.Portability.Io.SpcfDirectory CreateDirectory(String path);
		/// <summary>
		/// Reader and writer each wrap a binary SpcfStream with an explicit SpcfEncoding; no
		/// overload here supplies a default encoding.
		/// </summary>
		public abstract Intuit.Jalrato.Foundations.Portability.Io.SpcfReader CreateReader(Intuit.Jalrato.Foundations.Portability.Io.SpcfStream binaryStream, SpcfEncoding encoding);
		public abstract Intuit.Jalrato.Foundations.Portability.Io.SpcfWriter CreateWriter(Intuit.Jalrato.Foundations.Portability.Io.SpcfStream binaryStream, SpcfEncoding encoding);
	    /// <summary>
	    /// The byte order is chosen when the converter is created and passed as a
	    /// SpcfByteOrderEnum.
	    /// </summary>
	    public abstract Intuit.Jalrato.Foundations.Portability.Io.SpcfBitConverter CreateBitConverter(Intuit.Jalrato.Foundations.Portability.Io.SpcfByteOrderEnum byteOrder);
        public abstract Intuit.Jalrato.Foundations.Portability.Threading.SpcfThread CreateThread(Intuit.Jalrato.Foundations.Portability.Threading.ISpcfRunnable runnableObject);          
        public abstract Intuit.Jalrato.Foundations.Portability.Threading.SpcfThread CreateThread();
        /// <summary>
        /// Resource managers take a base name and an assembly name, with an optional SpcfLocaleInfo
        /// between them.
        /// </summary>
        public abstract Intuit.Jalrato.Foundations.Portability.Resources.SpcfResourceManager CreateResourceManager(string baseName, string assemblyName);
        public abstract Intuit.Jalrato.Foundations.Portability.Resources.SpcfResourceManager CreateResourceManager(string baseName, SpcfLocaleInfo locale, string assemblyName);
        public abstract Intuit.Jalrato.Foundations.Portability.Security.SpcfPasswordDerivedKey CreatePasswordDerivedKey();
        public abstract SpcfUniqueId CreateUniqueId();
        public abstract SpcfUniqueId CreateUniqueId(bool initializeToRandomValue);
        public abstract SpcfUniqueId CreateUniqueId(string s);
        /// <summary>
        /// A principal takes its id, home realm, name, roles and effective realms, the last two as
        /// SpcfList values. The role and realm objects can come from CreateRole and CreateRealm
        /// below.
        /// </summary>
        public abstract SpcfPrincipal CreatePrincipal(String id, SpcfRealm realm, String name, SpcfList<SpcfRole> roles, SpcfList<SpcfRealm> effectiveRealms);
        public abstract SpcfCurrentPrincipalStrategy CreateCurrentPrincipalStrategy();
        public abstract SpcfRole CreateRole(String name);
        public abstract SpcfRole CreateRole(String name, String roleType);
        public abstract SpcfRealm CreateRealm(String realmId);
        /// <summary>
        /// Itemizable decimals start from a SpcfDecimal, and items pair a description with a
        /// SpcfDecimal amount, for example one built with CreateDecimal.
        /// </summary>
        public abstract SpcfItemizableDecimal CreateItemizableDecimal(SpcfDecimal dec);
        public abstract SpcfItem CreateItem(String description, SpcfDecimal amount);
        /// <summary>
        /// Returns the local zone as a SpcfTimeZone, which the zone-taking calendar overloads
        /// accept.
        /// </summary>
        public abstract SpcfTimeZone CreateLocalTimeZone();
        //-----------------------------------------------------
		// operations (end)
		//-----------------------------------------------------
	}
}
