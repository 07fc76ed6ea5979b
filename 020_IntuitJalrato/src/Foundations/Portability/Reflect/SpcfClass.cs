using System;
using System.Reflection;
using Intuit.Jalrato.Foundations.Portability.Text.RegularExpressions;

namespace Intuit.Jalrato.Foundations.Portability.Reflect
{
    /// <summary>
    /// <para>
    /// This class defines the underlying abstraction for encapsulating and manipulating classes in .Net.
    /// </para>
    /// </summary>
    [Serializable]
    internal abstract class SpcfClass
    {
        #region Constant Indicator Members

        /// <summary>
        /// <para>
        /// Internally used by serialization. It declares the serialized form name.
        /// </para>
        /// </summary>
        internal const long serialVersionUID = 2850360351680894049L;

        /// <summary>
        /// <para>
        /// Internally used for parsing serialized class name. This string value indicates that the serialized
        /// target string represents an assembly.
        /// </para>
        /// </summary>
        private const string sAssemblySimpleNameIndicator = "AssemblySimpleName=";

        /// <summary>
        /// <para>
        /// Internally used for class serialization. This string value is used to separate 
        /// two serialized attributes.
        /// </para>
        /// </summary>
        private const string sSeparatorIndicator = ", ";

        /// <summary>
        /// <para>
        /// Internally used for parsing serialized class name. This string value indicates that the serialized
        /// target string represents a class.
        /// </para>
        /// </summary>
        private const string sFullClassNameIndicator = "FullClassName=";

        /// <summary>
        /// <para>
        /// Internally used for parsing serialized class name. This string value indicates that the serialized
        /// class is a generic type.
        /// </para>
        /// </summary>
        private const string sGenericTypeIndicator = "`";

        /// <summary>
        /// <para>
        /// Internally used for parsing serialized class name. This string value indicates that the serialized
        /// target string is an array.
        /// </para>
        /// </summary>
        private const string sArrayTypeIndicator = "[]";

        /// <summary>
        /// <para>
        /// Internally used for parsing serialized class name. This string value indicates that the serialized
        /// generic class has type definition.
        /// </para>
        /// </summary>
        private const string sGenericTypeStartIndicator = "[";

        /// <summary>
        /// <para>
        /// Internally used for parsing serialized class name. This string value indicates that the serialized
        /// generic class has type definition.
        /// </para>
        /// </summary>
        private const string sGenericTypeEndIndicator = "]";

        /// <summary>
        /// <para>
        /// Internally used for parsing serialized type argument list which belongs to a serialized generic class. This string value indicates that the serialized
        /// target string has type parameters.
        /// </para>
        /// </summary>
        private const string sGenericTypeParamStartIndicator = "[";

        /// <summary>
        /// <para>
        /// Internally used for parsing serialized type argument list which belongs to a serialized generic class. This string value indicates that the serialized
        /// target string has type parameters.
        /// </para>
        /// </summary>
        private const string sGenericTypeParamEndIndicator = "]";


        /// <summary>
        /// <para>
        /// Internally used for parsing serialized type argument list which belongs to a serialized generic class.
        /// This string value is used to separate type arguments encapsulated in the type argument list.
        /// </para>
        /// </summary>
        private const string sTypeParameterSeparatorIndicator = ",";
        #endregion

        #region Constant Patterns
        /// <summary>
        /// <para>
        /// The pattern for regular expression matching which is used by SpcfClass to recognize a simple class's assembly simple name.
        /// </para>
        /// </summary>
        private const string sAssemblySimpleNamePattern = @"[A-Z][a-zA-Z0-9]*([.][A-Z][a-zA-Z0-9]*)*";

        /// <summary>
        /// <para>
        /// The pattern for regular expression matching which is used by SpcfClass to recognize a simple class's full name.
        /// </para>
        /// </summary>
        private const string sClassFullNamePattern = @"[a-zA-Z][a-zA-Z0-9]*([.][a-zA-Z][a-zA-Z0-9]*)*";

        /// <summary>
        /// <para>
        /// The pattern for regular expression matching which is used by SpcfClass to represent a simple class's version.
        /// </para>
        /// </summary>
        private const string sAssemblyVersionPattern = @"[0-9][0-9]*[.][0-9][0-9]*[.][0-9][0-9]*[.][0-9][0-9]*";

        /// <summary>
        /// <para>
        /// The pattern for regular expression matching which is used by SpcfClass to represent an array's dimension.
        /// </para>
        /// </summary>
        private const string sGenericTypeDimensionPattern = @"[0-9]";

        /// <summary>
        /// <para>
        /// The pattern for regular expression matching which is used by SpcfClass to represent a start of generic type definition.
        /// </para>
        /// </summary>
        private const string sGenericTypeStartIndicatorPattern = "\\[";

        /// <summary>
        /// <para>
        /// The pattern for regular expression matching which is used by SpcfClass to represent a end of generic type definition.
        /// </para>
        /// </summary>
        private const string sGenericTypeEndIndicatorPattern = "\\]";

        /// <summary>
        /// <para>
        /// The pattern for regular expression matching which is used by SpcfClass to represent the start of type arguments belonging
        /// to a generic type definition.
        /// </para>
        /// </summary>
        private const string sTypeParamStartIndicatorPattern = "\\[";

        /// <summary>
        /// <para>
        /// The pattern for regular expression matching which is used by SpcfClass to represent the end of type arguments belonging
        /// to a generic type definition.
        /// </para>
        /// </summary>
        private const string sTypeParamEndIndicatorPattern = "\\]";

        /// <summary>
        /// <para>
        /// The pattern for regular expression matching which is used by SpcfClass to represent an array.
        /// </para>
        /// </summary>
        private const string sArrayIndicatorPattern = "\\[\\](\\[\\])*";
        #endregion

        #region Internally Shared and Used Members
        /// <summary>
        /// <para>
        /// The class object which provides all the utility methods.
        /// </para>
        /// </summary>
        private static SpcfClass sClass = SpcfFactory.Instance.CreateClass();

        /// <summary>
        /// <para>
        /// Declares the string pattern for a simple class.
        /// </para>
        /// </summary>
        private static readonly string sSimpleTypeStringPattern =
                FullClassNameIndicator + sClassFullNamePattern;

        /// <summary>
        /// <para>
        /// Declares the string pattern for an assembly.
        /// </para>
        /// </summary>
        private static readonly string sAssemblyInfoPattern =
                AssemblySimpleNameIndicator + sAssemblySimpleNamePattern + SeparatorIndicator +
                "Version=" + sAssemblyVersionPattern + SeparatorIndicator + 
                "Culture=[a-zA-Z0-9][a-zA-Z0-9]*" + SeparatorIndicator + 
                "PublicKeyToken=[a-zA-Z0-9][a-zA-Z0-9]*";

        /// <summary>
        /// <para>
        /// Declares the string pattern for a regular class.
        /// </para>
        /// </summary>
        private static readonly string sRegularTypeStringPattern =
		String.Concat(
        	FullClassNameIndicator, 
        	sClassFullNamePattern, 
        	SeparatorIndicator, 
        	sAssemblyInfoPattern);

        /// <summary>
        /// <para>
        /// Declares the string pattern for a simple array.
        /// </para>
        /// </summary>
        private static readonly string sSimpleArrayStringPattern =
                sSimpleTypeStringPattern + sArrayIndicatorPattern;

        /// <summary>
        /// <para>
        /// Declares the string pattern for a regular array.
        /// </para>
        /// </summary>
        private static readonly string sRegularArrayStringPattern =
		String.Concat(
        	FullClassNameIndicator, 
        	sClassFullNamePattern, 
        	sArrayIndicatorPattern, 
        	SeparatorIndicator,
            sAssemblyInfoPattern);

        /// <summary>
        /// <para>
        /// Declares the string pattern for a basic generic type parameter which encapsulates either a simple class's canonical string representation or
        /// a regular class's canonical string representation.
        /// </para>
        /// </summary>
        private static readonly string sBasicParameterPattern = 
        	String.Concat(
        	sTypeParamStartIndicatorPattern, sSimpleTypeStringPattern, 
	        "|", sRegularTypeStringPattern,
	        "|", sSimpleArrayStringPattern,
	        "|", sRegularArrayStringPattern,       
	        sTypeParamEndIndicatorPattern );

        /// <summary>
        /// <para>
        /// Declares the string pattern for a head of generic type.
        /// </para>
        /// </summary>
        private static readonly string sGenericTypeStringHeadPattern = 
        	String.Concat(
	        sFullClassNameIndicator, 
			sClassFullNamePattern, GenericTypeIndicator, sGenericTypeDimensionPattern, 
			sTypeParamStartIndicatorPattern, 
			sBasicParameterPattern,
	        "(", TypeParameterSeparatorIndicator, sBasicParameterPattern, ")*", 
	        sTypeParamEndIndicatorPattern 
	        );

        /// <summary>
        /// <para>
        /// Declares the string pattern for a generic type.
        /// </para>
        /// </summary>
        private static readonly string sGenericTypeStringPattern = 
            sGenericTypeStringHeadPattern + SeparatorIndicator + sAssemblyInfoPattern;

        /// <summary>
        /// <para>
        /// Declares the string pattern for a basic generic type parameter which encapsulates either a simple class's canonical string representation or
        /// a regular class's canonical string representation or a generic class's canonical string representation.
        /// </para>
        /// </summary>
        private static readonly string sGenericParameterPattern =
			String.Concat(
        	sTypeParamStartIndicatorPattern,
        	sSimpleTypeStringPattern,
        	"|",
        	sGenericTypeStringPattern,
        	sTypeParamEndIndicatorPattern);

        /// <summary>
        /// <para>
        /// Declares the string pattern for a generic type which might have one or more nested generic type arguments.
        /// </para>
        /// </summary>
        private static readonly string sNestedGenericTypeStringHeadPattern = 
			String.Concat(
	        sFullClassNameIndicator, 
			sClassFullNamePattern, GenericTypeIndicator, sGenericTypeDimensionPattern, 
			sTypeParamStartIndicatorPattern,
        	sBasicParameterPattern,
	        "|", 
	        sGenericParameterPattern,
	        "(", TypeParameterSeparatorIndicator, 
	        sBasicParameterPattern, 
	        "|", 
	        sGenericParameterPattern,	        
	        ")*", 
	        sTypeParamEndIndicatorPattern 
	        );

        /// <summary>
        /// <para>
        /// Declares the string pattern for a nested generic type.
        /// </para>
        /// </summary>
        private static readonly string sNestedGenericTypeStringPattern = 
            sNestedGenericTypeStringHeadPattern + SeparatorIndicator + sAssemblyInfoPattern;

        /// <summary>
        /// <para>
        /// Declares the string pattern for a generic array.
        /// </para>
        /// </summary>
        private static readonly string   sGenericArrayStringPattern =
			String.Concat(
	        sGenericTypeStringHeadPattern, sArrayIndicatorPattern, SeparatorIndicator,
            sAssemblyInfoPattern);
        
        
        /// <summary>
        /// <para>
        /// Declares the string pattern for a nested generic array.
        /// </para>
        /// </summary>
        private static readonly string   sNestedGenericArrayStringPattern =
			String.Concat(
	        sNestedGenericTypeStringHeadPattern, sArrayIndicatorPattern, SeparatorIndicator,
            sAssemblyInfoPattern);

        /// <summary>
        /// <para>
        /// Declares the string pattern for an array.
        /// </para>
        /// </summary>
        private static readonly string sArrayTypeStringPattern =
            sSimpleArrayStringPattern + "|" + sRegularArrayStringPattern + "|" +
                sGenericArrayStringPattern + "|" + sNestedGenericArrayStringPattern;

        /// <summary>
        /// <para>
        /// Declares the string pattern for a portable string representation.
        /// </para>
        /// </summary>
        private static readonly string sPortableStringPattern =
            sSimpleTypeStringPattern + "|" + sRegularTypeStringPattern + "|" +
            sGenericTypeStringPattern + "|" + sNestedGenericTypeStringPattern +
            sArrayTypeStringPattern;

        /// <summary>
        /// <para>
        /// Declares SpcfPattern object which will be re-used in matching process.
        /// </para>
        /// </summary>
        private static readonly SpcfPattern sPortableRepresentationPattern =
                SpcfPattern.CreateInstance('^' + sPortableStringPattern + '$');
        #endregion

        #region Constructors
        /// <summary>
        /// <para>
        /// Creates an SpcfClass object.
        /// </para>
        /// </summary>
        public SpcfClass()
        {
        }
        #endregion

        #region Abstract Methods

        /// <summary>
        /// <para>
        /// Gets the target class's full name, considering namespace, nested types or
        /// generic type names.
        /// </para>
        /// </summary>
        /// <param name="c">The target class's reference.</param>
        /// <returns>The target class's full name.</returns>
        protected abstract string DoGetFullName(Type c);

        /// <summary>
        /// <para>
        /// Creates SpcfClass object to encapsulate target class which is specified by its portable canonical string representation. 
        /// </para>
        /// </summary>
        /// <param name="portableTypeStr">The target class's portable string representation.</param>
        /// <exception cref="SpcfInvalidTypeStringException">If input string doesn't match
        /// portable class string pattern.</exception>
        /// <returns>The class encapsulated by an SpcfClass object.</returns>
        protected abstract SpcfClass DoGetSpcfType(string portableTypeStr);

        /// <summary>
        /// <para>
        /// Gets the encapsulated class's portable canonical string representation.
        /// </para>
        /// </summary>
        /// <returns>The encapsulated class's portable canonical string representation.</returns>
        public abstract string PortableRepresentation();

        /// <summary>
        /// <para>
        /// Gets the type according to specified criteria.
        /// </para>
        /// </summary>
        /// <param name="library">External library where the target class lies.</param>
        /// <param name="fullClassName">The target class instance's full name with namespace specified.</param>
        /// <param name="usePortabilityResolver">True if port resolver is used to resolve the operating library name.</param>
        /// <returns>The corresponding type.</returns>
        protected abstract Type DoGetType(string library, string fullClassName, bool usePortabilityResolver);

        /// <summary>
        /// <para>
        /// Creates new instance of target class which is specified by its portable canonical string representation.
        /// </para>
        /// </summary>
        /// <param name="portableTypeStr">The target class's portable string representation.</param>
        /// <returns>Newly created class instance.</returns>
        protected abstract object DoCreateInstanceFromName(string portableTypeStr);

        /// <summary>
        /// <para>
        /// Creates new instance of target class which is specified by the class name and the library name it lies in.
        /// </para>
        /// </summary>
        /// <param name="library">External library where the target class lies.</param>
        /// <param name="fullClassName">The target class instance's full name with namespace specified.</param>
        /// <param name="usePortabilityResolver">True if port resolver is used to resolve the operating library name.</param>
        /// <returns>Newly created class instance.</returns>
        protected abstract object DoCreateInstanceFromName(string library, string fullClassName, bool usePortabilityResolver);

        /// <summary>
        /// <para>
        /// Gets class name for any instances of the target class.
        /// </para>
        /// </summary>
        /// <param name="o">The target object.</param>
        /// <returns>The target class's name.</returns>
        protected abstract string GetClassNameForObject(object o);

        /// <summary>
        /// <para>
        /// Invokes the specified method on the target object.
        /// </para>
        /// </summary>
        /// <param name="library">External library where the target class lies.</param>
        /// <param name="fullClassName">The target class instance's full name with namespace specified.</param>
        /// <param name="method">The target method's name.</param>
        /// <param name="args">Arguments providing to the method.</param>
        /// <param name="usePortabilityResolver">True if port resolver is used to resolve the operating library name.</param>
        /// <returns>The return reference value if the target method has one.</returns>
        protected abstract object DoInvokeMethod(string library, string fullClassName, string method, object[] args, bool usePortabilityResolver);

        /// <summary>
        /// <para>
        /// Invokes the specified static method on the target class.
        /// </para>
        /// </summary>
        /// <param name="type">The target class's type.</param>
        /// <param name="method">The target method's name.</param>
        /// <param name="args">Arguments providing to the method.</param>
        /// <param name="usePortabilityResolver">True if port resolver is used to resolve the operating library name.</param>
        /// <returns>The return reference value if the target method has one.</returns>
        protected abstract object DoInvokeMethod(Type type, string method, object[] args, bool usePortabilityResolver);

        /// <summary>
        /// <para>
        /// Invokes the specified method on the target object with given argument types.
        /// </para>
        /// </summary>
        /// <param name="library">External library where the target class lies.</param>
        /// <param name="fullClassName">The target class instance's full name with namespace specified.</param>
        /// <param name="method">The target method's name.</param>
        /// <param name="args">Arguments providing to the method.</param>
        /// <param name="argTypes">The type name array of parameters.</param>
        /// <param name="usePortabilityResolver">True if port resolver is used to resolve the operating library name.</param>
        /// <returns>The return reference value if the target method has one.</returns>
        protected abstract object DoInvokeMethod(string library, string fullClassName, string method, object[] args, string[] argTypes, bool usePortabilityResolver);

        /// <summary>
        /// <para>
        /// Invokes the specified static method on the target class with given argument types.
        /// </para>
        /// </summary>
        /// <param name="type">The target class's type.</param>
        /// <param name="method">The target method's name.</param>
        /// <param name="args">Arguments providing to the method.</param>
        /// <param name="argTypes">The corresponding types for the arguments.</param>
        /// <param name="usePortabilityResolver">True if port resolver is used to resolve the operating library name.</param>
        /// <returns>The return reference value if the target method has one.</returns>
        protected abstract object DoInvokeMethod(Type type, string method, object[] args, Type[] argTypes, bool usePortabilityResolver);

        /// <summary>
        /// <para>
        /// Creates new instance of the encapsulated class in this SpcfClass.
        /// </para>
        /// </summary>
        /// <param name="args">Arguments providing to the constructor.</param>
        /// <param name="paramTypes">An array containing type information corresponding to the provided arguments.</param>
        /// <returns>Newly created instance of the encapsulated class.</returns>
        public abstract object CreateInstanceOfEncapsulatedClass(object[] args, Type[] paramTypes);

        /// <summary>
        /// <para>
        /// Creates new instance of the specified type.
        /// </para>
        /// </summary>
        /// <param name="type">The target class's type.</param>
        /// <returns>Newly created class instance.</returns>
        protected abstract object DoCreateInstanceFromType(Type type);

        /// <summary>
        /// <para>
        /// Creates new instance of the specified type with given arguments.
        /// </para>
        /// </summary>
        /// <param name="type">The target class's type.</param>
        /// <param name="args">Arguments providing to the constructor.</param>
        /// <param name="paramTypes">An array containing type information corresponding to the provided arguments.</param>
        /// <returns>Newly created class instance.</returns>
        protected abstract object DoCreateInstanceFromType(Type type, object[] args, Type[] paramTypes);

        /// <summary>
        /// <para>
        /// Determines if the provided types are assignable.
        /// </para>
        /// </summary>
        /// <param name="c1">The assigned type.</param>
        /// <param name="c2">The type of the assigned value.</param>
        /// <returns>True if the assignment is legal.</returns>
        protected abstract bool DoAreAssignable(Type c1, Type c2);

        /// <summary>
        /// <para>
        /// Determines if the provided instances are equal.
        /// </para>
        /// </summary>
        /// <param name="o1">Any object.</param>
        /// <param name="o2">Any object.</param>
        /// <returns>True if o1 equals o2.</returns>
        protected abstract bool DoAreEqual(object o1, object o2);

        /// <summary>
        /// <para>
        /// Determines if the given object is equal to this SpcfClass object.
        /// </para>
        /// </summary>
        /// <param name="obj">Any object.</param>
        /// <returns>True if the objects are equal.</returns>
        public abstract override bool Equals(object obj);

        /// <summary>
        /// <para>
        /// Creates an assembly's string representation which describes the assembly's full name.
        /// </para>
        /// </summary>
        /// <param name="assemblyName">The assembly name.</param>
        /// <param name="typeToUse">The type whose defining assembly is used when assemblyName is null.</param>
        /// <returns>A canonical form string representation of an assembly.</returns>
        protected abstract string DoCreateAssemblyFullName(string assemblyName, Type typeToUse);

        /// <summary>
        /// <para>
        /// Gets the target type's canonical representation.
        /// </para>
        /// </summary>
        /// <param name="t">The target type.</param>
        /// <returns>The target type's canonical representation.</returns>
        protected abstract string DoGetTypeAssemblyQualifiedName(Type t);

        /// <summary>
        /// <para>
        /// Gets the declared constructor with the given parameter types.
        /// </para>
        /// </summary>
        /// <param name="parameterTypes">The constructor's parameter types.</param>
        /// <returns>The matching constructor.</returns>
        public abstract SpcfConstructor GetDeclaredConstructor(Type[] parameterTypes);

        /// <summary>
        /// <para>
        /// Gets the constructor with the given parameter types.
        /// </para>
        /// </summary>
        /// <param name="parameterTypes">The constructor's parameter types.</param>
        /// <returns>The matching constructor.</returns>
        public abstract SpcfConstructor GetConstructor(Type[] parameterTypes);

        /// <summary>
        /// <para>
        /// Gets the field with the given name.
        /// </para>
        /// </summary>
        /// <param name="name">The field's name.</param>
        /// <returns>The matching field.</returns>
        public abstract SpcfField GetField(string name);

        /// <summary>
        /// <para>
        /// Gets the field with the given name.
        /// </para>
        /// </summary>
        /// <param name="name">The field's name.</param>
        /// <param name="includeNonPublic">True if non public fields are searched too.</param>
        /// <returns>The matching field.</returns>
        public abstract SpcfField GetField(string name, bool includeNonPublic);

        /// <summary>
        /// <para>
        /// Gets the declared field with the given name.
        /// </para>
        /// </summary>
        /// <param name="name">The field's name.</param>
        /// <returns>The matching field.</returns>
        public abstract SpcfField GetDeclaredField(string name);

        /// <summary>
        /// <para>
        /// Gets the fields of the encapsulated class.
        /// </para>
        /// </summary>
        /// <param name="includeNonPublic">True if non public fields are included.</param>
        /// <returns>The fields.</returns>
        public abstract SpcfField[] GetFields(bool includeNonPublic);

        /// <summary>
        /// <para>
        /// Gets the properties of the encapsulated class.
        /// </para>
        /// </summary>
        /// <param name="includeNonPublic">True if non public properties are included.</param>
        /// <returns>The properties.</returns>
        public abstract SpcfProperty[] GetProperties(bool includeNonPublic);

        /// <summary>
        /// <para>
        /// Determines if an ancestor has a property with a private accessor and the given name.
        /// </para>
        /// </summary>
        /// <param name="name">The property's name.</param>
        /// <returns>True if such a property exists.</returns>
        public abstract bool HasAncestorPropertyWithPrivateAccessor(string name);

        /// <summary>
        /// <para>
        /// Gets the ancestor property with a private accessor and the given name.
        /// </para>
        /// </summary>
        /// <param name="name">The property's name.</param>
        /// <returns>The matching property.</returns>
        public abstract SpcfProperty GetAncestorPropertyWithPrivateAccessor(string name);

        /// <summary>
        /// <para>
        /// Gets the property with the given name.
        /// </para>
        /// </summary>
        /// <param name="name">The property's name.</param>
        /// <param name="includeNonPublic">True if non public properties are searched too.</param>
        /// <returns>The matching property.</returns>
        public abstract SpcfProperty GetProperty(string name, bool includeNonPublic);

        /// <summary>
        /// <para>
        /// Determines if the encapsulated class has a property with the given name.
        /// </para>
        /// </summary>
        /// <param name="name">The property's name.</param>
        /// <param name="includeNonPublic">True if non public properties are searched too.</param>
        /// <returns>True if the property exists.</returns>
        public abstract bool HasProperty(string name, bool includeNonPublic);

        /// <summary>
        /// <para>
        /// Gets the declared property with the given name.
        /// </para>
        /// </summary>
        /// <param name="name">The property's name.</param>
        /// <returns>The matching property.</returns>
        public abstract SpcfProperty GetDeclaredProperty(string name);

        /// <summary>
        /// <para>
        /// Gets the property with the given name.
        /// </para>
        /// </summary>
        /// <param name="name">The property's name.</param>
        /// <returns>The matching property.</returns>
        public abstract SpcfProperty GetProperty(string name);

        /// <summary>
        /// <para>
        /// Gets the hash code of this SpcfClass object.
        /// </para>
        /// </summary>
        /// <returns>The hash code.</returns>
        public abstract override int GetHashCode();

        /// <summary>
        /// <para>
        /// Gets the interface with the given name.
        /// </para>
        /// </summary>
        /// <param name="name">The interface's name.</param>
        /// <returns>The matching interface.</returns>
        public abstract SpcfClass GetInterface(string name);

        /// <summary>
        /// <para>
        /// Gets the method with the given name and parameter types.
        /// </para>
        /// </summary>
        /// <param name="name">The method's name.</param>
        /// <param name="parameterTypes">The method's parameter types.</param>
        /// <returns>The matching method.</returns>
        public abstract SpcfMethod GetMethod(string name, Type[] parameterTypes);

        /// <summary>
        /// <para>
        /// Gets the method with the given name and parameter types.
        /// </para>
        /// </summary>
        /// <param name="name">The method's name.</param>
        /// <param name="includeNonPublic">True if non public methods are searched too.</param>
        /// <param name="parameterTypes">The method's parameter types.</param>
        /// <returns>The matching method.</returns>
        public abstract SpcfMethod GetMethod(string name, bool includeNonPublic, Type[] parameterTypes);

        /// <summary>
        /// <para>
        /// Gets the method with the given name and parameter types.
        /// </para>
        /// </summary>
        /// <param name="name">The method's name.</param>
        /// <param name="includeNonPublic">True if non public methods are searched too.</param>
        /// <param name="parameterTypes">The method's parameter types.</param>
        /// <param name="usePortabilityResolver">True if port resolver is used to resolve the operating library name.</param>
        /// <returns>The matching method.</returns>
        public abstract SpcfMethod GetMethod(string name, bool includeNonPublic, Type[] parameterTypes, bool usePortabilityResolver);

        /// <summary>
        /// <para>
        /// Gets the declared method with the given name and parameter types.
        /// </para>
        /// </summary>
        /// <param name="name">The method's name.</param>
        /// <param name="parameterTypes">The method's parameter types.</param>
        /// <returns>The matching method.</returns>
        public abstract SpcfMethod GetDeclaredMethod(string name, Type[] parameterTypes);

        /// <summary>
        /// <para>
        /// Gets the method with the given name and parameter types.
        /// </para>
        /// </summary>
        /// <param name="name">The method's name.</param>
        /// <param name="parameterTypes">The method's parameter types.</param>
        /// <param name="usePortabilityResolver">True if port resolver is used to resolve the operating library name.</param>
        /// <returns>The matching method.</returns>
        public abstract SpcfMethod GetMethod(string name, Type[] parameterTypes, bool usePortabilityResolver);

        /// <summary>
        /// <para>
        /// Gets the declared method with the given name and parameter types.
        /// </para>
        /// </summary>
        /// <param name="name">The method's name.</param>
        /// <param name="parameterTypes">The method's parameter types.</param>
        /// <param name="usePortabilityResolver">True if port resolver is used to resolve the operating library name.</param>
        /// <returns>The matching method.</returns>
        public abstract SpcfMethod GetDeclaredMethod(string name, Type[] parameterTypes, bool usePortabilityResolver);

        /// <summary>
        /// <para>
        /// Gets the methods of the encapsulated class.
        /// </para>
        /// </summary>
        /// <param name="includeNonPublic">True if non public methods are included.</param>
        /// <returns>The methods.</returns>
        public abstract SpcfMethod[] GetMethods(bool includeNonPublic);

        /// <summary>
        /// <para>
        /// Determines if the encapsulated class is abstract.
        /// </para>
        /// </summary>
        /// <returns>True if the class is abstract.</returns>
        public abstract bool IsAbstract();

        /// <summary>
        /// <para>
        /// Determines if the encapsulated class is an array.
        /// </para>
        /// </summary>
        /// <returns>True if the class is an array.</returns>
        public abstract bool IsArray();

        /// <summary>
        /// <para>
        /// Determines if an instance of the given class can be assigned to the encapsulated class.
        /// </para>
        /// </summary>
        /// <param name="c">The class to check.</param>
        /// <returns>True if the assignment is legal.</returns>
        public abstract bool IsAssignableFrom(SpcfClass c);

        /// <summary>
        /// <para>
        /// Determines if the encapsulated class is an enum.
        /// </para>
        /// </summary>
        /// <returns>True if the class is an enum.</returns>
        public abstract bool IsEnum();

        /// <summary>
        /// <para>
        /// Determines if the given object is an instance of the encapsulated class.
        /// </para>
        /// </summary>
        /// <param name="obj">The object to check.</param>
        /// <returns>True if the object is an instance of the class.</returns>
        public abstract bool IsInstance(object obj);

        /// <summary>
        /// <para>
        /// Determines if the encapsulated class is an interface.
        /// </para>
        /// </summary>
        /// <returns>True if the class is an interface.</returns>
        public abstract bool IsInterface();

        /// <summary>
        /// <para>
        /// Determines if the encapsulated class is sealed.
        /// </para>
        /// </summary>
        /// <returns>True if the class is sealed.</returns>
        public abstract bool IsFinal();

        /// <summary>
        /// <para>
        /// Determines if the encapsulated class is a primitive type.
        /// </para>
        /// </summary>
        /// <returns>True if the class is primitive.</returns>
        public abstract bool IsPrimitive();

        /// <summary>
        /// <para>
        /// Determines if the encapsulated class is public.
        /// </para>
        /// </summary>
        /// <returns>True if the class is public.</returns>
        public abstract bool IsPublic();

        /// <summary>
        /// <para>
        /// Determines if the encapsulated class is serializable.
        /// </para>
        /// </summary>
        /// <returns>True if the class is serializable.</returns>
        public abstract bool IsSerializable();

        /// <summary>
        /// <para>
        /// Determines if the encapsulated class is a generic type.
        /// </para>
        /// </summary>
        /// <returns>True if the class is a generic type.</returns>
        public abstract bool IsGenericType();

        /// <summary>
        /// <para>
        /// Gets the string representation of this SpcfClass object.
        /// </para>
        /// </summary>
        /// <returns>The string representation.</returns>
        public abstract override string ToString();

        /// <summary>
        /// <para>
        /// Determines if the encapsulated class is a subclass of the given type.
        /// </para>
        /// </summary>
        /// <param name="c">The base type.</param>
        /// <returns>True if the class is a subclass of the type.</returns>
        public abstract bool IsSubclassOf(Type c);

        /// <summary>
        /// <para>
        /// Determines if the encapsulated class is the given type or a subclass of it.
        /// </para>
        /// </summary>
        /// <param name="c">The base type.</param>
        /// <returns>True if the class is the type or a subclass of it.</returns>
        public abstract bool IsSameOrSubclassOf(Type c);

        /// <summary>
        /// <para>
        /// Determines if the encapsulated class is a subclass of the given class.
        /// </para>
        /// </summary>
        /// <param name="c">The base class.</param>
        /// <returns>True if the class is a subclass of the given class.</returns>
        public abstract bool IsSubclassOf(SpcfClass c);

        /// <summary>
        /// <para>
        /// Determines if the encapsulated class is the given class or a subclass of it.
        /// </para>
        /// </summary>
        /// <param name="c">The base class.</param>
        /// <returns>True if the class is the given class or a subclass of it.</returns>
        public abstract bool IsSameOrSubclassOf(SpcfClass c);

        /// <summary>
        /// <para>
        /// Gets the annotation of the given type.
        /// </para>
        /// </summary>
        /// <param name="type">The annotation's type.</param>
        /// <returns>The matching annotation.</returns>
        public abstract SpcfAnnotation GetAnnotation(Type type);

        /// <summary>
        /// <para>
        /// Determines if an annotation of the given type is present.
        /// </para>
        /// </summary>
        /// <param name="type">The annotation's type.</param>
        /// <returns>True if the annotation is present.</returns>
        public abstract bool IsAnnotationPresent(Type type);

        /// <summary>
        /// <para>
        /// Gets the method with the given name and parameter types in the class hierarchy.
        /// </para>
        /// </summary>
        /// <param name="name">The method's name.</param>
        /// <param name="parameterTypes">The method's parameter types.</param>
        /// <param name="usePortabilityResolver">True if port resolver is used to resolve the operating library name.</param>
        /// <returns>The matching method.</returns>
        public abstract SpcfMethod GetMethodInHierarchy(string name, Type[] parameterTypes, bool usePortabilityResolver);
        #endregion

        #region Abstract Properties
        /// <summary>
        /// <para>
        /// Gets the encapsulated class's full name.
        /// </para>
        /// </summary>
        public abstract string FullName
        {
            get;
        }

        /// <summary>
        /// <para>
        /// Gets or sets the encapsulated class type.
        /// </para>
        /// </summary>
        public abstract object EncapsulatedClassType
        {
            get;
            set;
        }

        /// <summary>
        /// <para>
        /// Gets or sets the encapsulated type.
        /// </para>
        /// </summary>
        public abstract Type EncapsulatedType
        {
            get;
            set;
        }

        /// <summary>
        /// <para>
        /// Gets the constructors of the encapsulated class.
        /// </para>
        /// </summary>
        public abstract SpcfConstructor[] Constructors
        {
            get;
        }

        /// <summary>
        /// <para>
        /// Gets the declared constructors of the encapsulated class.
        /// </para>
        /// </summary>
        public abstract SpcfConstructor[] DeclaredConstructors
        {
            get;
        }

        /// <summary>
        /// <para>
        /// Gets the declaring class of the encapsulated class.
        /// </para>
        /// </summary>
        public abstract SpcfClass DeclaringClass
        {
            get;
        }

        /// <summary>
        /// <para>
        /// Gets the fields of the encapsulated class.
        /// </para>
        /// </summary>
        public abstract SpcfField[] Fields
        {
            get;
        }

        /// <summary>
        /// <para>
        /// Gets the declared fields of the encapsulated class.
        /// </para>
        /// </summary>
        public abstract SpcfField[] DeclaredFields
        {
            get;
        }

        /// <summary>
        /// <para>
        /// Gets the properties of the encapsulated class.
        /// </para>
        /// </summary>
        public abstract SpcfProperty[] Properties
        {
            get;
        }

        /// <summary>
        /// <para>
        /// Gets the ancestor properties with private accessors.
        /// </para>
        /// </summary>
        public abstract SpcfProperty[] AncestorPropertiesWithPrivateAccessor
        {
            get;
        }

        /// <summary>
        /// <para>
        /// Gets the declared properties of the encapsulated class.
        /// </para>
        /// </summary>
        public abstract SpcfProperty[] DeclaredProperties
        {
            get;
        }

        /// <summary>
        /// <para>
        /// Gets the interfaces of the encapsulated class.
        /// </para>
        /// </summary>
        public abstract SpcfClass[] Interfaces
        {
            get;
        }

        /// <summary>
        /// <para>
        /// Gets the methods of the encapsulated class.
        /// </para>
        /// </summary>
        public abstract SpcfMethod[] Methods
        {
            get;
        }

        /// <summary>
        /// <para>
        /// Gets the declared methods of the encapsulated class.
        /// </para>
        /// </summary>
        public abstract SpcfMethod[] DeclaredMethods
        {
            get;
        }

        /// <summary>
        /// <para>
        /// Gets the base class of the encapsulated class.
        /// </para>
        /// </summary>
        public abstract SpcfClass SuperClass
        {
            get;
        }

        /// <summary>
        /// <para>
        /// Gets the simple name of the encapsulated class.
        /// </para>
        /// </summary>
        public abstract string SimpleName
        {
            get;
        }

        /// <summary>
        /// <para>
        /// Gets the namespace of the encapsulated class.
        /// </para>
        /// </summary>
        public abstract string PackageName
        {
            get;
        }

        /// <summary>
        /// <para>
        /// Gets the type parameter names of the encapsulated class.
        /// </para>
        /// </summary>
        public abstract string[] TypeParameters
        {
            get;
        }

        /// <summary>
        /// <para>
        /// Gets or sets the type parameter SpcfClass objects.
        /// </para>
        /// </summary>
        public abstract SpcfClass[] SpcfTypeParameters
        {
            get;
            set;
        }

        /// <summary>
        /// <para>
        /// Gets the annotations of the encapsulated class.
        /// </para>
        /// </summary>
        public abstract SpcfAnnotation[] Annotations
        {
            get;
        }

        /// <summary>
        /// <para>
        /// Gets or sets the element type if the encapsulated class is an array.
        /// </para>
        /// </summary>
        public abstract SpcfClass ElementType
        {
            get;
            set;
        }

        /// <summary>
        /// <para>
        /// Gets the array rank if the encapsulated class is an array.
        /// </para>
        /// </summary>
        public abstract int ArrayRank
        {
            get;
        }
        #endregion

        #region Check Input Format
        /// <summary>
        /// <para>
        /// Checks if the input string is a valid portable string representation according 
        /// to the portable pattern. 
        /// </para>
        /// </summary>
        /// <param name="typeStr">The target string.</param>
        /// <returns>True if the input string is a valid portable string representation
        /// according to the portable pattern.</returns>
        static private bool IsVaildPortableRepresentation(string typeStr)
        {
            // Runs the shared pattern that is built once from the constant patterns. A string that
            // fails it is rejected before any type lookup is tried.
            return sPortableRepresentationPattern.Matcher(typeStr).Find();
        }
        #endregion
        #region Global Utility Methods
        /// <summary>
        /// <para>
        /// Gets class name for any instances of the target class.
        /// </para>
        /// </summary>
        /// <param name="o">The object which specifies a class and the instances of this class will be encapsulted by the constructed class
        /// represented by this class object.  Only uncoupled primitive classes are allowed to be used as arguments for an object's method.</param>
        /// <returns>The target class's name.</returns>
        public static string ClassNameForObject(object o)
        {
            // Every static helper forwards to the single sClass instance that the factory creates.
            // Changing what the factory returns changes the behaviour of all these helpers at
            // once.
            return sClass.GetClassNameForObject(o);
        }

        /// <summary>
        /// <para>
        /// Gets the target class's full name, considering namespace, nested types or
        /// generic type names.
        /// </para>
        /// </summary>
        /// <param name="c">The target class's reference.</param>
        /// <returns>The target class's full name.</returns>
        public static string GetFullName(Type c)
        {
            // Forwards to the concrete subclass, which decides how namespaces, nested types and
            // generic names are written.
            return sClass.DoGetFullName(c);
        }
        #endregion
        #region Invoke Methods
        /// <summary>
        /// <para>
        /// Invokes the specified method on the target object.
        /// </para>
        /// </summary>
        /// <param name="library">External library where the target class lies.</param>
        /// <param name="fullClassName">The target class instance's full name with namespace specified.</param>
        /// <param name="method">The target method's name.</param>
        /// <param name="args">Arguments providing to the method. Only uncoupled primitive classes are allowed to be used as arguments.</param>
        /// <param name="usePortabilityResolver">True if port resolver is used to resolve the operating library name.</param>
        /// <returns>The return reference value if the target method has one.</returns>
        /// <exception cref="SpcfClassMethodInvokeException">If the target class doesn't implement specified method or any exception is 
        /// thrown form the target method.</exception>
        public static object InvokeMethod(string library, string fullClassName, string method, object[] args, bool usePortabilityResolver)
        {
            // The caller chooses whether the resolver maps the library name; this call passes that
            // choice through unchanged.
            return sClass.DoInvokeMethod(library, fullClassName, method, args, usePortabilityResolver);
        }

        /// <summary>
        /// <para>
        /// Invokes the specified method on the target object.
        /// </para>
        /// </summary>
        /// <param name="library">External library where the target class lies.</param>
        /// <param name="fullClassName">The target class instance's full name with namespace specified.</param>
        /// <param name="method">The target method's name.</param>
        /// <param name="args">Arguments providing to the method. Only uncoupled primitive classes are allowed to be used as arguments.</param>
        /// <returns>The return reference value if the target method has one.</returns>
        /// <exception cref="SpcfClassMethodInvokeException">If the target class doesn't implement specified method or any exception is 
        /// thrown form the target method.</exception>
        public static object InvokeMethod(string library, string fullClassName, string method, object[] args)
        {
            // Calls that leave out the flag never use the portability resolver, so the library
            // name is used exactly as given.
            return sClass.DoInvokeMethod(library, fullClassName, method, args, false);
        }
        
        /// <summary>
        /// <para>
        /// Invokes the specified method on the target class.  The specified method must not correspond to a constructor and
        /// it must be static.
        /// </para> 
        /// </summary>
        /// <param name="type">The target class's type.</param>
        /// <param name="method">The target method's name.</param>
        /// <param name="args">Arguments providing to the method. Only uncoupled primitive classes are allowed to be used as arguments.</param>
        /// <returns>The return reference value if the target method has one.</returns>
        /// <exception cref="SpcfClassMethodInvokeException">If the target class doesn't implement specified method or any exception is 
        /// thrown form the target method.</exception>
        public static object InvokeMethod(Type type, string method, object[] args)
        {
            // The resolver is off here as well; use the overload with the flag when the library
            // name needs resolving.
            return sClass.DoInvokeMethod(type, method, args, false);
        }
        
        /// <summary>
        /// <para>
        /// Invokes the specified method on the target class.  The specified method must not correspond to a constructor and
        /// it must be static.
        /// </para> 
        /// </summary>
        /// <param name="type">The target class's type.</param>
        /// <param name="method">The target method's name.</param>
        /// <param name="args">Arguments providing to the method. Only uncoupled primitive classes are allowed to be used as arguments.</param>
        /// <param name="usePortabilityResolver">True if port resolver is used to resolve the operating library name.</param>
        /// <returns>The return reference value if the target method has one.</returns>
        /// <exception cref="SpcfClassMethodInvokeException">If the target class doesn't implement specified method or any exception is 
        /// thrown form the target method.</exception>
        public static object InvokeMethod(Type type, string method, object[] args, bool usePortabilityResolver)
        {
            // Passes the caller's resolver choice through for a static method call on an already
            // loaded type.
            return sClass.DoInvokeMethod(type, method, args, usePortabilityResolver);
        }
        /// <summary>
        /// <para>
        /// Invokes the specified method on the target class.  The specified method must not correspond to a constructor and
        /// it must be static.
        /// </para>
        /// </summary>
        /// <param name="type">The target class's type.</param>
        /// <param name="method">The target method's name.</param>
        /// <param name="args">Arguments providing to the method. Only uncoupled primitive classes are allowed to be used as arguments.</param>
        /// <param name="argTypes">The corresponding types for the arguments.  If one whose type is one of SpcfbjectStreamsupported
        ///  primitve type, the passed value's type will be overriden by the given value.</param>
        /// <param name="usePortabilityResolver">True if port resolver is used to resolve the operating library name.</param>
        /// <returns>The return reference value if the target method has one.</returns>
        /// <exception cref="SpcfClassMethodInvokeException">If the target class doesn't implement specified method or any exception is
        /// thrown form the target method.</exception>
        public static object InvokeMethod(Type type, String method, object[] args, Type[] argTypes, bool usePortabilityResolver)        
        {
            // The argTypes array is passed on as given, so it is expected to line up position by
            // position with args.
            return sClass.DoInvokeMethod(type, method, args, argTypes, usePortabilityResolver);
        }
        
        /// <summary>
        /// <para>
        /// Invokes the specified method on the target class.  The specified method must not correspond to a constructor and
        /// it must be static.
        /// </para>
        /// </summary>
        /// <param name="type">The target class's type.</param>
        /// <param name="method">The target method's name.</param>
        /// <param name="args">Arguments providing to the method. Only uncoupled primitive classes are allowed to be used as arguments.</param>
        /// <param name="argTypes">The corresponding types for the arguments.  If one whose type is one of SpcfbjectStreamsupported
        ///  primitve type, the passed value's type will be overriden by the given value.</param>
        /// <returns>The return reference value if the target method has one.</returns>
        /// <exception cref="SpcfClassMethodInvokeException">If the target class doesn't implement specified method or any exception is
        /// thrown form the target method.</exception>
        public static object InvokeMethod(Type type, String method, object[] args, Type[] argTypes)        
        {
            // Same call as the overload above, with the resolver turned off.
            return sClass.DoInvokeMethod(type, method, args, argTypes, false);
        }        
        /// <summary>
        /// <para>
        /// Invokes the specified method on the target object with given argument types.
        /// </para>
        /// </summary>
        /// <param name="library">External library where the target class lies.</param>
        /// <param name="fullClassName">The target class instance's full name with namespace specified.</param>
        /// <param name="method">The target method's name.</param>
        /// <param name="args">Arguments providing to the method. Only uncoupled primitive classes are allowed to be used as arguments.</param>
        /// <param name="argsTypes">The type name array of parameters.</param>
        /// <param name="usePortabilityResolver">True if port resolver is used to resolve the operating library name.</param>
        /// <returns>The return reference value if the target method has one.</returns>
        /// <exception cref="SpcfClassMethodInvokeException">If the target class doesn't implement specified method or any exception is 
        /// thrown form the target method.</exception>
        public static object InvokeMethod(string library, string fullClassName, string method, object[] args, string[] argsTypes, bool usePortabilityResolver)
        {
            // Here the argument types are given as names rather than Type objects, so the subclass
            // has to resolve each name.
            return sClass.DoInvokeMethod(library, fullClassName, method, args, argsTypes, usePortabilityResolver);
        }

        /// <summary>
        /// <para>
        /// Invokes the specified method on the target object with given argument types.
        /// </para>
        /// </summary>
        /// <param name="library">External library where the target class lies.</param>
        /// <param name="fullClassName">The target class instance's full name with namespace specified.</param>
        /// <param name="method">The target method's name.</param>
        /// <param name="args">Arguments providing to the method. Only uncoupled primitive classes are allowed to be used as arguments.</param>
        /// <param name="argsTypes">The type name array of parameters.</param>
        /// <returns>The return reference value if the target method has one.</returns>
        /// <exception cref="SpcfClassMethodInvokeException">If the target class doesn't implement specified method or any exception is 
        /// thrown form the target method.</exception>
        public static object InvokeMethod(string library, string fullClassName, string method, object[] args, string[] argsTypes)
        {
            // Same call as the overload above, with the resolver turned off.
            return sClass.DoInvokeMethod(library, fullClassName, method, args, argsTypes, false);
        }
        #endregion

        #region Get Type

        /// <summary>
        /// <para>
        /// Gets the type according to specified criteria.
        /// </para>
        /// </summary>
        /// <param name="library">External library where the target class lies.</param>
        /// <param name="fullClassName">The target class instance's full name with namespace specified.</param>
        /// <returns>The corresponding type.</returns>
        /// <exception cref="SpcfClassNotFoundException">If the target class cannot be found.</exception>
        public static Type GetType(string library, string fullClassName)
        {
            // Looks the type up by library and class name with the resolver off; it does not check
            // the portable format.
            return sClass.DoGetType(library, fullClassName, false);
        }
        /// <summary>
        /// <para>
        /// Gets the SpcfClass object which encapsulates the class which is specified by given portable class string.
        /// </para>
        /// </summary>
        /// <param name="portableTypeStr">The canonical string representation of the target class.</param>
        /// <returns>The SpcfClass object that encapsulates the class specified by the given canonical string.</returns>
        public static SpcfClass GetSpcfType(string portableTypeStr)
        {
            // The format is checked here, before the subclass is called, so DoGetSpcfType only
            // ever receives strings that matched the portable pattern.
            if( !IsVaildPortableRepresentation( portableTypeStr) )
            {
                // The offending string is carried in the exception so the caller can see which
                // description was rejected.
                throw new SpcfInvalidTypeStringException( portableTypeStr );
            }
            // This point is reached only after the pattern check above has passed.
            return sClass.DoGetSpcfType(portableTypeStr);
        }
        /// <summary>
        /// <para>
        /// Gets the corresponding type according to specified portable type string.
        /// </para>
        /// </summary>
        /// <param name="portableTypeStr">The string presentation of a type.</param>
        /// <returns>The corresponding type.</returns>
        /// <exception cref="SpcfClassNotFoundException">If the target class cannot be found.</exception>
        public static Type GetType(string portableTypeStr)
        {
            // Null is rejected before the pattern is tried, so a null input raises the parameter
            // exception rather than a format exception.
            SpcfParamValidator.CheckIsNotNull(portableTypeStr, "portableTypeStr");
            // The same pattern check as in GetSpcfType. A string that fails it is reported as an
            // invalid type string, not as a missing class.
            if (!IsVaildPortableRepresentation(portableTypeStr))
            {
                throw new SpcfInvalidTypeStringException(portableTypeStr);
            }

            // Everything after the format check is wrapped, so any failure while splitting the
            // string or looking up the type reaches the caller as SpcfClassNotFoundException.
            try
            {
                // The prefix is "FullClassName=", which is 14 characters long.
                string prefix = SpcfClass.FullClassNameIndicator;

                // Finds where the name prefix begins. The lookups below measure the class name
                // from this position.
                int nameStartPos = portableTypeStr.IndexOf(prefix);

                // Worked numbers: for "FullClassName=AB" the length is 16 and the limit is 16 - 14
                // - 1 = 1. Position 0 is below the limit, so the string passes. For
                // "FullClassName=A" the limit is 0, so position 0 fails and the exception is
                // thrown.
                if (nameStartPos < 0 || nameStartPos >= portableTypeStr.Length - prefix.Length - 1)
                {
                    // This exception is thrown inside the try block, so the catch below wraps it
                    // again.
                    throw new SpcfClassNotFoundException("The given class' canonical string representation " + portableTypeStr + "is invalid");
                }
                //
                // The assembly info should appended following the class' full name.
                //
                string assemblyLabel = SpcfClass.SeparatorIndicator + SpcfClass.AssemblySimpleNameIndicator;

                // Both parts start empty, so a description with no assembly part hands an empty
                // library string to DoGetType.
                string fullClassName = "";
                string assemblyInfoStr = "";

                // LastIndexOf is used because nested generic arguments carry their own ",
                // AssemblySimpleName=" parts. The last occurrence belongs to the outermost type.
                int pos = portableTypeStr.LastIndexOf(assemblyLabel);

                // A result of 0 or -1 means the string has no trailing assembly part, so it is
                // treated as a simple type.
                if (pos > 0)
                {
                    assemblyInfoStr =
                        portableTypeStr.Substring(pos).Substring(assemblyLabel.Length);
                    // In the same example this gives "N.C". The text runs from just after the
                    // prefix up to the start of the assembly label.
                    fullClassName =
                        portableTypeStr.Substring(0, pos).Substring(nameStartPos + prefix.Length);
                }
                else
                {
                    // In this branch the prefix is assumed to sit at the very start of the string.
                    // Its length is cut off without using nameStartPos.
                    fullClassName = portableTypeStr.Substring(prefix.Length);
                }

                // The resolver is always on for lookups made from a portable string.
                return sClass.DoGetType(assemblyInfoStr, fullClassName, true);
            }
            catch (Exception e)
            {
                // The whole input is passed as both the library and the type name, so the message
                // repeats the string. The original failure is kept as the inner exception.
                throw new SpcfClassNotFoundException( portableTypeStr, portableTypeStr, e);
            }
        }
        #endregion
        #region Get Class's Canonical String Representation

        /// <summary>
        /// <para>
        /// Gets target class's portable canonical string representation.
        /// </para>
        /// </summary>
        /// <param name="fullClassName">The target class instance's full name with namespace specified.</param>
        /// <param name="assemblyInfo">The class' defining assembly string representation.</param>
        /// <returns>The target class's portable canonical string representation.</returns>
        public static string PortableRepresentation(string fullClassName, string assemblyInfo)
        {
            // This builds the layout that GetType takes apart: the prefix, the name, ",
            // AssemblySimpleName=" and then assemblyInfo. assemblyInfo should therefore start with
            // the simple name itself, without its label.
            return sFullClassNameIndicator + fullClassName + SeparatorIndicator + sAssemblySimpleNameIndicator + assemblyInfo;
        }
        #endregion

        #region Type Creation Methods
        /// <summary>
        /// <para>
        /// Gets the type according to specified criteria.
        /// </para>
        /// </summary>
        /// <param name="library">External library where the target class lies.</param>
        /// <param name="fullClassName">The target class instance's full name with namespace specified.</param>
        /// <param name="usePortabilityResolver">True if port resolver is used to resolve the operating library name.</param>
        /// <returns>The corresponding type.</returns>
        /// <exception cref="SpcfClassNotFoundException">If the target class cannot be found.</exception>
        public static Type GetType(string library, string fullClassName, bool usePortabilityResolver)
        {
            // This is the same lookup as the two-argument GetType, but the caller controls the
            // resolver.
            return sClass.DoGetType(library, fullClassName, usePortabilityResolver);
        }
        /// <summary>
        /// <para>
        /// Creates new instance of target class which is specified by the class name and the library name it lies in.
        /// Creates instance by using the default constructor with null arguments if there are any.
        /// </para>
        /// </summary>
        /// <param name="library">External library where the target class lies.</param>
        /// <param name="fullClassName">The target class instance's full name with namespace specified.</param>
        /// <returns>Newly created class instance.</returns>
        /// <exception cref="SpcfClassNotFoundException">If the target class cannot be found.</exception>
        public static object CreateInstanceFromName(string library, string fullClassName)
        {
            // Creates the instance from a library and class name with the resolver off.
            return sClass.DoCreateInstanceFromName(library, fullClassName, false);
        }

        /// <summary>
        /// <para>
        /// Creates new instance of target class which is specified by the class name and the library name it lies in.
        /// Creates instance by using the default constructor with null arguments if there are any.
        /// </para>
        /// </summary>
        /// <param name="library">External library where the target class lies.</param>
        /// <param name="fullClassName">The target class instance's full name with namespace specified.</param>
        /// <param name="usePortabilityResolver">True if port resolver is used to resolve the operating library name.</param>
        /// <returns>Newly created class instance.</returns>
        /// <exception cref="SpcfClassNotFoundException">If the target class cannot be found.</exception>
        public static object CreateInstanceFromName(string library, string fullClassName, bool usePortabilityResolver)
        {
            // Same as the overload above, but the caller chooses whether the library name is
            // resolved.
            return sClass.DoCreateInstanceFromName(library, fullClassName, usePortabilityResolver);
        }
        /// <summary>
        /// <para>
        /// Creates new instance of target class which is specified by its portable canonical string representation.
        /// Creates instance by using the default constructor and Null arguments if there are any.
        /// </para>
        /// </summary>
        /// <param name="portableTypeStr">The target class's portable string representation.</param>
        /// <exception cref="SpcfParamNullException">If input string is null.</exception>
        /// <exception cref="SpcfInvalidTypeStringException">If input string doesn't match
        /// portable class string pattern.</exception>
        /// <exception cref="SpcfConstructorNotFoundException">If the target class doesn't have default constructor but
        /// only constructor with parameters.</exception>
        /// <exception cref="SpcfClassCreateInstanceException">If there is any problem while constructing an instance 
        /// of the target class.</exception>
        /// <returns>Newly created class instance.</returns>
        public static object CreateInstanceFromName(string portableTypeStr)
        {
            // Unlike GetSpcfType, this static method does no pattern check itself. Checking the
            // string is left to the subclass.
            return sClass.DoCreateInstanceFromName(portableTypeStr);
        }

        /// <summary>
        /// <para>
        /// Creates new instance of the class encapsulated in the specified SpcfClass object.  
        /// </para> 
        /// </summary>
        /// <param name="type">The target class's type. Generic classes, array, interface, abstract class cannot be instantiated.</param>
        /// <returns>Newly created class instance.</returns>
        /// <exception cref="SpcfClassCreateInstanceException">If the corresponding type of
        /// encapsulated class cannot be instantiated.</exception>
        public static object CreateInstanceFromType(Type type)
        {
            // The no-argument form. Whether a parameterless constructor is needed is decided by
            // the subclass.
            return sClass.DoCreateInstanceFromType(type);
        }

        /// <summary>
        /// <para>
        /// Creates new instance of the encapsulated class in this SpcfClass.
        /// </para> 
        /// </summary>
        /// <param name="type">The target class's type. Generic classes, array, interface, abstract class cannot be instantiated.</param>
        /// <param name="args">Arguments providing to the method. Only uncoupled primitive classes are allowed to be used as arguments.
        /// If the class is SpcfObjectStreamsupported primitive class, the passed value's type will be automatically overridden by
        /// the target value type.</param>
        /// <param name="paramTypes">An array containing type information corresponding to the provided arguments.</param>
        /// <returns>Newly created instance of the encapsulated class to which this SpcfClass object corresponds.</returns>
        /// <exception cref="SpcfClassCreateInstanceException">If the corresponding type of
        /// encapsulated class cannot be instantiated.</exception>
        public static object CreateInstanceFromType(Type type, object[] args, Type[] paramTypes)
        {
            // args and paramTypes are passed on together, so they are expected to have matching
            // lengths and order.
            return sClass.DoCreateInstanceFromType(type, args, paramTypes);
        }
        #endregion
        #region Type Taxonomy Variation
        /// <summary>
        /// <para>
        /// Determines if the provided types are assignable.
        /// The action taken is the same as c1 = c2.
        /// Return true if c1 = c2.
        /// </para>
        /// </summary>
        /// <param name="c1">Any legal value of type c1 can be assigned to a reference variable of
        /// type c2. </param>
        /// <param name="c2">The type which encapsulated by this object.</param>
        /// <returns>True if the assignment is legal.</returns>
        /// <exception cref="SpcfClassNotFoundException">If either type1 or type2 cannot be found.</exception>
        public static bool AreAssignable(Type c1, Type c2)
        {
            // c1 is the target of the assignment and c2 the source, in the same order as "c1 =
            // c2". Swapping them reverses the test.
            return sClass.DoAreAssignable(c1, c2);
        }

        /// <summary>
        /// <para>
        /// Determines if the provided instances are equal.
        /// The action taken is the same as o1.Equals(o2).
        /// </para>
        /// </summary>
        /// <param name="o1">Any object.</param>
        /// <param name="o2">Any object.</param>
        /// <returns>True if o1.Equals(o2).</returns>
        public static bool AreEqual(object o1, object o2)
        {
            // Both arguments are passed on unchanged; how null is handled is left to the subclass.
            return sClass.DoAreEqual(o1, o2);
        }
        #endregion
        #region Assembly Methods
        /// <summary>
        /// <para>
        /// Creates an assembly's string representation which describes the assembly's 
        /// full name. The name can be either simple assembly name or full assembly name.
        /// 
        /// When this method is called with assemblyName is null and typeToUse is null,
        /// it returns null.
        /// 
        /// When this method is called with assemblyName is null and typeToUse is not null,
        /// it uses type's defining assembly as the context to return assembly string.
        /// 
        /// When this method is called with assemblyName is not null and typeToUse is not null,
        /// it uses the assemblyName as the context to return assembly string.
        /// </para>
        /// </summary>
        /// <param name="assemblyName">The assembly name.</param>
        /// <param name="typeToUse">The type whose defining assembly is used when assemblyName is null.</param>
        /// <exception cref="SpcfAssemblyNotLoadedException">If the assembly corresponding to the type cannot be loaded.</exception>
        /// <exception cref="SpcfClassNotFoundException">If type cannot be assigned to an instance of assmebly.</exception>
        /// <returns>A canonical form string representation of an assembly. Return null if assemblyName is null and
        /// typeToUse is null.</returns>
        public static string CreateAssemblyFullName(string assemblyName, Type typeToUse)
        {
            // The null cases described in the summary are handled entirely by the subclass.
            return sClass.DoCreateAssemblyFullName(assemblyName, typeToUse);
        }
        #endregion

        #region Type Utility Methods
        /// <summary>
        /// <para>
        /// Gets the target type's canonical representation.
        /// </para>
        /// </summary>
        /// <param name="t">The target class's SpcfClass object.</param>
        /// <exception cref="SpcfParamNullException">If input type is null.</exception>
        /// <exception cref="SpcfAssemblyNotLoadedException">If the assembly corresponding to the type cannot be loaded.</exception>
        /// <returns>The target type's canonical representation.</returns>
        public static string GetTypeAssemblyQualifiedName(Type t)
        {
            // Forwards to the subclass, which decides whether the result follows the portable
            // format.
            return sClass.DoGetTypeAssemblyQualifiedName(t);
        }
        #endregion
        #region Reflection Methods
        /// <summary>
        /// <para>
        /// Creates an empty SpcfClass object.
        /// </para>
        /// </summary>
        /// <returns>An empty SpcfClass object created by this method.</returns>
        public static SpcfClass CreateInstance()
        {
            // Each call returns a new object from the factory; it is separate from the shared
            // sClass.
            return SpcfFactory.Instance.CreateClass();
        }

        /// <summary>
        /// <para>
        /// Creates a SpcfClass object to encapsulate the target class corresponding to the input type.
        /// </para>
        /// </summary>
        /// <param name="c">The class to which the specified type object corresponds.</param>
        /// <returns>A SpcfClass object which encapsulates the target class corresponding to the input type.</returns>
        /// <exception cref="SpcfClassNotFoundException">If the defining assembly of the input target class cannot be found.</exception>
        /// <exception cref="SpcfIllegalArgumentException">If the input type corresponds to a vaild class.</exception>
        public static SpcfClass CreateInstance(Type c)
        {
            // Wraps an existing Type object.
            return SpcfFactory.Instance.CreateClass(c);
        }

        /// <summary>
        /// <para>
        /// Creates a SpcfClass object to encapsulate the target class corresponding to the input type.
        /// </para>
        /// </summary>
        /// <param name="classInstance">The class instance to which the specified type object corresponds.</param>
        /// <returns>A SpcfClass object which encapsulates the target class corresponding to the input type.</returns>
        /// <exception cref="SpcfClassNotFoundException">If the defining assembly of the input target class cannot be found.</exception>
        /// <exception cref="SpcfIllegalArgumentException">If the input type corresponds to a valid class.</exception>
        public static SpcfClass CreateInstance(object classInstance)
        {
            // Here the class is taken from the runtime type of the given object.
            return SpcfFactory.Instance.CreateClassFromInstance(classInstance);
        }

        /// <summary>
        /// <para>
        /// Creates a SpcfClass object to encapsulate the target class corresponding to the input type.
        /// </para>
        /// </summary>
        /// <param name="classInstance">The class instance to which the specified type object corresponds.</param>
        /// <param name="typeParams">The type parameter SpcfClass objects.</param>
        /// <returns>A SpcfClass object which encapsulates the target class corresponding to the input type.</returns>
        /// <exception cref="SpcfClassNotFoundException">If the defining assembly of the input target class cannot be found.</exception>
        /// <exception cref="SpcfIllegalArgumentException">If the input instance is a type object.</exception>
        public static SpcfClass CreateInstance(object classInstance, SpcfClass[] typeParams)
        {
            // A Type passed here would be wrapped as an instance of the Type class itself, not as
            // the class it describes, so it is refused. Use CreateInstance(Type) for that case.
            if (classInstance is Type)
            {
                throw new SpcfIllegalArgumentException( "Input classInstance should not be java.lang.Class or System.Type object."); 
            }
            // The type parameters are passed on together with the instance, so a generic instance
            // can be described with its arguments.
            return SpcfFactory.Instance.CreateClassFromInstance(classInstance, typeParams);
        }
        #endregion

        #region Const Indicator Properties
        /// <summary>
        /// <para>
        /// Internally used for serialization. This property declares the class name indicator.
        /// </para>
        /// </summary>
        protected static string FullClassNameIndicator
        {
            get
            {
                // The pattern fields are built from these properties, so changing a constant also
                // changes which strings are accepted.
                return SpcfClass.sFullClassNameIndicator;
            }
        }

        /// <summary>
        /// <para>
        /// Internally used for serialization. This property declares the assembly name indicator.
        /// </para>
        /// </summary>
        protected static string AssemblySimpleNameIndicator
        {
            get
            {
                // Together with SeparatorIndicator this forms the assembly label that GetType
                // searches for.
                return SpcfClass.sAssemblySimpleNameIndicator;
            }
        }

        /// <summary>
        /// <para>
        /// Internally used for serialization. This property defines the separator of serialized string 
        /// for a generic type.
        /// </para>
        /// </summary>
        protected static string SeparatorIndicator
        {
            get
            {
                // The separator is a comma followed by one space, and the patterns require that
                // space exactly. For example, "A,B" without the space does not match.
                return SpcfClass.sSeparatorIndicator;
            }
        }

        /// <summary>
        /// <para>
        /// Internally used for serialization. This property defines the token representing
        /// a generic type when serializing a generic type.
        /// </para>
        /// </summary>
        protected static string GenericTypeIndicator
        {
            get
            {
                // A backquote followed by one digit marks a generic type name, as in "MyClass`2".
                return SpcfClass.sGenericTypeIndicator;
            }
        }

        /// <summary>
        /// <para>
        /// Internally used for serialization. This property defines the token representing
        /// an array when serializing an array.
        /// </para>
        /// </summary>
        protected static string ArrayTypeIndicator
        {
            get
            {
                // Arrays are written as "[]", repeated once for each extra level.
                return SpcfClass.sArrayTypeIndicator;
            }
        }

        /// <summary>
        /// <para>
        /// Internally used for serialization. This property defines the token used
        /// to seperate type arguments encapsulated in the type argument list of a serialized generic class.
        /// </para>
        /// </summary>
        protected static string TypeParameterSeparatorIndicator
        {
            get
            {
                // Generic arguments are separated by a comma with no space, unlike the attribute
                // separator.
                return SpcfClass.sTypeParameterSeparatorIndicator;
            }
        }

        /// <summary>
        /// <para>
        /// Internally used for serialization. This property defines the token representing
        /// the type definition begin of a serialized generic class.
        /// </para>
        /// </summary>
        protected static string GenericTypeStartIndicator
        {
            get
            {
                // The start token is the same character as the parameter start, so code reading
                // these strings cannot tell the two apart by the character alone.
                return SpcfClass.sGenericTypeStartIndicator;
            }
        }

        /// <summary>
        /// <para>
        /// Internally used for serialization. This property defines the token representing
        /// the type argument list end of a serialized generic class.
        /// </para>
        /// </summary>
        protected static string GenericTypeEndIndicator
        {
            get
            {
                // The end token is likewise the same character as the parameter end.
                return SpcfClass.sGenericTypeEndIndicator;
            }
        }

        /// <summary>
        /// <para>
        /// Internally used for serialization. This property defines the token representing
        /// the type argument list begin of a serialized generic class.
        /// </para>
        /// </summary>
        protected static string GenericTypeParamStartIndicator
        {
            get
            {
                // Opens each single type argument, as in "[...]".
                return SpcfClass.sGenericTypeParamStartIndicator;
            }
        }

        /// <summary>
        /// <para>
        /// Internally used for serialization. This property defines the token representing
        /// the type argument list end of a serialized generic class.
        /// </para>
        /// </summary>
        protected static string GenericTypeParamEndIndicator
        {
            get
            {
                // Closes each single type argument.
                return SpcfClass.sGenericTypeParamEndIndicator;
            }
        }

        /// <summary>
        /// <para>
        /// Internally used for serialization. This property defines the length of generic type dimension indicator.
        /// For example, 
        /// Namespace.MyClass`1[type1][type2][]
        /// Namespace.MyClass`2[type1][type2][]
        /// the length of 1 and 2 should be 1.
        /// </para>
        /// </summary>
        protected static int GenericTypeDimIndicatorLength
        {
            get
            {
                // The length is fixed at 1 to match the single-digit pattern [0-9], so only
                // generic types with 0 to 9 arguments fit the format.
                return 1;
            }
        }
        #endregion
    
    }
}
