/*
 * Translates Java-style type and method names into .NET names. DoTranslateTypeFullName first
 * strips any array marking, either the "[L...;" form or a trailing "[]" suffix. It then looks the
 * bare name up in the shared static commonTypeMap and, if that fails, applies rules based on the
 * first character and the "com." prefix. Finally it re-appends the array brackets. Names that no
 * rule covers come back unchanged, and DoTranslateMethodName only upper-cases the first character.
 */
using System;
using System.Collections;
using System.Text;
using Intuit.Jalrato.Foundations;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Reflect;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Reflect
{
	class SpcfPortabilityResolverImpl : SpcfPortabilityResolver
	{
		public SpcfPortabilityResolverImpl()
		{
		}
		
		// The DoTranslate methods look up the primitive type names (and
		// qualified type names) in commonTypeMap.
		//   o For input names not in the mapping, the name is returned as is
		//     or, for reverse-domain names, converted to a capitalized namespace.
		//   o For input names in the mapping, return the mapped type name.

        protected override string DoTranslateMethodName(string name) {
		    // Upper-cases only the first character, so "getName" becomes "GetName". Null and empty
		    // names are returned untouched, which also keeps Substring from failing on them.
		    return (name == null || name.Length < 1)
		            ? name : name.Substring(0 , 1).ToUpper() + name.Substring(1);
		}

        protected override String DoTranslateTypeFullName(String name)
        {
            SpcfParamValidator.CheckIsNotNull(name, "type full name");

            String baseName = name;
            // Holds the array brackets peeled off the input so the last line can re-append them to
            // the translated element name.
            String parameterizeFix = "";

            // If output from an Array getClass().getName() --
            // "[Lcom.example.model.Book;" -- handle it.
            if ( name.Contains("[L") && name.EndsWith(";"))
            {
                // Counts the '[' characters in front of "[L" so that each one becomes a "[]". For
                // "[[Lcom.foo.Item;", lBraceIdx is 1 and lIdx is 0, so the loop runs twice and
                // gives "[][]".
                int lBraceIdx = name.IndexOf("[L");
                int lIdx = name.IndexOf("[");
                for ( int i = 0 ; i <= ( lBraceIdx - lIdx ) ; i++ )
                {
                    parameterizeFix += "[]";
                }
                // Drops the "[L" marker and the trailing ';'. The length is the total minus the
                // leading brackets, the 'L' and the ';', so the example above yields
                // "com.foo.Item".
                baseName = name.Substring( lBraceIdx + 2,name.Length - lBraceIdx - 3);
                // A primitive element type returns the whole input as given and skips the map.
                if ( IsJavaPrimitiveType(baseName) )
                {
                    return name;
                }
            }
            else if ( !name.Contains("[L") && name.EndsWith("[]") && name.Length > 2 )
            {
                //Handle the scenrio when the type name passed is Customer[]
                int lBraceIdx = name.IndexOf("[]");
                // Everything from the first "[]" to the end is kept as the suffix. So
                // "java.lang.String[][]" splits into "java.lang.String" and "[][]" and comes back
                // as "System.String[][]". The Length > 2 test above leaves a bare "[]" to the
                // final fallback, which returns it unchanged.
                parameterizeFix = name.Substring(lBraceIdx,name.Length - lBraceIdx);
                baseName = name.Substring(0,lBraceIdx);
                // Primitive arrays such as "int[]" are returned as given, whereas a bare "int" is
                // mapped to "System.Int32" by the lookup below.
                if ( IsJavaPrimitiveType(baseName) )
                {
                    return name;
                }
            }

            // The Hashtable indexer yields null for a missing key, and that null is what sends a
            // name into the fallback rules. Because the map also holds .NET names mapped to
            // themselves, an already translated name passes straight through.
            String fullTypeName = (String)commonTypeMap[baseName];
            if (fullTypeName == null)
            {
                // Check if it's a Java-type capitalized class name.
                if ((baseName.Length > 0) && Char.IsUpper(baseName, 0))
                {
                    // A name starting with a capital letter, such as "Customer", is treated as
                    // already usable and kept.
                    fullTypeName = baseName;
                }

                // Reverse-domain package names are lowercase, so they are
                // converted to a capitalized namespace.
                else if (baseName.StartsWith("com."))
                {
                    // Find the last idx before the misc package/class name
                    int classIndex = baseName.LastIndexOf(".");

                    // Get the misc package/class name
                    String cName = baseName.Substring(classIndex + 1);

                    // Get the qualified name before the *misc*
                    String qualifiedToObject = baseName.Substring(0, classIndex);

                    // Capitalize each package name, dropping the leading "com"
                    String[] qNames = qualifiedToObject.Split('.');
                    StringBuilder sBuilder = new StringBuilder();
                    // Starting at index 1 drops the leading "com" segment and capitalizes the
                    // rest. "com.foo.bar.Item" becomes "Foo.Bar.Item", and "com.Foo", which has no
                    // middle segments, becomes just "Foo".
                    for (int i = 1; i < qNames.Length; i++)
                    {
                        String s = qNames[i].Substring(0, 1).ToUpper() + qNames[i].Substring(1);
                        sBuilder = sBuilder.Append(s + ".");
                    }

                    // Get the final name
                    fullTypeName = sBuilder.ToString() + cName;
                }
                else if ((baseName.Length > 0) && Char.IsLower(baseName, 0) && !baseName.StartsWith("com."))
                {
                    // Other lowercase-led names, such as "java.util.List", are kept as given.
                    // Names starting with neither a lowercase nor an uppercase letter leave
                    // fullTypeName null.
                    fullTypeName = baseName;
                }
            }
            // The brackets are added back only to a translated name. An untranslated name returns
            // the original input, which still carries its brackets.
            return (fullTypeName == null) ? name : fullTypeName + parameterizeFix;
        }
		/// <summary>
		/// Built once when the type is initialized and shared by every instance and subclass
		/// through this protected static field.
		/// </summary>
		protected static Hashtable commonTypeMap = CreateCommonTypeMap();

		
		/// <summary>
		/// Keys are Java wrapper and exception names, the same .NET names mapped onto themselves,
		/// and Java primitive keywords, and lookups are case-sensitive. Hashtable.Add throws on a
		/// repeated key, so a duplicate entry here would make the type initializer fail.
		/// </summary>
		private static Hashtable CreateCommonTypeMap()
		{
			Hashtable map = new Hashtable();

			map.Add("java.lang.String",     "System.String");
			map.Add("java.lang.Byte",       "System.SByte");
			map.Add("java.lang.Short",      "System.Int16");
			map.Add("java.lang.Integer",    "System.Int32");
			map.Add("java.lang.Long",       "System.Int64");
			map.Add("java.lang.Float",      "System.Single");
			map.Add("java.lang.Double",     "System.Double");
			map.Add("java.lang.Character",  "System.Char");
			map.Add("java.lang.Boolean",    "System.Boolean");
			map.Add("java.lang.Exception",  "System.Exception");
			map.Add("java.lang.Object",     "System.Object");
			map.Add("java.lang.Throwable",	"System.Exception");
			map.Add("java.lang.Class",      "System.Type");
			map.Add("java.lang.ArithmeticException", "System.ArithmeticException");
			map.Add("java.lang.NullPointerException", "System.NullReferenceException");
			map.Add("java.lang.ClassCastException", "System.InvalidCastException");
			map.Add("java.lang.IndexOutOfBoundsException", "System.IndexOutOfRangeException");
			map.Add("java.lang.ArrayStoreException", "System.ArrayTypeMismatchException");
			map.Add("junit.framework.Assert", "Nunit.Framework.Assert");

			map.Add("System.String",     "System.String");
			map.Add("System.SByte",       "System.SByte");
			map.Add("System.Int16",      "System.Int16");
			map.Add("System.Int32",    "System.Int32");
			map.Add("System.Int64",       "System.Int64");
			map.Add("System.Single",      "System.Single");
			map.Add("System.Double",     "System.Double");
			map.Add("System.Char",  "System.Char");
			map.Add("System.Boolean",    "System.Boolean");
			map.Add("System.Exception",  "System.Exception");
			map.Add("System.object",     "System.object");
			map.Add("System.Type",      "System.Type");
			map.Add("System.ArithmeticException", "System.ArithmeticException");
			map.Add("System.NullReferenceException", "System.NullReferenceException");
			map.Add("System.InvalidCastException", "System.InvalidCastException");
			map.Add("System.IndexOutOfRangeException", "System.IndexOutOfRangeException");
			map.Add("System.ArrayTypeMismatchException", "System.ArrayTypeMismatchException");
			map.Add("Nunit.Framework.Assert", "Nunit.Framework.Assert");

			// Primitive keywords map to the same .NET types as their wrapper classes, so "int" and
			// "java.lang.Integer" both give System.Int32.
			map.Add("byte",    "System.SByte"); 
			map.Add("short",   "System.Int16");
			map.Add("int",     "System.Int32");
			map.Add("long",    "System.Int64");
			map.Add("float",   "System.Single");
			map.Add("double",  "System.Double");
			map.Add("char",    "System.Char");
			map.Add("boolean", "System.Boolean");
			
			return map;
		}
        
        private static bool IsJavaPrimitiveType(String name)
        {
            // Exact, case-sensitive match against the eight primitive keywords. It is used only by
            // the two array branches, to leave primitive arrays untranslated.
            String[] types = new String[8] { "int", "short", "long", "byte", "char", "boolean", "float", "double" };
            foreach (String type in types)
            {
                if (name.Equals(type))
                    return true;
            }
            return false;
        }
    }
}
