/*
 * Wraps a System.Type and answers reflection queries about it. It looks up and creates types by
 * library and class name, loads and caches assemblies, finds constructors, methods, fields,
 * properties and attributes, and invokes methods by name. Name-based entry points can pass names
 * through SpcfPortabilityResolver and strip the class-name and assembly-name indicators. They then
 * resolve through Type.GetType or GetAssembly, whose static assembly cache is shared by every
 * instance. Member queries build their flags in GetBindingFlags and filter base-type members with
 * the IsInheritedBy overloads, so an inherited member counts only when its access level reaches
 * the wrapped type. PortableRepresentation builds the indicator-decorated string that DoGetType
 * later takes apart, and most members need the wrapped type set first, through the Type
 * constructor or a setter.
 */
namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Reflect
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;

    using Intuit.Jalrato.Foundations.Portability;
    using Intuit.Jalrato.Foundations.Portability.Collections;
    using Intuit.Jalrato.Foundations.Portability.Io;
    using Intuit.Jalrato.Foundations.Portability.Reflect;

    /// <summary>
    /// 
    /// This class represents an instance of the class .NET Class and provides methods to 
    /// get reflective information about this class
    /// 
    /// </summary>
    [System.Serializable]
    internal class SpcfClassImpl : SpcfClass
    {
        /// <summary>
        /// Prefix that ConvertTypes tests when Type.GetType cannot resolve an argument type name;
        /// the same text plus ".dll" is then handed to GetAssembly so the type can be looked up
        /// inside that library.
        /// </summary>
        private const string PortabilityLibrary = "Intuit.Jalrato.Foundations.Portability";

        /// <summary>
        /// Static cache from library name, without any ".dll" suffix, to loaded assembly, shared by
        /// all instances; GetAssembly reads it before loading and adds each assembly it loads, so
        /// requests for "Foo" and "Foo.dll" use one entry.
        /// </summary>
        private static SpcfHashMap<string, System.Reflection.Assembly> mAssemblyMap = SpcfFactory.Instance.CreateHashMap<string, System.Reflection.Assembly>();

        /// <exclude />
        private System.Type mEncapsulatedType;

        /// <summary>
        /// The type parameters of a generic type, when they have been set explicitly.
        /// When not set, they are derived from the generic arguments of the encapsulated type.
        /// </summary>
        private SpcfClass[] mSpcfTypeParameters;

        /// <summary>
        /// The element type of an array type, when it has been set explicitly.
        /// </summary>
        private SpcfClass mElementType;

        /// 
        /// <summary>
        /// Create an SpcfClass instance from void.  This is provided primarily for 
        /// serialization purposes.  Using this constructor the caller must set the 
        /// mEncapsulatedType for this SpcfClass explicitly.
        /// </summary>
        public SpcfClassImpl()
        {
        }

        /// <summary>
        /// Construct an SpcfClass instance given the name of a class in the .NET runtime.
        /// </summary>
        /// <param name="c"> The name of the class in the .NET runtime that this object should represent. </param>
        public SpcfClassImpl(System.Type c)
        {
            this.mEncapsulatedType = c;
        }

        /// <summary>
        /// Equality is decided by the wrapped type alone: another SpcfClassImpl is equal when its
        /// ToSpecific() type equals this one's, and a bare System.Type is compared directly, which
        /// lets IsSameOrSubclassOf(System.Type) pass a Type to Equals. An instance with no wrapped
        /// type is equal to nothing, itself included.
        /// </summary>
        public override bool Equals(System.Object obj)
        {
            if (this.mEncapsulatedType == null)
            {
                return false;
            }
            else
            {
                if (obj == null)
                {
                    return false;
                }
                else
                {
                    if (obj is SpcfClassImpl)
                    {
                        System.Type tobj = ((SpcfClassImpl)obj).ToSpecific();

                        if (tobj == null)
                        {
                            return false;
                        }
                        return this.mEncapsulatedType.Equals(tobj);
                    }
                    else
                    {
                        if (obj is System.Type)
                        {
                            return this.mEncapsulatedType.Equals((System.Type)obj);
                        }
                        else
                        {
                            return false;
                        }
                    }
                }

            }
                
        }

        /// <summary>
        /// Gives the runtime type's namespace-qualified name, e.g. "System.String" for any string;
        /// o must not be null.
        /// </summary>
        protected override string GetClassNameForObject(System.Object o)
        {
            SpcfParamValidator.CheckIsNotNull(o, "o");
            return (o.GetType()).FullName;
        }

        /// <summary>
        /// Name-based static call: HandleInvokeMethod resolves the class from the library
        /// (resolveClass true) and infers the parameter types from the runtime types of args
        /// (checkTypes false).
        /// </summary>
        protected override Object DoInvokeMethod(System.String library, System.String fullClassName, System.String method, Object[] args, bool usePortabilityResolver)
        {
            return this.HandleInvokeMethod(null, library, fullClassName, method, args, null, false, true, usePortabilityResolver);
        }

        /// <summary>
        /// Type-based static call: the class is already known, so library and class name are passed
        /// empty and never read; parameter types again come from the runtime types of args.
        /// </summary>
        protected override Object DoInvokeMethod(System.Type type, System.String method, Object[] args, bool usePortabilityResolver)
        {
            return this.HandleInvokeMethod(type, "", "", method, args, null, false, false, usePortabilityResolver);
        }


        /// <summary>
        /// Resolves the portable type string through SpcfClass.GetType and wraps the resulting type
        /// in a new SpcfClass.
        /// </summary>
        protected override SpcfClass DoGetSpcfType(string portableTypeStr)
        {
            System.Type type = SpcfClass.GetType(portableTypeStr);
            return SpcfClass.CreateInstance(type);
        }


        /// <summary>
        /// Creates an instance through the parameterless path of CreateInstanceOfEncapsulatedClass,
        /// so strings yield "", the listed primitives yield zero values and other types need a
        /// constructor without parameters.
        /// </summary>
        protected override Object DoCreateInstanceFromName(System.String portableTypeStr)
        {
            try
            {
                SpcfClass spcfType = SpcfClass.GetSpcfType(portableTypeStr);
                return spcfType.CreateInstanceOfEncapsulatedClass(new Object[0], new System.Type[0]);
            }
            catch (SpcfClassNotFoundException e)
            {
                // The new exception carries the message of the caught one.
                throw new SpcfClassNotFoundException(e.Message);
            }
        }

        /// <summary>
        /// Resolves a type from library and class name in two attempts: Type.GetType on the
        /// assembly-qualified name first, then a lookup inside the assembly that GetAssembly loads.
        /// Failures of either attempt surface as SpcfClassNotFoundException naming the library and
        /// class.
        /// </summary>
        protected override System.Type DoGetType(System.String library, System.String fullClassName, bool usePortabilityResolver)
        {
            SpcfParamValidator.CheckIsNotNull(library, "library");
            SpcfParamValidator.CheckIsNotNull(fullClassName, "full class name");

            string className = fullClassName;

            // Translation is skipped for names that IsJavaPrimitiveArray accepts, such as "int[]"
            // or "[Lint;", so those reach the lookup unchanged.
            if (usePortabilityResolver)
            {
                if (SpcfClassImpl.IsJavaPrimitiveArray(className) == false)
                {
                    // A name without the generic indicator is translated as a whole; a generic
                    // name goes through TranslateFullClassNameInTypeString, which translates each
                    // marked class name inside it on its own.
                    if (className.Contains(SpcfClass.GenericTypeIndicator) == false)
                    {
                        className = SpcfPortabilityResolver.TranslateTypeFullName(fullClassName);
                    }
                    else
                    {
                        className = TranslateFullClassNameInTypeString(fullClassName);
                    }
                }
            }


            // Both indicators are removed before lookup because they are not part of a .NET type
            // name; PortableRepresentation is what inserts them.
            string classFullName = RemoveFullClassNameIndicator(className);
            classFullName = RemoveAssemblySimpleNameIndicator(classFullName);
            try
            {
                // CreateQualifiedName joins the parts as "classFullName, library", the form
                // Type.GetType accepts. A null result falls through to the assembly lookup below,
                // while a missing assembly file ends the search at once.
                string asmQualifiedName = Assembly.CreateQualifiedName(library, classFullName);
                System.Type type = Type.GetType(asmQualifiedName);
                if (type != null)
                {
                    return type;
                }

            }
            catch (System.IO.FileNotFoundException e)
            {
                throw new SpcfClassNotFoundException(library, classFullName, e);
            }

            try
            {
                // GetAssembly raises SpcfArgumentOutOfRangeException for an empty or suffix-only
                // library name; that and the reflection exceptions caught below are all turned
                // into SpcfClassNotFoundException.
                Assembly lib = SpcfClassImpl.GetAssembly(library);
                System.Type type = lib.GetType(classFullName);
                if (type == null)
                {
                    throw new SpcfClassNotFoundException("cannot find " + classFullName + " in " + library);
                }

                return type;
            }

            catch (System.ArgumentException e)
            {
                throw new SpcfClassNotFoundException(library, classFullName, e);
            }
            catch (System.IO.FileNotFoundException e)
            {
                throw new SpcfClassNotFoundException(library, classFullName, e);
            }
            catch (SpcfArgumentOutOfRangeException e)
            {
                throw new SpcfClassNotFoundException(library, classFullName, e);
            }
        }

        /// <summary>
        /// Return the <code>Assembly</code> corresponding to the specified library name.  This method is useful when 
        /// attemping to retrieve members of a library.  The .NET language stores classes in libraries which are
        /// represented by the System.<code>Assembly</code> type.  In order for Jalrato abstraction.Foundations.portability to hide these
        /// details, we have provided this method to allow direct access to this native type.  This method, and thus
        /// this class, should be used when you want access to this library level structure.
        /// </summary>
        /// <param name="library">
        /// Represents the library for whose Assembly we want to retrieve.
        /// </param>
        /// <returns>
        /// This method returns an instance of a <code>System.Reflection.Assembly</code>.  
        /// </returns>
        public static System.Reflection.Assembly GetAssembly(System.String library)
        {
            SpcfParamValidator.CheckIsNotNull(library, "library");

            // An empty name is refused before suffix handling; ".dll" alone passes this test but
            // leaves an empty name, which the check after the suffix handling refuses.
            if ("".Equals(library))
            {
                throw new SpcfArgumentOutOfRangeException("library", "empty string");
            }

            string libraryfile = library;
            string libraryname = library;
            try
            {
                // The suffix test ignores case: "Foo.DLL" gives name "Foo" and file "Foo.DLL",
                // while "Foo" gives name "Foo" and file "Foo.dll". The name is what Assembly.Load
                // and the cache use; the file is what LoadFrom uses.
                if (library.ToLower().EndsWith(".dll"))
                {
                    // the name of the namespace should match, but the file name are arbitrary
                    // a namespace can have multiple files that has defined classes.
                    libraryfile = library;
                    libraryname = library.Substring(0, library.Length - 4);
                }
                else
                {
                    libraryname = library;
                    libraryfile = library + ".dll";
                }
            }
            catch (System.ArgumentOutOfRangeException)
            {
                throw new SpcfArgumentOutOfRangeException("library", "no valid file name after suffix removed");
            }
            if (libraryname == null || libraryname.Length == 0)
            {
                throw new SpcfArgumentOutOfRangeException("library", "no valid file name after suffix removed");
            }

            System.Reflection.Assembly foundEntry = null;

            //if the namespace to our assembly map of already loaded libraries, check to see if
            //the assembly is already loaded, return it if so.
            if (mAssemblyMap != null && mAssemblyMap.ContainsKey(libraryname))
            {
                foundEntry = mAssemblyMap.GetItem(libraryname);
                if (foundEntry != null)
                {
                    return foundEntry;
                }
            }

            //check whether the assembly is something fileless, such as a system handled
            //function.  In this case, Assembly.Load(library) will succeed.   
            try
            {
                // Three attempts follow, each only after the previous one throws: Assembly.Load by
                // display name, Assembly.LoadFrom on the file name resolved against the current
                // directory, and LoadFrom on the file beside the executing assembly. Each success
                // is cached under the name without suffix.
                foundEntry = Assembly.Load(libraryname);
                if (foundEntry != null)
                {
                    mAssemblyMap.Add(libraryname, foundEntry);
                    return foundEntry;
                }
            }
            catch (Exception loadException)
            {
                //check whether the assembly is something that has a physical file associated with it, such as
                //a DLL.   In this case, load from file	    
                try
                {
                    foundEntry = Assembly.LoadFrom(libraryfile);
                    if (foundEntry != null)
                    {
                        mAssemblyMap.Add(libraryname, foundEntry);
                        return foundEntry;
                    }
                }
                catch (Exception loadFromException)
                {
                    try
                    {
                        // load from current folder
                        Assembly asm = Assembly.GetExecutingAssembly();
                        // CodeBase is a URI, so it is parsed and its LocalPath taken to get a file
                        // system directory, in which the library file is then looked for.
                        Uri uri = new Uri(asm.CodeBase);
                        string localpath = Path.GetDirectoryName(uri.LocalPath);
                        string fullname = Path.Combine(localpath, libraryfile);
                        Assembly entry = Assembly.LoadFrom(fullname);
                        if (entry != null)
                        {
                            mAssemblyMap.Add(libraryname, entry);
                            return entry;
                        }
                    }
                    catch (Exception e)
                    {
                        // When all attempts fail, the exception names the library and carries the
                        // error of the last attempt, the one in the executing assembly's
                        // directory.
                        throw new SpcfAssemblyNotFoundException(library, e);
                    }
                    throw new SpcfAssemblyNotFoundException(library, loadFromException);
                }
                throw new SpcfAssemblyNotFoundException(library, loadException);
            }
            throw new SpcfAssemblyNotFoundException("Could not find " + library);
        }


        /// <summary>
        /// Name-based call with declared parameter type names: the array and each element are
        /// checked, converted by ConvertTypes and passed on with checkTypes true. A name
        /// ConvertTypes cannot resolve becomes a null element, which the element check in
        /// HandleInvokeMethod then rejects.
        /// </summary>
        protected override Object DoInvokeMethod(System.String library, System.String fullClassName, System.String method, Object[] args, System.String[] argTypes, bool usePortabilityResolver)
        {
            SpcfParamValidator.CheckIsNotNull(argTypes, "argument types");
            foreach (string inputArgType in argTypes)
            {
                SpcfParamValidator.CheckIsNotNull(inputArgType, "argTypes array element");
            }

            System.Type[] convertedArgTypes = ConvertTypes(argTypes, usePortabilityResolver);
            return this.HandleInvokeMethod(null, library, fullClassName, method, args, convertedArgTypes, true, true, usePortabilityResolver);
        }

        /// <summary>
        /// Type-based call with explicit parameter types; HandleInvokeMethod validates the array
        /// and each of its elements before the lookup.
        /// </summary>
        protected override Object DoInvokeMethod(System.Type type, System.String method, Object[] args, System.Type[] argTypes, bool usePortabilityResolver)
        {

            return this.HandleInvokeMethod(type, "", "", method, args, argTypes, true, false, usePortabilityResolver);
        }

        /// <summary>
        /// Creates an instance of a named class through its parameterless constructor, public or
        /// not. Abstract types and interfaces are refused with SpcfInstantiationException before
        /// any constructor is looked up.
        /// </summary>
        protected override Object DoCreateInstanceFromName(System.String library, System.String fullClassName, bool usePortabilityResolver)
        {
            System.Type type = this.DoGetType(library, fullClassName, usePortabilityResolver);
            if (type != null)
            {
                SpcfClass cls = SpcfClass.CreateInstance(type);
                if (cls.IsAbstract() || cls.IsInterface())
                {
                    throw new SpcfInstantiationException(new Exception());
                }

                // GetDeclaredConstructor throws when no matching constructor exists, so a type
                // without a parameterless constructor ends with that exception rather than
                // reaching the block below.
                SpcfConstructor constructor = cls.GetDeclaredConstructor(System.Type.EmptyTypes);
                if (constructor != null)
                {
                    return constructor.Invoke(new Object[0]);
                }
            }

            {
                try
                {
                    string typeFullName = fullClassName;
                    if (usePortabilityResolver)
                    {
                        typeFullName = SpcfPortabilityResolver.TranslateTypeFullName(fullClassName);
                    }

                    Assembly lib = SpcfClassImpl.GetAssembly(library);
                    System.Type libraryType = lib.GetType(typeFullName);
                    if (libraryType == null)
                    {
                        throw new SpcfClassNotFoundException(typeFullName);
                    }

                    if (libraryType.IsAbstract == true || libraryType.IsClass == false)
                    {
                        throw new SpcfInstantiationException(new System.MissingMethodException());
                    }
                    // Assembly.CreateInstance looks for a public parameterless constructor; a
                    // MissingMethodException from this block is reported as
                    // SpcfClassNoSuchMethodException.
                    return lib.CreateInstance(typeFullName);
                }
                catch (System.ArgumentNullException e)
                {
                    throw new SpcfArgumentNullException(e);
                }
                catch (SpcfArgumentNullException e)
                {
                    throw e;
                }
                catch (System.MissingMethodException e)
                {
                    throw new SpcfClassNoSuchMethodException(e);
                }
            }
        }

        /// <summary>
        /// Untyped access to the wrapped type. The setter accepts a System.Type or null; any other
        /// object fails the cast and is reported as SpcfClassCastException.
        /// </summary>
        public override Object EncapsulatedClassType
        {
            set
            {
                try
                {
                    this.mEncapsulatedType = (System.Type)value;
                }
                catch (InvalidCastException e)
                {
                    throw new SpcfClassCastException(e);
                }
            }
            get
            {
                return this.mEncapsulatedType;
            }
        }

        /// <summary>
        /// Typed counterpart of EncapsulatedClassType; both read and write the same field.
        /// </summary>
        public override System.Type EncapsulatedType
        {
            get
            {
                return this.mEncapsulatedType;
            }
            set
            {
                this.mEncapsulatedType = value;
            }
        }

        public override string FullName
        {
            get { 
                SpcfParamValidator.CheckIsNotNull(mEncapsulatedType, "encapsulated type");
                return mEncapsulatedType.FullName;
            }
        }

        /// <summary>
        /// Answers whether a value of toCompare's type can be assigned to this type, by
        /// Type.IsAssignableFrom. toCompare must be an SpcfClassImpl or the cast fails; a null
        /// argument or unset wrapped type here gives false, but an unset wrapped type in toCompare
        /// fails validation.
        /// </summary>
        public override bool IsAssignableFrom(SpcfClass toCompare)
        {
            if (mEncapsulatedType == null || toCompare == null)
            {
                return false;
            }
            SpcfClassImpl st = (SpcfClassImpl)toCompare;
            System.Type o = (System.Type)st.EncapsulatedClassType;
            SpcfParamValidator.CheckIsNotNull(o, ("encapsulated type of" + toCompare.ToString()));
            return mEncapsulatedType.IsAssignableFrom(o);
        }

        /// <summary>
        /// Same rule on bare types: true when values of c2 can be assigned to c1, e.g. c1 object
        /// and c2 string; either side null gives false.
        /// </summary>
        protected override bool DoAreAssignable(System.Type c1, System.Type c2)
        {
            if (c1 == null || c2 == null)
            {
                return false;
            }
            return c1.IsAssignableFrom(c2);
        }

        /// <summary>
        /// Wraps the type and delegates to CreateInstanceOfEncapsulatedClass with empty arguments,
        /// so the string, primitive and abstract-type rules apply here as well.
        /// </summary>
        protected override Object DoCreateInstanceFromType(System.Type type)
        {
            SpcfParamValidator.CheckIsNotNull(type, "type");
            SpcfClass cls = new SpcfClassImpl(type);
            return cls.CreateInstanceOfEncapsulatedClass(new object[0], new System.Type[0]);
        }


        /// <summary>
        /// As above with caller-supplied arguments: argTypes selects the constructor and args are
        /// passed to it.
        /// </summary>
        protected override Object DoCreateInstanceFromType(System.Type type, Object[] args, System.Type[] argTypes)
        {
            SpcfParamValidator.CheckIsNotNull(type, "type");
            SpcfClass cls = new SpcfClassImpl(type);
            return cls.CreateInstanceOfEncapsulatedClass(args, argTypes);
        }

        /// <summary>
        /// Returns a boxed default for the listed primitive types: zero for int, long, short,
        /// float, double and sbyte, false for bool and '0' for char. Other primitive types, such as
        /// byte, uint or IntPtr, fall through to null.
        /// </summary>
        private Object createInstanceOfEncapsulatedPrimitiveType()
        {
            SpcfParamValidator.CheckIsNotNull(mEncapsulatedType, "encapsulated type");
            if (mEncapsulatedType.Equals(typeof(int)))
            {
                int ret = 0;
                return ret;
            }
            else
            {
                if (mEncapsulatedType.Equals(typeof(long)))
                {
                    long ret = 0;
                    return ret;
                }
                else
                {
                    if (mEncapsulatedType.Equals(typeof(short)))
                    {
                        short ret = 0;
                        return ret;
                    }
                    else
                    {
                        if (mEncapsulatedType.Equals(typeof(float)))
                        {
                            float ret = 0;
                            return ret;
                        }
                        else
                        {
                            if (mEncapsulatedType.Equals(typeof(double)))
                            {
                                double ret = 0;
                                return ret;
                            }
                            else
                            {
                                if (mEncapsulatedType.Equals(typeof(sbyte)))
                                {
                                    sbyte ret = 0;
                                    return ret;
                                }
                                else
                                {
                                    if (mEncapsulatedType.Equals(typeof(bool)))
                                    {
                                        bool ret = false;
                                        return ret;
                                    }
                                    else
                                    {
                                        if (mEncapsulatedType.Equals(typeof(char)))
                                        {
                                            char ret = '0';
                                            return ret;
                                        }
                                        else
                                        {
                                            return null;
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Builds a new instance of the wrapped type. Strings and primitives are handled before any
        /// constructor lookup, so args and paramTypes are not used for them, though paramTypes must
        /// still be non-null. For other types GetDeclaredConstructor selects a constructor by
        /// paramTypes, non-public ones included, and args are passed to it.
        /// </summary>
        public override Object CreateInstanceOfEncapsulatedClass(Object[] args, System.Type[] paramTypes)
        {
            SpcfParamValidator.CheckIsNotNull(paramTypes, "parameter types");
            if (mEncapsulatedType.Equals(typeof(System.String)))
            {
                System.String temp = "";
                return temp;
            }

            if (IsPrimitive())
            {
                return createInstanceOfEncapsulatedPrimitiveType();
            }

            if (IsAbstract() || IsInterface())
            {
                throw new SpcfInstantiationException(new System.Exception());
            }

            SpcfConstructor constructor = GetDeclaredConstructor(paramTypes);
            return constructor.Invoke(args);
        }

        /// <summary>
        /// Compares only the runtime types of the two objects, not their values: 1 and 2 count as
        /// equal, 1 and 1L do not. Null on either side, or on both, gives false.
        /// </summary>
        protected override bool DoAreEqual(Object o1, Object o2)
        {
            if (o1 == null || o2 == null)
            {
                return false;
            }
            System.Type firstClass = o1.GetType();
            System.Type secondClass = o2.GetType();
            return firstClass.Equals(secondClass);
        }


        /// <summary>
        /// Builds an assembly full name that takes version, culture and public key token from
        /// typeToUse's assembly and replaces only the simple name with assemblyName.
        /// </summary>
        protected override string DoCreateAssemblyFullName(string assemblyName, System.Type typeToUse)
        {
            AssemblyName asmName = Assembly.GetAssembly(typeToUse).GetName();
            asmName.Name = assemblyName;
            return asmName.FullName;
        }


        protected override string DoGetTypeAssemblyQualifiedName(System.Type t)
        {
            SpcfParamValidator.CheckIsNotNull(t, "input type");
            return t.AssemblyQualifiedName;
        }


        protected override string DoGetFullName(System.Type c)
        {
            SpcfParamValidator.CheckIsNotNull(c, "input type");
            return c.FullName;
        }

        /// <summary>
        /// The field overloads route to GetField with fixed flag choices; the "Declared" variant
        /// sets declaredOnly, which in GetBindingFlags also brings in non-public and static members
        /// of this type.
        /// </summary>
        public override SpcfField GetField(string name, bool includeNonPublic)
        {
            return GetField(name, includeNonPublic, false);
        }

        public override SpcfField GetField(string name)
        {
            return GetField(name, false, false);
        }

        public override SpcfField GetDeclaredField(string name)
        {
            return GetField(name, false, true);
        }

        /// <summary>
        /// Both property lookups pass throwException true, so a missing property raises
        /// SpcfClassNoSuchMethodException instead of returning null.
        /// </summary>
        public override SpcfProperty GetProperty(string name)
        {
            return GetPropertyInHierarchy(name, false, false, false, true);
        }

        public override SpcfProperty GetDeclaredProperty(string name)
        {
            return GetPropertyInHierarchy(name, false, true, false, true);
        }

        /// <summary>
        /// The method overloads fill in includeNonPublic, declaredOnly and the resolver flag and
        /// share the core GetMethod; a lookup for a parameterless method needs an empty Type array,
        /// not null.
        /// </summary>
        public override SpcfMethod GetMethod(string name, System.Type[] parameterTypes, bool usePortabilityResolver)
        {
            return this.GetMethod(name, false, false, parameterTypes, usePortabilityResolver);
        }

        public override SpcfMethod GetDeclaredMethod(string name, System.Type[] parameterTypes, bool usePortabilityResolver)
        {
            return this.GetMethod(name, false, true, parameterTypes, usePortabilityResolver);
        }

        public override SpcfMethod GetDeclaredMethod(string name, System.Type[] parameterTypes)
        {
            return this.GetMethod(name, false, true, parameterTypes, false);
        }

        public override SpcfMethod GetMethod(string name, bool includeNonPublic, System.Type[] parameterTypes, bool usePortabilityResolver)
        {
            return this.GetMethod(name, includeNonPublic, false, parameterTypes, usePortabilityResolver);
        }

        public override SpcfMethod GetMethod(string name, bool includeNonPublic, System.Type[] parameterTypes)
        {
            return this.GetMethod(name, includeNonPublic, false, parameterTypes, false);
        }

        public override SpcfMethod GetMethod(string name, System.Type[] parameterTypes)
        {
            return this.GetMethod(name, false, false, parameterTypes, false);
        }

        /// <summary>
        /// Each predicate validates the wrapped type and maps to one System.Type property.
        /// </summary>
        public override bool IsAbstract()
        {
            SpcfParamValidator.CheckIsNotNull(mEncapsulatedType, "encapsulated type");
            return this.mEncapsulatedType.IsAbstract;
        }

        public override bool IsArray()
        {
            SpcfParamValidator.CheckIsNotNull(mEncapsulatedType, "encapsulated type");
            return this.mEncapsulatedType.IsArray;
        }

        public override bool IsEnum()
        {
            SpcfParamValidator.CheckIsNotNull(mEncapsulatedType, "encapsulated type");
            return this.mEncapsulatedType.IsEnum;
        }

        /// <summary>
        /// Follows Type.IsInstanceOfType, which gives false for a null object.
        /// </summary>
        public override bool IsInstance(Object obj)
        {
            SpcfParamValidator.CheckIsNotNull(mEncapsulatedType, "encapsulated type");
            return this.mEncapsulatedType.IsInstanceOfType(obj);
        }

        public override bool IsInterface()
        {
            SpcfParamValidator.CheckIsNotNull(mEncapsulatedType, "encapsulated type");
            return this.mEncapsulatedType.IsInterface;
        }

        /// <summary>
        /// Reports Type.IsSealed, which is also true for value types and static classes.
        /// </summary>
        public override bool IsFinal()
        {
            SpcfParamValidator.CheckIsNotNull(mEncapsulatedType, "encapsulated type");
            return this.mEncapsulatedType.IsSealed;
        }

        /// <summary>
        /// Covers the .NET primitive types only, so string and decimal give false;
        /// CreateInstanceOfEncapsulatedClass relies on this test.
        /// </summary>
        public override bool IsPrimitive()
        {
            SpcfParamValidator.CheckIsNotNull(mEncapsulatedType, "encapsulated type");
            return this.mEncapsulatedType.IsPrimitive;
        }

        public override bool IsPublic()
        {
            SpcfParamValidator.CheckIsNotNull(mEncapsulatedType, "encapsulated type");
            return this.mEncapsulatedType.IsPublic;
        }

        public override bool IsSerializable()
        {
            SpcfParamValidator.CheckIsNotNull(mEncapsulatedType, "encapsulated type");
            return this.mEncapsulatedType.IsSerializable;
        }

        /// <summary>
        /// Returns "" when no type is set, so ToString works on an empty instance.
        /// </summary>
        public override System.String ToString()
        {
            if (mEncapsulatedType == null)
            {
                return "";
            }
            return mEncapsulatedType.ToString();
        }

        /// <summary>
        /// Public constructor lookup by exact parameter types, with a name-and-assembly fallback. A
        /// null array or null element fails validation; no match gives
        /// SpcfClassNoSuchMethodException, and an ArgumentException from reflection becomes
        /// SpcfIllegalArgumentException.
        /// </summary>
        public override SpcfConstructor GetConstructor(System.Type[] parameterTypes)
        {
            SpcfParamValidator.CheckIsNotNull(mEncapsulatedType, "encapsulated type");
            SpcfParamValidator.CheckIsNotNull(parameterTypes, "constructor parameter types");
            foreach (Type param in parameterTypes)
            {
                SpcfParamValidator.CheckIsNotNull(param, "parameterTypes array element");
            }

            try
            {
                ConstructorInfo cinfo = null;
                cinfo = this.mEncapsulatedType.GetConstructor(parameterTypes);
                if (cinfo == null)
                {
                    // byte[] translates into Object[] and not byte[]:
                    // this will fail when trying GetConstructor
                    ConstructorInfo[] cArray = this.mEncapsulatedType.GetConstructors();
                    // The fallback compares parameter types by Type.Name and defining assembly
                    // only, so constructed generics of one definition match each other, e.g.
                    // List<int> against List<string>; it never selects a parameterless
                    // constructor.
                    cinfo = matchConstructorWithGenericParameters(cArray, parameterTypes);
                }
                if (cinfo == null)
                {
                    throw new SpcfClassNoSuchMethodException("no such constructor");
                }

                return new SpcfConstructorImpl(cinfo);
            }
            catch (System.ArgumentException e)
            {
                throw new SpcfIllegalArgumentException(e);
            }

        }

        /// <summary>
        /// Same search over public and non-public instance constructors. A failed lookup on an
        /// array type raises SpcfInstantiationException; on other types it raises
        /// SpcfClassNoSuchMethodException.
        /// </summary>
        public override SpcfConstructor GetDeclaredConstructor(Type[] parameterTypes)
        {
            SpcfParamValidator.CheckIsNotNull(mEncapsulatedType, "encapsulated type");
            SpcfParamValidator.CheckIsNotNull(parameterTypes, "constructor parameter types");
            foreach (Type param in parameterTypes)
            {
                SpcfParamValidator.CheckIsNotNull(param, "parameterTypes array element");
            }

            try
            {
                ConstructorInfo cinfo = null;
                cinfo = this.mEncapsulatedType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                       null, parameterTypes, null);
                if (cinfo == null)
                {
                    ConstructorInfo[] cArray = this.mEncapsulatedType.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    cinfo = matchConstructorWithGenericParameters(cArray, parameterTypes);
                }

                if (cinfo == null)
                {
                    if (IsArray())
                    {
                        throw new SpcfInstantiationException("Cannot instantiate an array.");
                    }
                    throw new SpcfClassNoSuchMethodException("no such constructor");
                }

                return new SpcfConstructorImpl(cinfo);
            }
            catch (System.ArgumentException e)
            {
                throw new SpcfIllegalArgumentException(e);
            }
        }

        /// <summary>
        /// Public instance constructors only, each wrapped in a new SpcfConstructorImpl; static
        /// constructors are not included.
        /// </summary>
        public override SpcfConstructor[] Constructors
        {
            get
            {
                SpcfParamValidator.CheckIsNotNull(mEncapsulatedType, "encapsulated type");
                ConstructorInfo[] cArray = this.mEncapsulatedType.GetConstructors();
                SpcfConstructor[] arrayToReturn = new SpcfConstructorImpl[cArray.Length];
                for (int i = 0; i < cArray.Length; i++)
                {
                    arrayToReturn[i] = new SpcfConstructorImpl(cArray[i]);
                }

                return arrayToReturn;
            }
        }

        /// <summary>
        /// Adds non-public instance constructors; DeclaredOnly changes nothing here because
        /// constructors are not inherited.
        /// </summary>
        public override SpcfConstructor[] DeclaredConstructors
        {
            get
            {
                SpcfParamValidator.CheckIsNotNull(mEncapsulatedType, "encapsulated type");
                ConstructorInfo[] cArray = this.mEncapsulatedType.GetConstructors(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                SpcfConstructor[] arrayToReturn = new SpcfConstructorImpl[cArray.Length];
                for (int i = 0; i < cArray.Length; i++)
                {
                    arrayToReturn[i] = new SpcfConstructorImpl(cArray[i]);
                }
                return arrayToReturn;
            }
        }

        /// <summary>
        /// The type that contains a nested type, or null for a top-level type.
        /// </summary>
        public override SpcfClass DeclaringClass
        {
            get
            {
                SpcfParamValidator.CheckIsNotNull(mEncapsulatedType, "encapsulated type");
                System.Type tClass = this.mEncapsulatedType.DeclaringType;
                if (tClass == null)
                {
                    return null;
                }
                return new SpcfClassImpl(tClass);
            }
        }

        /// <summary>
        /// Field lists go through GetFields(bool, bool), which drops base-type fields whose access
        /// level does not reach this type.
        /// </summary>
        public override SpcfField[] GetFields(bool includeNonPublic)
        {
            return GetFields(includeNonPublic, false);
        }

        public override SpcfField[] Fields
        {
            get
            {
                return GetFields(false, false);
            }
        }

        public override SpcfField[] DeclaredFields
        {
            get
            {
                return GetFields(false, true);
            }
        }

        /// <summary>
        /// Declared-only flags select public and non-public, instance and static properties of this
        /// type alone, with no inheritance filter.
        /// </summary>
        public override SpcfProperty[] DeclaredProperties
        {
            get
            {
                return this.GetProperties(false, true);
            }
        }

        /// <summary>
        /// Return an array of <code>SpcfProperty</code> instances that represents the public datamembers declared directly by
        /// the encapsulated <code>System.Type</code> represented by this class.
        /// </summary>
        /// <returns>
        /// An array of <code>SpcfProperty</code> instances that represents the properties declared directly by
        /// the encapsulated <code>System.Type</code> represented by this class.
        /// </returns>
        /// @.exception NullPointerException If the <code>System.Type</code> associated with this <code>SpcfClass</code>
        /// is invalid.
        public override SpcfProperty[] Properties
        {
            // Public instance and static properties of this type and its base types, with
            // FlattenHierarchy adding inherited statics; no inheritance filter is applied here.
            get
            {
                return this.GetProperties(false, false);
            }
        }


        /// <summary>
        /// Searches without throwing; any failure, including a null name, reads as false.
        /// </summary>
        public override bool HasProperty(string name, bool includeNonPublic)
        {
            return HasPropertyInHierarchy(name, includeNonPublic, false);
        }

        /// <summary>
        /// These three members concern properties declared on an ancestor, not on this type, that
        /// have an accessor IsInheritedBy rejects for this type.
        /// </summary>
        public override bool HasAncestorPropertyWithPrivateAccessor(string name)
        {
            return HasPropertyInHierarchy(name, true, true);
        }

        public override SpcfProperty GetAncestorPropertyWithPrivateAccessor(string name)
        {
            return GetPropertyInHierarchy(name, true, false, true, true);
        }

        public override SpcfProperty[] AncestorPropertiesWithPrivateAccessor
        {
            get
            {
                return GetPrivateAncestorProperties();
            }
        }

        /// <summary>
        /// Retrieve the Property, which include the GET accessor andor the SET accessor, that
        /// has the specified name and matching parameter types.
        /// 
        /// If includeNonPublic is true, then return the matched property even if the underlying
        /// getter andor setter method may not have been declared as public.
        /// </summary>
        public override SpcfProperty GetProperty(string name, bool includeNonPublic)
        {
            // GetPropertyInHierarchy throws when nothing matches. A property declared elsewhere is
            // then kept only if one of its accessors passes IsInheritedBy; otherwise
            // SpcfClassNoSuchMethodException is thrown.
            SpcfProperty getter = GetPropertyInHierarchy(name, includeNonPublic, false, false, true);
            if (!getter.DeclaringClass.Equals(this) && !IsInheritedBy(getter, EncapsulatedType))
            {
                throw new SpcfClassNoSuchMethodException("No such property: " + name);
            }

            return getter;
        }


        /// <summary>
        /// Return an array of <code>SpcfProperty</code> instances that represents the public datamembers accessible to
        /// the encapsulated <code>System.Type</code> represented by this class, including inherited properties
        ///
        ///
        /// This would be considered the public propertyset of the class, which
        /// is the set of accessor that have been defined in the class itself or
        /// inherited from parent
        /// classes. This includes properties that are defined by interfaces because
        /// .NET (like java)does not allow class to define accessor
        /// methods for the properties of the interfaces it implements.
        ///
        ///
        /// If there are two versions of a method in this set, with one being declared in a parent interface
        /// and the other being declared in the child class, then only the one
        /// from the child class would appear as an element in the returned array.
        /// If there are two versions of a method in this set declared at the
        /// same point in the hierarchy (either an interface is lying at the same
        /// level of a qualiying parent or child class, or two interfaces of the
        /// same level in the hierarchy satisfy the search criteria), which
        /// version appears as an element in the returned array is undefined.
        ///
        ///
        ///
        /// </summary>
        /// <returns>
        /// An array of <code>SpcfProperty</code> instances that represents the public properties accessible to
        /// the encapsulated <code>System.Type</code> represented by this class.
        /// </returns>
        /// <exception cref="SpcfNullPointerException">
        /// If the <code>System.Type</code> associated with this <code>SpcfClass</code>
        /// is invalid.
        /// </exception>
        public override SpcfProperty[] GetProperties(bool includeNonPublic)
        {
            // With includeNonPublic false the flags are public-only, so the list is returned
            // unfiltered; with it true, properties from base types are removed unless an
            // accessor's access level reaches this type.
            SpcfProperty[] allPublicProperties = GetProperties(includeNonPublic, false);
            if (!includeNonPublic)
            {
                return allPublicProperties;
            }

            List<SpcfProperty> inheritedPublicProperties = new List<SpcfProperty>();

            foreach (SpcfProperty p in allPublicProperties)
            {
                if (p.DeclaringClass.Equals(this) || IsInheritedBy(p, EncapsulatedType))
                {
                    inheritedPublicProperties.Add(p);
                }
            }

            return inheritedPublicProperties.ToArray();
        }


        /// <summary>
        /// All interfaces the type implements, including those inherited from base types and
        /// interfaces; each gets a new wrapper.
        /// </summary>
        public override SpcfClass[] Interfaces
        {
            get
            {
                SpcfParamValidator.CheckIsNotNull(mEncapsulatedType, "encapsulated type");
                System.Type[] interfaces = this.mEncapsulatedType.GetInterfaces();
                if (interfaces == null || interfaces.Length == 0)
                {
                    return new SpcfClass[0];
                }
                SpcfClass[] toReturn = new SpcfClassImpl[interfaces.Length];
                for (int i = 0; i < interfaces.Length; i++)
                {
                    toReturn[i] = new SpcfClassImpl(interfaces[i]);
                }
                return toReturn;
            }
        }

        /// <summary>
        /// Uses the wrapped type's hash, so instances that Equals treats as equal hash alike; an
        /// empty instance hashes to 0.
        /// </summary>
        public override int GetHashCode()
        {
            if (mEncapsulatedType == null)
            {
                return 0;
            }
            return mEncapsulatedType.GetHashCode();
        }

        /// <summary>
        /// Same pattern as GetProperties(bool): public-only queries return the unfiltered list, and
        /// with non-public members each method must be declared here or pass IsInheritedBy.
        /// Elements are cast to SpcfMethodImpl to reach the MethodInfo.
        /// </summary>
        public override SpcfMethod[] GetMethods(bool includeNonPublic)
        {
            SpcfMethod[] allPublicMethods = this.GetMethods(includeNonPublic, false);
            if (!includeNonPublic)
            {
                return allPublicMethods;
            }

            List<SpcfMethod> inheritedPublicMethods = new List<SpcfMethod>();

            foreach (SpcfMethod m in allPublicMethods)
            {
                MethodInfo method = ((SpcfMethodImpl)m).EncapsulatedMethod;
                if (m.DeclaringClass.Equals(this) || IsInheritedBy(method, EncapsulatedType))
                {
                    inheritedPublicMethods.Add(m);
                }
            }

            return inheritedPublicMethods.ToArray();
        }


        public override SpcfMethod[] Methods
        {
            get
            {
                return this.GetMethods(false, false);
            }
        }


        public override SpcfMethod[] DeclaredMethods
        {
            get
            {
                return this.GetMethods(false, true);
            }
        }

        /// <summary>
        /// The direct base type, or null for System.Object and for interfaces.
        /// </summary>
        public override SpcfClass SuperClass
        {
            get
            {
                SpcfParamValidator.CheckIsNotNull(mEncapsulatedType, "encapsulated type");
                System.Type superType = this.mEncapsulatedType.BaseType;
                if (superType == null)
                {
                    return null;
                }
                return new SpcfClassImpl(superType);
            }
        }

        /// <summary>
        /// The namespace, which is null for types in the global namespace.
        /// </summary>
        public override string PackageName
        {
            get
            {
                SpcfParamValidator.CheckIsNotNull(mEncapsulatedType, "encapsulated type");
                return mEncapsulatedType.Namespace;
            }
        }

        public override string SimpleName
        {
            get
            {
                SpcfParamValidator.CheckIsNotNull(mEncapsulatedType, "encapsulated type");
                return mEncapsulatedType.Name;
            }
        }

        /// <summary>
        /// Name matching and null results follow Type.GetInterface; whatever it returns is wrapped.
        /// </summary>
        public override SpcfClass GetInterface(System.String name)
        {
            SpcfParamValidator.CheckIsNotNull(mEncapsulatedType, "encapsulated type");
            SpcfParamValidator.CheckIsNotNull(name, "interface name");
            return new SpcfClassImpl(mEncapsulatedType.GetInterface(name));
        }

        /// <summary>
        /// Returns the raw wrapped type; Equals calls it on the other operand.
        /// </summary>
        public System.Type ToSpecific()
        {
            return this.mEncapsulatedType;
        }

        public override bool IsGenericType()
        {
            SpcfParamValidator.CheckIsNotNull(mEncapsulatedType, "encapsulated type");
            return this.mEncapsulatedType.IsGenericType;
        }

        /// <summary>
        /// A value set through the setter wins and is returned as stored, even for a non-generic
        /// type. Otherwise non-generic types give null and generic ones get a fresh array of
        /// wrapped generic arguments on every read, e.g. two elements for Dictionary&lt;string,
        /// int&gt;.
        /// </summary>
        public override SpcfClass[] SpcfTypeParameters
        {
            get
            {
                SpcfParamValidator.CheckIsNotNull(mEncapsulatedType, "encapsulated type");

                if (mSpcfTypeParameters != null)
                {
                    return mSpcfTypeParameters;
                }

                if (!mEncapsulatedType.IsGenericType)
                {
                    return null;
                }

                System.Type[] types = mEncapsulatedType.GetGenericArguments();

                SpcfClass[] newTypeParams = new SpcfClass[types.Length];
                for (int i = 0; i < types.Length; i++)
                {
                    newTypeParams[i] = SpcfClass.CreateInstance(types[i]);
                }

                return newTypeParams;
            }
            set
            {
                this.mSpcfTypeParameters = value;
            }
        }

        /// <summary>
        /// Returns only the explicitly set element type; nothing is derived from the wrapped array
        /// type, so it is null until set, though the wrapped type must still be present.
        /// </summary>
        public override SpcfClass ElementType
        {
            get
            {
                SpcfParamValidator.CheckIsNotNull(mEncapsulatedType, "encapsulated type");
                return mElementType;
            }
            set
            {
                this.mElementType = value;
            }
        }

        /// <summary>
        /// int[,] gives 2; for a non-array Type.GetArrayRank throws ArgumentException, which is
        /// turned into SpcfIllegalArgumentException naming the type.
        /// </summary>
        public override int ArrayRank
        {
            //The rank of the array (1, 2, 3, etc.)
            get
            {
                SpcfParamValidator.CheckIsNotNull(mEncapsulatedType, "encapsulated type");
                try
                {
                    return mEncapsulatedType.GetArrayRank();
                }
                catch (System.ArgumentException)
                {
                    throw new SpcfIllegalArgumentException("The encapsulated type " + this.FullName + " is not an array type");
                }
            }
        }

        /// <summary>
        /// Text of each generic argument as Type.ToString gives it, e.g. "System.Int32";
        /// non-generic types have no generic arguments and give an empty array.
        /// </summary>
        public override String[] TypeParameters
        {
            get
            {
                SpcfParamValidator.CheckIsNotNull(mEncapsulatedType, "encapsulated type");
                System.Type[] params_Renamed = mEncapsulatedType.GetGenericArguments();
                String[] typeNames = new String[params_Renamed.Length];
                for (int i = 0; i < params_Renamed.Length; i++)
                {
                    typeNames[i] = params_Renamed[i].ToString();
                }
                return typeNames;
            }
        }

        /// <summary>
        /// Strict subclass test per Type.IsSubclassOf: false when c is the wrapped type itself and
        /// false for interfaces the type implements.
        /// </summary>
        public override bool IsSubclassOf(System.Type c)
        {
            SpcfParamValidator.CheckIsNotNull(mEncapsulatedType, "encapsulated type");
            SpcfParamValidator.CheckIsNotNull(c, "c");
            return this.mEncapsulatedType.IsSubclassOf(c);
        }

        /// <summary>
        /// Equals takes its System.Type branch here, so the wrapped type itself also counts.
        /// </summary>
        public override bool IsSameOrSubclassOf(System.Type c)
        {
            return (Equals(c) || IsSubclassOf(c));
        }


        /// <summary>
        /// Unwraps c and applies the same strict test.
        /// </summary>
        [CLSCompliant(false)]
        public override bool IsSubclassOf(SpcfClass c)
        {
            SpcfParamValidator.CheckIsNotNull(mEncapsulatedType, "encapsulated type");
            SpcfParamValidator.CheckIsNotNull(c, "c");
            return this.IsSubclassOf(c.EncapsulatedType);
        }

        [CLSCompliant(false)]
        public override bool IsSameOrSubclassOf(SpcfClass c)
        {
            // Equals takes its SpcfClassImpl branch here, so c must carry a wrapped type to count
            // as the same.
            return (Equals(c) || IsSubclassOf(c));
        }

        /// <summary>
        /// Returns the file path of the assembly that defines the wrapped type and also writes it
        /// to the console; the path is empty for assemblies loaded from memory.
        /// </summary>
        public String LocateSource()
        {
            SpcfParamValidator.CheckIsNotNull(mEncapsulatedType, "encapsulated type");
            System.Type classInList = EncapsulatedType;
            Assembly asm = Assembly.GetAssembly(classInList);
            if (asm == null)
            {
                throw new SpcfIOException("Cannot find an assembly file that defines " + classInList.Name + " class");
            }
            string location = asm.Location;
            Console.WriteLine("location = " + location);
            return location;
        }

        /// <summary>
        /// Copies the first manifest resource of the defining assembly whose name ends with
        /// resourceName into targetDir under fileName and returns true, or returns false when none
        /// matches. The test is a plain suffix match, so "data.txt" also matches a resource ending
        /// in "bigdata.txt".
        /// </summary>
        public bool CopyResource(System.String resourceName, SpcfDirectory targetDir, System.String fileName)
        {
            SpcfParamValidator.CheckIsNotNull(mEncapsulatedType, "encapsulated type");
            SpcfParamValidator.CheckIsNotNullOrBlankString(fileName, "fileName");
            SpcfParamValidator.CheckIsNotNullOrBlankString(resourceName, "resourceName");
            SpcfParamValidator.CheckIsNotNull(targetDir, "targetDir");

            // The target directory must already exist; it is not created here.
            if (targetDir.Exists() == false)
            {
                throw new SpcfIllegalArgumentException(targetDir.Path + " does not exist in the file system.");
            }

            System.Type classInList = EncapsulatedType;
            Assembly asm = Assembly.GetAssembly(classInList);
            if (asm == null)
            {
                throw new SpcfIOException("Cannot find an assembly file that defines " + classInList.Name + " class");
            }

            System.String[] resources = asm.GetManifestResourceNames();
            // Target path joined with the platform's file separator; an existing file is opened
            // through SpcfFile.OpenForBinaryWriting.
            String pname = targetDir.Path + SpcfSystem.FileSeparator + fileName;
            foreach (String s in resources)
            {
                if (s.EndsWith(resourceName))
                {
                    System.IO.Stream input = asm.GetManifestResourceStream(s);
                 
                    SpcfStream output = SpcfFile.OpenForBinaryWriting(pname);
                    // Read may return fewer bytes than asked, so each pass writes only count
                    // bytes, and the loop ends when Read returns 0.
                    byte[] buffer = new byte[4096];
                    int count;
                    // Copy all bytes as they are, line breaks included
                    while ((count = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        output.Write(buffer, 0, count);
                    }
                    output.Flush();
                    output.Close();
                    input.Close();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the portable representation of the encapsulated type: the full class name,
        /// decorated with the class name and assembly name indicators, followed by the separator
        /// indicator and the full name of the assembly that defines the type.
        /// </summary>
        public override String PortableRepresentation()
        {
            SpcfParamValidator.CheckIsNotNull(mEncapsulatedType, "encapsulated type");
            System.Type classInList = EncapsulatedType;
            Assembly asm = Assembly.GetAssembly(classInList);
            if (asm == null)
            {
                throw new SpcfIOException("Cannot find an assembly file that defines " + classInList.Name + " class");
            }
            // The assembly FullName adds version, culture and public key token to the simple name,
            // so the result names one exact assembly.
            AssemblyName asmname = asm.GetName();
            String asmFullName = asmname.FullName;

            // Generic arguments inside FullName carry their own assembly-qualified names;
            // IndicateFullClassName marks them and moves their assembly parts behind the class
            // part.
            System.String classFullName = IndicateFullClassName(this.FullName);
            SpcfStringBuilder sb = SpcfStringBuilder.CreateInstance();
            sb.Append(classFullName);
            sb.Append(SpcfClass.SeparatorIndicator);
            sb.Append(SpcfClass.AssemblySimpleNameIndicator);
            sb.Append(asmFullName);

            return sb.ToString();
        }

        /// <summary>
        /// Decorates the full class name with the full class name indicator and marks the
        /// assembly names of any generic arguments with the assembly simple name indicator.
        /// </summary>
        private String IndicateFullClassName(System.String classFullName)
        {
            String typeQfn = "";
            int index = classFullName.IndexOf("[[");
            // "[[" opens the argument list in a generic type's FullName; when it is absent or at
            // index 0, the whole name gets a single leading indicator.
            if (index < 1)
            {
                typeQfn = SpcfClass.FullClassNameIndicator + classFullName;
            }
            else
            {
                typeQfn = indicateGenericClassFullName(classFullName);
            }

            int versionIdx = typeQfn.LastIndexOf(", Version=");

            // With no assembly names inside, as for a non-generic name, the decorated name is
            // already complete.
            if (versionIdx < 0)
            {
                return typeQfn;
            }

            String fullClassName = typeQfn;
            String simpleAssemblyNames = "";
            // Walks the ", Version=" occurrences from last to first. Each pass cuts the tail at
            // that occurrence, takes the simple name between the preceding ", " and it, and
            // prepends indicator, simple name and tail to the collected suffix; the class part
            // keeps its trailing ", ". Ignoring class indicators and writing the assembly
            // indicator as A, "X[[T, asm, Version=v]]" becomes "X[[T, " followed by "Aasm,
            // Version=v]]".
            while (versionIdx > 0)
            {
                string assemblyName = fullClassName.Substring(versionIdx);
                string classfull = fullClassName.Substring(0, versionIdx);
                int comma = classfull.LastIndexOf(", ");
                if (comma > 0)
                {
                    simpleAssemblyNames = SpcfClass.AssemblySimpleNameIndicator + classfull.Substring(comma + 2) + assemblyName +
                            simpleAssemblyNames;
                    fullClassName = classfull.Substring(0, comma + 2);

                    versionIdx = fullClassName.LastIndexOf(", Version=");
                }
            }

            return fullClassName + simpleAssemblyNames;
        }

        /// <summary>
        /// Inserts the full class name indicator before the generic type and each of its type arguments.
        /// </summary>
        private static String indicateGenericClassFullName(System.String classFullName)
        {
            String ret = "";
            String typeQfn = SpcfClass.FullClassNameIndicator;
            int index = classFullName.IndexOf("[[");
            if (index < 0)
            {
                return classFullName; //should not happen
            }

            String prefix = classFullName.Substring(0, index + 1);
            typeQfn += prefix;
            String typeArgs = classFullName.Substring(index + 1);
            index = typeArgs.IndexOf("[");
            while (index >= 0 && typeArgs.Length > 1)
            {
                String qualifier = typeArgs.Substring(0, index + 1);
                String next = typeArgs.Substring(index + 1);
                // When a "[" is directly followed by another bracket, both brackets are copied
                // together, the indicator goes after the second one and the walk continues in the
                // remaining text.
                if (next.StartsWith("]") || next.StartsWith("["))
                {
                    if (next.Length > 1)
                    {
                        qualifier = typeArgs.Substring(0, index + 2);
                        next = typeArgs.Substring(index + 2);
                        typeQfn += qualifier + SpcfClass.FullClassNameIndicator;
                        typeArgs = next;
                        index = typeArgs.IndexOf("[", (index + 2));
                    }
                    else if (next.Length == 1 && next.StartsWith("]"))
                    {
                        return typeQfn + typeArgs;
                    }
                }
                else
                {
                    typeQfn += qualifier + SpcfClass.FullClassNameIndicator;
                    typeArgs = next;
                    index = typeArgs.IndexOf("[");
                }
            }
            ret = typeQfn + typeArgs;
            return ret;
        }


        /// <summary>
        /// Fallback method search: returns the first method named name or newName whose parameter
        /// count matches and whose parameter types agree with parameterTypes by Type.Name and
        /// defining assembly. For example, a List&lt;int&gt; parameter accepts List&lt;string&gt;,
        /// since both are named "List`1" in the same assembly, and a parameterless method matches
        /// an empty array.
        /// </summary>
        protected System.Reflection.MethodInfo matchMethodWithGenericParameters(System.Reflection.MethodInfo[] mArray, System.Type[] parameterTypes, System.String name, System.String newName)
        {
            System.Reflection.MethodInfo ret = null;
            foreach (System.Reflection.MethodInfo m in mArray)
            {
                if (m.Name == name || m.Name == newName)
                {
                    System.Reflection.ParameterInfo[] paraArr = m.GetParameters();
                    bool is_true = false;
                    if (parameterTypes.Length == paraArr.Length)
                    {
                        is_true = true;
                        for (int i = 0; i < paraArr.Length; i++)
                        {
                            System.Type t1 = paraArr[i].ParameterType;
                            System.Type t2 = parameterTypes[i];
                            if (t1.Name != t2.Name)
                            {
                                is_true = false;
                            }

                            if (!(t1.Assembly.Equals(t2.Assembly)))
                            {
                                is_true = false;
                            }
                        }
                    }
                    if (is_true == true)
                    {
                        ret = m;

                    }
                }
                if (ret != null)
                {
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Constructor counterpart: it stops checking at the first mismatching parameter and
        /// requires at least one parameter, so an empty parameterTypes never matches here.
        /// </summary>
        protected System.Reflection.ConstructorInfo matchConstructorWithGenericParameters(System.Reflection.ConstructorInfo[] cArray, System.Type[] parameterTypes)
        {
            System.Reflection.ConstructorInfo ret = null;
            foreach (System.Reflection.ConstructorInfo c in cArray)
            {
                System.Reflection.ParameterInfo[] paraArr = c.GetParameters();
                if (parameterTypes.Length == paraArr.Length)
                {
                    bool matches = true;
                    for (int i = 0; i < paraArr.Length; i++)
                    {
                        System.Type t1 = paraArr[i].ParameterType;
                        System.Type t2 = parameterTypes[i];
                        if (t1.Name != t2.Name)
                        {
                            matches = false;
                            break;
                        }

                        if (!(t1.Assembly.Equals(t2.Assembly)))
                        {
                            matches = false;
                            break;
                        }
                    }

                    if (matches && paraArr.Length > 0)
                    {
                        ret = c;
                    }
                }

                if (ret != null)
                {
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// GetCustomAttributes(true) includes attributes inherited from base types; each is
        /// wrapped, and every read builds a new array.
        /// </summary>
        public override SpcfAnnotation[] Annotations
        {
            get
            {
                SpcfParamValidator.CheckIsNotNull(mEncapsulatedType, "encapsulated type");
                object[] annots = mEncapsulatedType.GetCustomAttributes(true);

                SpcfAnnotation[] returnArray = new SpcfAnnotation[annots.Length];
                for (int i = 0; i < annots.Length; i++)
                {
                    returnArray[i] = new SpcfAnnotationImpl((System.Attribute)annots[i]);
                }
                return returnArray;
            }
        }

        /// <summary>
        /// Returns the first annotation whose AnnotationType() equals type, or null when none does;
        /// the annotation array is rebuilt on every call.
        /// </summary>
        public override SpcfAnnotation GetAnnotation(System.Type type)
        {
            SpcfParamValidator.CheckIsNotNull(mEncapsulatedType, "encapsulated type");
            SpcfParamValidator.CheckIsNotNull(type, "type");
            SpcfAnnotation[] annots = Annotations;
            foreach (SpcfAnnotation a in annots)
            {
                if (a.AnnotationType().Equals(type))
                {
                    return a;
                }
            }
            return null;
        }

        public override bool IsAnnotationPresent(System.Type type)
        {
            SpcfParamValidator.CheckIsNotNull(mEncapsulatedType, "encapsulated type");
            SpcfParamValidator.CheckIsNotNull(type, "type");
            if (GetAnnotation(type) == null)
                return false;
            return true;
        }

        /// <summary>
        /// Flag sets used by every member query. declaredOnly selects public and non-public,
        /// instance and static members of this type alone and ignores includeNonPublic. Otherwise
        /// FlattenHierarchy adds accessible static members of base types, and includeNonPublic adds
        /// non-public members.
        /// </summary>
        private System.Reflection.BindingFlags GetBindingFlags(bool includeNonPublic, bool declaredOnly)
        {
            return (declaredOnly) ? System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic : (includeNonPublic) ? System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic
            | System.Reflection.BindingFlags.FlattenHierarchy : System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.FlattenHierarchy;
        }

        /// <summary>
        /// Turns type names into Types in order; a null array gives an empty one. Each name is
        /// optionally translated and given to Type.GetType, which searches only the calling
        /// assembly and the core library unless the name is assembly-qualified.
        /// </summary>
        private System.Type[] ConvertTypes(System.String[] argTypes, bool usePortabilityResolver)
        {
            System.Type[] arg_Types = null;
            if (argTypes == null)
            {
                arg_Types = new System.Type[0];
            }
            else
            {
                int argCount = argTypes.Length;
                arg_Types = new System.Type[argCount];
                for (int i = 0; i < argCount; i++)
                {
                    string typeName = null;

                    if (usePortabilityResolver)
                    {
                        typeName = SpcfPortabilityResolver.TranslateTypeFullName(argTypes[i]);
                    }
                    else
                    {
                        typeName = argTypes[i];
                    }

                    System.Type type = System.Type.GetType(typeName);

                    if (null == type)
                    {
                        // A name beginning with PortabilityLibrary is also looked up in that
                        // library; any other unresolved name leaves null in its slot for the
                        // caller to deal with.
                        if (typeName.IndexOf(PortabilityLibrary) == 0)
                        {
                            Assembly library = SpcfClassImpl.GetAssembly(PortabilityLibrary + ".dll");
                            type = library.GetType(typeName);
                        }
                    }
                    arg_Types[i] = type;
                }
            }
            return arg_Types;
        }

        /// <summary>
        /// Wraps every property the flags select, with no inheritance filter; no properties gives
        /// an empty array.
        /// </summary>
        protected SpcfProperty[] GetProperties(System.Boolean includeNonPublic, System.Boolean declaredOnly)
        {
            SpcfParamValidator.CheckIsNotNull(mEncapsulatedType, "encapsulated type");
            System.Reflection.BindingFlags flags = GetBindingFlags(includeNonPublic, declaredOnly);
            PropertyInfo[] p = this.mEncapsulatedType.GetProperties(flags);
            SpcfProperty[] SpcfProperties;
            if (p == null || p.Length == 0)
            {
                SpcfProperties = new SpcfProperty[0];
            }
            else
            {
                SpcfProperties = new SpcfPropertyImpl[p.Length];
                for (int i = 0; i < p.Length; i++)
                {
                    SpcfProperties[i] = new SpcfPropertyImpl(p[i]);
                }
            }

            return SpcfProperties;
        }

        /// <summary>
        /// Collects properties declared on each ancestor, nearest first, that have at least one
        /// accessor, getter or setter, which IsInheritedBy rejects for this type. A property is
        /// skipped when MatchesNameAndType finds it among this type's declared properties or among
        /// those already collected, so a nearer ancestor's property shadows a farther one. A type
        /// without a base type gives an empty array.
        /// </summary>
        protected SpcfProperty[] GetPrivateAncestorProperties()
        {
            SpcfParamValidator.CheckIsNotNull(mEncapsulatedType, "encapsulated type");
            if (SuperClass == null)
            {
                return new SpcfProperty[0];
            }
            SpcfProperty[] declaredProperties = DeclaredProperties;
            List<SpcfProperty> declaredTable = new List<SpcfProperty>();
            List<SpcfProperty> nonMatchingPrivateAncestorProperties = new List<SpcfProperty>();
            for (int i = 0; i < declaredProperties.Length; i++)
            {
                declaredTable.Add(declaredProperties[i]);
            }

            System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
            SpcfClass ancestor = SuperClass;
            while (ancestor != null)
            {
                PropertyInfo[] p = ancestor.EncapsulatedType.GetProperties(flags);
                for (int i = 0; i < p.Length; i++)
                {
                    SpcfPropertyImpl newProperty = new SpcfPropertyImpl(p[i]);
                    SpcfProperty rp = newProperty;

                    SpcfMethod getMethod = newProperty.GetGetMethod(true);
                    SpcfMethod setMethod = newProperty.GetSetMethod(true);

                    bool publicAccessor = false;
                    if (getMethod != null)
                    {
                        publicAccessor = !IsInheritedBy(((SpcfMethodImpl)getMethod).EncapsulatedMethod, EncapsulatedType);
                    }

                    if (!publicAccessor && setMethod != null)
                    {
                        publicAccessor = !IsInheritedBy(((SpcfMethodImpl)setMethod).EncapsulatedMethod, EncapsulatedType);
                    }

                    if (publicAccessor)
                    {
                        if (!newProperty.MatchesNameAndType(declaredTable))
                        {
                            if (!newProperty.MatchesNameAndType(nonMatchingPrivateAncestorProperties))
                            {
                                nonMatchingPrivateAncestorProperties.Add(rp);
                            }
                        }
                    }
                }

                ancestor = ancestor.SuperClass;
            }
            SpcfProperty[] result = new SpcfProperty[nonMatchingPrivateAncestorProperties.Count];
            int j1 = 0;
            foreach (SpcfProperty p1 in nonMatchingPrivateAncestorProperties)
            {
                result[j1++] = p1;
            }
            return result;
        }

        /// <summary>
        /// throwException is false, so a missing property comes back as null; any exception from
        /// the search also becomes false.
        /// </summary>
        protected bool HasPropertyInHierarchy(string name, bool includeNonPublic, bool onlyPrivateAncestor)
        {
            try
            {
                SpcfProperty getter = GetPropertyInHierarchy(name, includeNonPublic, false, onlyPrivateAncestor, false);
                return getter != null;
            }
            catch (System.Exception )
            {
                return false;
            }
        }

        /// <summary>
        /// Core property lookup. throwException decides whether an unset type, a null name or a
        /// miss throws or gives null.
        /// </summary>
        protected SpcfProperty GetPropertyInHierarchy(string name, bool includeNonPublic, bool declaredOnly, bool onlyPrivateAncestor, bool throwException)
        {
            if (throwException)
            {
                SpcfParamValidator.CheckIsNotNull(mEncapsulatedType, "encapsulated type");
                SpcfParamValidator.CheckIsNotNull(name, "property name");
            }
            else
            {
                if (mEncapsulatedType == null || name == null)
                {
                    return null;
                }
            }

            // The private-ancestor search always uses declared-only flags for this type's own
            // lookup, whatever the caller passed.
            if (onlyPrivateAncestor)
            {
                declaredOnly = true; // in case invalid argument combination is passed by user
            }

            System.Reflection.BindingFlags flags = GetBindingFlags(includeNonPublic, declaredOnly);
            System.Reflection.PropertyInfo p = this.mEncapsulatedType.GetProperty(name, flags);

            // In private-ancestor mode a property this type declares is not reported. Otherwise
            // ancestors are searched nearest first, and the loop stops at the first declared
            // property with an accessor that IsInheritedBy rejects for this type.
            if (onlyPrivateAncestor)
            {
                if (p != null)
                {
                    p = null;
                }
                else
                {
                    if (SuperClass == null)
                    {
                        p = null;
                    }
                    else
                    {
                        flags = System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;

                        SpcfClass ancestor = SuperClass;
                        while (ancestor != null)
                        {
                            p = ancestor.EncapsulatedType.GetProperty(name, flags);
                            if (p != null)
                            {
                                SpcfPropertyImpl newProp = new SpcfPropertyImpl(p);
                                SpcfMethod getMethod = newProp.GetGetMethod(true);
                                SpcfMethod setMethod = newProp.GetSetMethod(true);

                                bool privateAccessor = false;
                                if (getMethod != null)
                                {
                                    privateAccessor = !IsInheritedBy(((SpcfMethodImpl)getMethod).EncapsulatedMethod, EncapsulatedType);
                                }
                                if (!privateAccessor && setMethod != null)
                                {
                                    privateAccessor = !IsInheritedBy(((SpcfMethodImpl)setMethod).EncapsulatedMethod, EncapsulatedType);
                                }
                                if (privateAccessor)
                                {
                                    break;
                                }
                            }
                            ancestor = ancestor.SuperClass;
                        }
                    }
                }
            }

            if (p != null)
            {
                return new SpcfPropertyImpl(p);
            }

            if (throwException)
            {
                throw new SpcfClassNoSuchMethodException("No such property: " + name);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Looks up one field by name; it is reported only when declared by this type or inherited
        /// per IsInheritedBy, otherwise SpcfClassNoSuchFieldException is thrown. A declared-only
        /// search therefore always passes the filter.
        /// </summary>
        protected SpcfField GetField(System.String name, bool includeNonPublic, bool declaredOnly)
        {
            SpcfParamValidator.CheckIsNotNull(mEncapsulatedType, "encapsulated type");
            SpcfParamValidator.CheckIsNotNull(name, "field name");
            System.Reflection.BindingFlags flags = GetBindingFlags(includeNonPublic, declaredOnly);

            System.Reflection.FieldInfo f = this.mEncapsulatedType.GetField(name, flags);

            if (f == null || !(f.DeclaringType.Equals(EncapsulatedType) || IsInheritedBy(f, EncapsulatedType)))
            {
                throw new SpcfClassNoSuchFieldException("no such field" + name);
            }
            return new SpcfFieldImpl(f);
        }

        /// <summary>
        /// Same filter over all fields the flags select, keeping the order Type.GetFields returns.
        /// </summary>
        public SpcfField[] GetFields(bool includeNonPublic, bool declaredOnly)
        {
            SpcfParamValidator.CheckIsNotNull(mEncapsulatedType, "encapsulated type");
            System.Reflection.BindingFlags flags = GetBindingFlags(includeNonPublic, declaredOnly);
            System.Reflection.FieldInfo[] fields = this.mEncapsulatedType.GetFields(flags);

            List<FieldInfo> pubInheritedFI = new List<FieldInfo>();

            foreach (FieldInfo f in fields)
            {
                if (f.DeclaringType.Equals(EncapsulatedType) || IsInheritedBy(f, EncapsulatedType))
                {
                    pubInheritedFI.Add(f);
                }
            }

            SpcfField[] toReturn = new SpcfField[pubInheritedFI.Count];
            for (int i = 0; i < pubInheritedFI.Count; i++)
            {
                toReturn[i] = new SpcfFieldImpl(pubInheritedFI[i]);
            }

            return toReturn;
        }

        /// <summary>
        /// Core method lookup: an exact search, then an accessor-name retry, then a
        /// name-and-assembly match, and last an inheritance filter. A miss or a reflection error
        /// always ends in SpcfClassNoSuchMethodException.
        /// </summary>
        protected SpcfMethod GetMethod(System.String name, bool includeNonPublic, bool declaredOnly, System.Type[] parameterTypes, bool usePortabilityResolver)
        {
            SpcfParamValidator.CheckIsNotNull(mEncapsulatedType, "encapsulated type");
            SpcfParamValidator.CheckIsNotNull(name, "method name");
            SpcfParamValidator.CheckIsNotNull(parameterTypes, "parameter types");
            foreach (Type param in parameterTypes)
            {
                SpcfParamValidator.CheckIsNotNull(param, "parameterTypes array element");
            }

            System.Reflection.BindingFlags flags = GetBindingFlags(includeNonPublic, declaredOnly);

            // With the resolver on, the translated name is used for every lookup and for the error
            // message.
            string tname = name;
            if (usePortabilityResolver)
            {
                System.String mname = SpcfPortabilityResolver.TranslateMethodName(name);
                tname = mname;
            }
            try
            {
                System.Reflection.MethodInfo m = null;
                m = this.mEncapsulatedType.GetMethod(tname, flags, null, parameterTypes, null);
                string setMethod = tname;
                if (m == null)
                {

                    // Accessor-style retry: "Get_Name" or "Set_Name" has its first letter lowered,
                    // and "GetName", "SetName", "getName" or "setName" becomes "get_Name" or
                    // "set_Name", the names C# gives property accessors. Other names are retried
                    // unchanged.
                    if (tname.StartsWith("Get_") || tname.StartsWith("Set_"))
                    {
                        setMethod = tname.Substring(0, 1).ToLower() + tname.Substring(1);
                    }
                    else
                    {
                        if (tname.StartsWith("Get") || tname.StartsWith("Set") || tname.StartsWith("get") ||
                                tname.StartsWith("set"))
                        {
                            setMethod = tname.Substring(0, 3).ToLower() + "_" + tname.Substring(3);
                        }
                    }
                    m = this.mEncapsulatedType.GetMethod(setMethod, flags, null, parameterTypes, null);
                }

                // Last search over all methods the flags select, comparing parameters by type name
                // and assembly under either the translated or the accessor-style name.
                if (m == null)
                {
                    System.Reflection.MethodInfo[] mArray = this.mEncapsulatedType.GetMethods(flags);
                    m = matchMethodWithGenericParameters(mArray, parameterTypes, tname, setMethod);
                }

                // A method from a base type whose access level does not reach this type is
                // discarded even though a lookup found it.
                if (m != null && !(m.DeclaringType.Equals(EncapsulatedType) || IsInheritedBy(m, EncapsulatedType)))
                {
                    m = null;
                }

                if (m == null)
                {
                    throw new SpcfClassNoSuchMethodException("no such method: " + tname);
                }

                return new SpcfMethodImpl(m);
            }
            catch (System.ArgumentException e)
            {
                throw new SpcfClassNoSuchMethodException(e);
            }
            catch (System.Reflection.AmbiguousMatchException e)
            {
                throw new SpcfClassNoSuchMethodException(e);
            }
        }

        /// <summary>
        /// Decides whether a member declared on a base type is reachable from type. type must be a
        /// strict subclass of the declaring type, so a member of type itself gives false, which is
        /// why callers also compare DeclaringType. Then every MethodAttributes member whose bits
        /// all appear in the method's attributes is examined: Public, Family or FamORAssem gives
        /// true, and FamANDAssem gives true when both types share an assembly.
        /// </summary>
        private bool IsInheritedBy(System.Reflection.MethodInfo m, System.Type type)
        {
            bool isPublic = type.IsSubclassOf(m.DeclaringType);
            if (!isPublic)
            {
                return false;
            }
            System.Reflection.MethodAttributes attrs = m.Attributes;
            // Access levels sit in the low three bits: a public method carries 6 and matches
            // Public (6), giving true; a protected one carries 4 and matches Family; a private one
            // carries 1, which contains none of 2, 4, 5 or 6, giving false.
            int mask = (int)attrs;
            System.Type enumType = typeof(System.Reflection.MethodAttributes);
            System.Reflection.FieldInfo[] fis = enumType.GetFields(BindingFlags.Static | BindingFlags.Public);
            for (int i = 0; i < fis.Length; i++)
            {
                int actual = (int)fis[i].GetValue(null);
                if ((actual & mask) == actual)
                {
                    System.String setMethod = fis[i].Name;

                    if (setMethod.Equals("Public") || setMethod.Equals("Family") || setMethod.Equals("FamORAssem"))
                    {
                        // the member is accessible to the subclass
                        return true;
                    }

                    Assembly baseAsm = System.Reflection.Assembly.GetAssembly(m.DeclaringType);
                    Assembly childAsm = System.Reflection.Assembly.GetAssembly(type);

                    if (setMethod.Equals("FamANDAssem") && baseAsm.Equals(childAsm))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same rule for fields, using FieldAttributes, whose access levels have the same low-bit
        /// values.
        /// </summary>
        private bool IsInheritedBy(System.Reflection.FieldInfo f, System.Type type)
        {
            bool isPublic = type.IsSubclassOf(f.DeclaringType);
            if (!isPublic)
            {
                return false;
            }
            System.Reflection.FieldAttributes attrs = f.Attributes;
            int mask = (int)attrs;
            System.Type enumType = typeof(System.Reflection.FieldAttributes);
            System.Reflection.FieldInfo[] fis = enumType.GetFields(BindingFlags.Static | BindingFlags.Public);
            for (int i = 0; i < fis.Length; i++)
            {
                int actual = (int)fis[i].GetValue(null);
                if ((actual & mask) == actual)
                {
                    System.String setMethod = fis[i].Name;
                    if (setMethod.Equals("Public") || setMethod.Equals("Family") || setMethod.Equals("FamORAssem"))
                    {
                        // the member is accessible to the subclass
                        return true;
                    }

                    Assembly baseAsm = Assembly.GetAssembly(f.DeclaringType);
                    Assembly childAsm = Assembly.GetAssembly(type);

                    if (setMethod.Equals("FamANDAssem") && baseAsm.Equals(childAsm))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True when either accessor, private ones included, passes the method rule against the
        /// wrapped type; a null property or one with no accessors gives false.
        /// </summary>
        private bool IsInheritedBy(SpcfProperty p, System.Type type)
        {
            if (p == null)
            {
                return false;
            }

            if (p.GetGetMethod(true) != null)
            {
                MethodInfo m = ((SpcfMethodImpl)p.GetGetMethod(true)).EncapsulatedMethod;
                if (IsInheritedBy(m, EncapsulatedType))
                {
                    return true;
                }
            }

            if (p.GetSetMethod(true) != null)
            {
                MethodInfo m = ((SpcfMethodImpl)p.GetSetMethod(true)).EncapsulatedMethod;
                if (IsInheritedBy(m, EncapsulatedType))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True only when the property has at least one accessor and every accessor present passes
        /// the method rule against the wrapped type; one accessor that fails gives false.
        /// </summary>
        private bool HasNonInheritedAccessor(SpcfProperty p, System.Type type)
        {
            if (p == null)
            {
                return false;
            }

            if (p.GetGetMethod(true) != null)
            {
                MethodInfo m = ((SpcfMethodImpl)p.GetGetMethod(true)).EncapsulatedMethod;
                if (!IsInheritedBy(m, EncapsulatedType))
                {
                    return false;
                }
            }

            if (p.GetSetMethod(true) != null)
            {
                MethodInfo m = ((SpcfMethodImpl)p.GetSetMethod(true)).EncapsulatedMethod;
                if (!IsInheritedBy(m, EncapsulatedType))
                {
                    return false;
                }
            }

            if (p.GetGetMethod(true) == null && p.GetSetMethod(true) == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Wraps every method the flags select, property accessors such as get_Name included,
        /// without the inheritance filter.
        /// </summary>
        private SpcfMethod[] GetMethods(bool includeNonPublic, bool declaredOnly)
        {
            SpcfParamValidator.CheckIsNotNull(mEncapsulatedType, "encapsulated type");
            System.Reflection.BindingFlags flags = GetBindingFlags(includeNonPublic, declaredOnly);

            System.Reflection.MethodInfo[] m = this.mEncapsulatedType.GetMethods(flags);

            SpcfMethod[] mArray = new SpcfMethod[m.Length];
            for (int i = 0; i < m.Length; i++)
            {
                mArray[i] = new SpcfMethodImpl(m[i]);
            }
            return mArray;
        }

        private System.Object HandleInvokeMethod(System.Type type, System.String library, System.String fullClassName,
                                            System.String method, Object[] args, System.Type[] argTypes, bool checkTypes, bool resolveClass, bool usePortabilityResolver)
        {
            System.Type clazz = type;

            // Name-based calls need both names and a non-empty class name; type-based calls need
            // the type.
            if (resolveClass)
            {
                SpcfParamValidator.CheckIsNotNull(library, "library name");
                SpcfParamValidator.CheckIsNotNull(fullClassName, "full class name");
                if (fullClassName == "")
                {
                    throw new SpcfClassNotFoundException("full class name should not be an empty string");
                }
            }
            else
            {
                SpcfParamValidator.CheckIsNotNull(type, "class");
            }

            if (checkTypes)
            {
                // Explicit parameter types must be complete; a null element, such as one
                // ConvertTypes could not resolve, stops the call here.
                SpcfParamValidator.CheckIsNotNull(argTypes, "argTypes");
                foreach (Type argType in argTypes)
                {
                    SpcfParamValidator.CheckIsNotNull(argType, "argTypes array element");
                }
            }

            SpcfParamValidator.CheckIsNotNull(method, "method name");

            try
            {
                if (resolveClass)
                {
                    clazz = this.DoGetType(library, fullClassName, usePortabilityResolver);
                    if (clazz == null)
                    {
                        throw new SpcfClassNotFoundException("cannot find type " + fullClassName + " in " + library);
                    }
                }

                String reretrievedMethod = method;
                // The method name is translated only here; the SpcfClassImpl lookup below is
                // called without the resolver, so the name is not translated twice.
                if (usePortabilityResolver == true)
                {
                    reretrievedMethod = SpcfPortabilityResolver.TranslateMethodName(method);
                }

                System.Type[] checkedTypes = null;
                if (checkTypes == true)
                {
                    checkedTypes = argTypes;
                }
                else
                {
                    // Without declared types, each argument's runtime type stands in for its
                    // parameter type, e.g. args {5, "a"} gives {Int32, String}. A null argument is
                    // refused because it has no type, and a null args array means no parameters.
                    if (args != null)
                    {
                        int argCount = args.Length;
                        checkedTypes = new System.Type[argCount];
                        for (int i = 0; i < argCount; i++)
                        {
                            Object argValue = args[i];
                            SpcfParamValidator.CheckIsNotNull(argValue, "cannot determine type for argument " + i + " because it is null");
                            checkedTypes[i] = argValue.GetType();
                        }
                    }
                    else
                    {
                        checkedTypes = new System.Type[0];
                    }
                }
                // The lookup includes non-public methods and goes through this class's GetMethod,
                // so the accessor-name retry and the inheritance filter apply.
                SpcfClass sc = new SpcfClassImpl(clazz);
                // get MethodInfo:
                SpcfMethod smethod = sc.GetMethod(reretrievedMethod, true, checkedTypes);
                if (smethod != null)
                {
                    // A null target is passed, as a static call takes.
                    return smethod.Invoke(null, args);
                }
                else
                {
                    throw new SpcfClassNoSuchMethodException("Method not found");
                }
            }
            catch (SpcfClassNoSuchMethodException e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Searches this type's declared methods, non-public included, then each base type in turn,
        /// and returns the first match. A miss everywhere throws SpcfClassNoSuchMethodException
        /// carrying the name. Because each level is searched declared-only, a private method of a
        /// base type can be found, which a flattened search does not return.
        /// </summary>
        public override SpcfMethod GetMethodInHierarchy(string name, System.Type[] parameterTypes, bool usePortabilityResolver)
        {
            SpcfMethod method = null;
            try
            {
                method = GetMethod(name, true, true, parameterTypes, usePortabilityResolver);
            }
            catch (SpcfClassNoSuchMethodException)
            {
            }

            if (method == null)
            {
                SpcfClass ancestor = SuperClass;
                while (ancestor != null)
                {
                    try
                    {
                        method = ((SpcfClassImpl)ancestor).GetMethod(name, true, true, parameterTypes, usePortabilityResolver);
                        return method;
                    }
                    catch (SpcfClassNoSuchMethodException)
                    {
                        // Swallow
                    }
                    ancestor = ancestor.SuperClass;
                }
            }
            else
            {
                return method;
            }

            throw new SpcfClassNoSuchMethodException(name);
        }

        /// <summary>
        /// Removes every occurrence of the indicator, wherever it appears in the name.
        /// </summary>
        private System.String RemoveFullClassNameIndicator(System.String classFullName)
        {
            return classFullName.Replace(SpcfClass.FullClassNameIndicator, "");
        }

        private System.String RemoveAssemblySimpleNameIndicator(System.String classFullName)
        {
            return classFullName.Replace(SpcfClass.AssemblySimpleNameIndicator, "");
        }

        /// <summary>
        /// Translates every class name inside a type string separately. A string that already
        /// starts with the class-name indicator is returned unchanged; otherwise one is prepended.
        /// From each indicator, the name runs to the nearest generic, array or parameter-separator
        /// character, is passed to TranslateTypeFullName and is replaced wherever it occurs. The
        /// indicators stay in place for DoGetType to strip.
        /// </summary>
        private System.String TranslateFullClassNameInTypeString(System.String fullClassName)
        {
            if (fullClassName != null && !fullClassName.StartsWith(SpcfClass.FullClassNameIndicator))
            {
                fullClassName = SpcfClass.FullClassNameIndicator + fullClassName;

                int index = fullClassName.IndexOf(SpcfClass.FullClassNameIndicator);
                while (index >= 0)
                {
                    index += SpcfClass.FullClassNameIndicator.Length;
                    // Each character of the three indicator strings counts as a delimiter, and the
                    // nearest one after the name start ends the name; with none found, the name
                    // runs to the end of the string.
                    String delimiter = SpcfClass.GenericTypeIndicator + SpcfClass.ArrayTypeIndicator +
                            SpcfClass.TypeParameterSeparatorIndicator;

                    char[] splitters = delimiter.ToCharArray();
                    int endIndex = fullClassName.Length;
                    foreach (char ch in splitters)
                    {
                        int tempIndex = fullClassName.IndexOf(ch, index);
                        if (tempIndex >= 0 && tempIndex < endIndex)
                        {
                            endIndex = tempIndex;
                        }
                    }

                    String javaName = fullClassName.Substring(index, endIndex - index);
                    String csharpName = SpcfPortabilityResolver.TranslateTypeFullName(javaName);
                    fullClassName = fullClassName.Replace(javaName, csharpName);

                    if (endIndex < fullClassName.Length)
                    {
                        // The next indicator is searched from the end of the name just handled.
                        index = (fullClassName.IndexOf(SpcfClass.FullClassNameIndicator, endIndex));
                    }
                    else
                    {
                        break;
                    }
                }
            }

            return fullClassName;
        }

        /// <summary>
        /// Exact, case-sensitive comparison with eight lowercase names.
        /// </summary>
        private static bool IsJavaPrimitiveType(String name)
        {
            String[] primitiveTypes = new String[] { "int", "short", "long", "byte", "char", "boolean", "float", "double" };
            foreach (String prim in primitiveTypes)
            {
                if (name.Equals(prim))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Recognises two array spellings of those names: "int[]", where the text before the first
        /// "[]" is tested, so "int[][]" also passes, and "[Lint;", where the text between "[L" and
        /// the final ";" is tested. A name containing "Version=" is taken as assembly-qualified and
        /// refused first.
        /// </summary>
        private static bool IsJavaPrimitiveArray(String name)
        {
            if (name.Contains("Version="))
            {
                return false;
            }
            if (name.Contains("[L") == false && name.EndsWith("[]") && name.Length > 2)
            {
                int index = name.IndexOf("[]");
                String actualName = name.Substring(0, index);
                if (IsJavaPrimitiveType(actualName))
                {
                    return true;
                }
            }

            if (name.Contains("[L") && name.EndsWith(";"))
            {
                int index = name.IndexOf("[L");
                String actualName = name.Substring((index + 2), (name.Length - index - 3));
                if (IsJavaPrimitiveType(actualName))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
