/*
 * Adapts a reflected .NET property to the SpcfProperty abstraction. Most members first check that
 * a PropertyInfo is wrapped and then forward to it. Returned types and accessors are wrapped in
 * SpcfClassImpl and SpcfMethodImpl, and reflection exceptions are turned into Spcf exceptions.
 * Annotation lookups build SpcfAnnotationImpl objects from the custom attributes of the property
 * or of its accessors and search them for an exact type match. ToGenericName rewrites reflection's
 * generic type names into angle-bracket form.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Intuit.Jalrato.Foundations;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Reflect;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Reflect
{
	class SpcfPropertyImpl : SpcfProperty
	{
		/// <summary>
		/// Null only when the parameterless constructor is used. In that case members guarded by
		/// CheckIsNotNull fail, while ToString, GetHashCode and Equals give an empty string, 0 and
		/// false.
		/// </summary>
		private PropertyInfo mEncapsulatedProperty;
		/// <summary>
		/// Starts true, and nothing in this class changes it. It is protected so that a subclass
		/// can report otherwise through IsActualProperty.
		/// </summary>
		protected bool mIsActualProperty = true;
		
		public SpcfPropertyImpl()
		{
			this.mEncapsulatedProperty = null;
		}
		
		public SpcfPropertyImpl(PropertyInfo p)
		{
			this.mEncapsulatedProperty = p;
		}

		public override bool IsActualProperty()
		{
			return mIsActualProperty;
		}

		public override bool CanRead()
		{
			SpcfParamValidator.CheckIsNotNull(mEncapsulatedProperty, "encapsulated property");
			return mEncapsulatedProperty.CanRead;
		}

		public override bool CanWrite()
		{
			SpcfParamValidator.CheckIsNotNull(mEncapsulatedProperty, "encapsulated property");
			return mEncapsulatedProperty.CanWrite;
		}

		/// <summary>
		/// index carries the arguments of an indexed property and is null for an ordinary one.
		/// </summary>
		public override object GetValue(object obj, object[] index)
		{
			SpcfParamValidator.CheckIsNotNull(mEncapsulatedProperty, "encapsulated property");
			try
			{
				return mEncapsulatedProperty.GetValue(obj, index);
			}
			catch (TargetException ex)
			{
				// Raised, for instance, when obj is null for an instance property or is not of the
				// declaring type.
				throw new SpcfIllegalArgumentException(ex);
			}
			catch (ArgumentException ex)
			{
				// A missing getter is told apart from other argument errors only by the text of
				// the framework's message. An ArgumentException worded any other way becomes
				// SpcfIllegalArgumentException.
				if (ex.Message.Contains("Property Get method was not found"))
				{
					throw new SpcfClassNoSuchMethodException(ex);
				}
				else
				{
					throw new SpcfIllegalArgumentException(ex);
				}
			}
		}

		public override void SetValue(object obj, object newValue)
		{
			SpcfParamValidator.CheckIsNotNull(mEncapsulatedProperty, "encapsulated property");
			try
			{
				// Passing a null index means only non-indexed properties can be set through this
				// method.
				mEncapsulatedProperty.SetValue(obj, newValue, null);
			}
			catch (TargetException ex)
			{
				throw new SpcfIllegalArgumentException(ex);
			}
			catch (ArgumentException ex)
			{
				// As in GetValue, a missing setter is recognised by message text, though the text
				// matched here differs from the getter's.
				if (ex.Message.Contains("Property set method not found"))
				{
					throw new SpcfClassNoSuchMethodException(ex);
				}
				else
				{
					throw new SpcfIllegalArgumentException(ex);
				}
			}
		}

		public override string ToString()
		{
			if (this.mEncapsulatedProperty == null)
			{
				return "";
			}
			else
			{
				return this.mEncapsulatedProperty.ToString();
			}
		}
		
		public override SpcfClass DeclaringClass
		{
			get
			{
				SpcfParamValidator.CheckIsNotNull(mEncapsulatedProperty, "encapsulated property");
				// A new wrapper is built on every call, and the same holds for PropertyType.
				return new SpcfClassImpl(mEncapsulatedProperty.DeclaringType);
			}
		}

		public override string Name
		{
			get
			{
				SpcfParamValidator.CheckIsNotNull(mEncapsulatedProperty, "encapsulated property");
				return mEncapsulatedProperty.Name;
			}
		}

		public override int GetHashCode()
		{
			if (mEncapsulatedProperty == null)
			{
				return 0;
			}
			return mEncapsulatedProperty.GetHashCode();
		}
		
		public override SpcfClass PropertyType
		{
			get
			{
				SpcfParamValidator.CheckIsNotNull(mEncapsulatedProperty, "encapsulated property");
				return new SpcfClassImpl(mEncapsulatedProperty.PropertyType);
			}
		} // type

        /// <summary>
        /// Equality is that of the wrapped PropertyInfo objects. An instance without one equals
        /// nothing, itself included, and instances of other SpcfProperty implementations never
        /// compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            // if encapsulated property is null,
            // return false 
            if (mEncapsulatedProperty == null)
            {
                return false;
            }

            // input obj is null
            if (obj == null)
            {
                return false;
            }

            // obj is a specific impl
            if (obj is SpcfPropertyImpl)
            {
                PropertyInfo p = ((SpcfPropertyImpl)obj).ToSpecific();

                // obj is null, cannot compare,
                // return false
                if (p == null)
                {
                    return false;
                }
                else
                {
                    return mEncapsulatedProperty.Equals(p);
                }
            }
            // not the specfic type
            else
            {
                return false;
            }
        } // Equals
		
		public PropertyInfo ToSpecific()
		{
			return mEncapsulatedProperty;
		}

		public override string GenericType
		{
			get
			{
				SpcfParamValidator.CheckIsNotNull(mEncapsulatedProperty, "encapsulated Property");
                // Reflection writes generic types as
                // "System.Collections.Generic.List`1[System.String]". The helper below rewrites
                // that to "System.Collections.Generic.List<System.String>", including nested
                // generic arguments and array element types.
                return ToGenericName(mEncapsulatedProperty.PropertyType);
			}
		} // getGenericType

		/// <summary>
		/// Arrays recurse on the element type and append one comma per extra dimension. So int[,]
		/// gives "System.Int32[,]", int[][] gives "System.Int32[][]" and List&lt;int&gt;[] gives
		/// "System.Collections.Generic.List&lt;System.Int32&gt;[]".
		/// </summary>
		internal static string ToGenericName(Type t)
		{
			if (t.IsArray)
			{
				return ToGenericName(t.GetElementType()) + "[" + new string(',', t.GetArrayRank() - 1) + "]";
			}
			string rType = t.ToString();
			int tickIndex = rType.IndexOf("`"); // Because Reflect messes it up
			// Names without a backtick, and types that are not generic, are returned exactly as
			// ToString gives them.
			if (tickIndex == -1 || !t.IsGenericType)
			{
				return rType;
			}
			// Each type argument is converted recursively, and everything from the first backtick
			// on is replaced by the bracketed list. So Dictionary<string, List<int>> becomes
			// "System.Collections.Generic.Dictionary<System.String,System.Collections.Generic.List<System.Int32>>".
			Type[] args = t.GetGenericArguments();
			string[] names = new string[args.Length];
			for (int i = 0; i < args.Length; i++)
			{
				names[i] = ToGenericName(args[i]);
			}
			return rType.Substring(0, tickIndex) + "<" + string.Join(",", names) + ">";
		}

		/// <summary>
		/// nonPublic true also returns a non-public accessor. Null comes back when there is no
		/// accessor of the requested visibility.
		/// </summary>
		public override SpcfMethod GetGetMethod(bool nonPublic)
		{
			SpcfParamValidator.CheckIsNotNull(mEncapsulatedProperty, "encapsulated property");
			MethodInfo m = mEncapsulatedProperty.GetGetMethod(nonPublic);
			SpcfMethod method;
			if (m != null)
			{
				method = new SpcfMethodImpl(m);
			}
			else
			{
				method = null;
			}
			return method;
		} // getReadMethod

		public override SpcfMethod GetSetMethod(bool nonPublic)
		{
			SpcfParamValidator.CheckIsNotNull(mEncapsulatedProperty, "encapsulated property");
			MethodInfo m = mEncapsulatedProperty.GetSetMethod(nonPublic);
			SpcfMethod method;
			if (m != null)
			{
				method = new SpcfMethodImpl(m);
			}
			else
			{
				method = null;
			}
			return method;
		} // getWriteMethod

		/// <summary>
		/// Annotations is rebuilt on each call, and the first attribute whose type equals the
		/// argument exactly wins. Subclasses of the requested attribute type therefore do not
		/// match.
		/// </summary>
		public override SpcfAnnotation GetAnnotation(Type type)
		{
			SpcfParamValidator.CheckIsNotNull(mEncapsulatedProperty, "encapsulated property");
			SpcfParamValidator.CheckIsNotNull(type, "type");
			SpcfAnnotation[] annotations = Annotations;
			foreach (SpcfAnnotation annotation in annotations)
			{
				if (annotation.AnnotationType().Equals(type))
				{
					return annotation;
				}
			} // foreach anno

			return null;
		} // getAnnotation

		public override SpcfAnnotation GetGetterAnnotation(Type type)
		{
			SpcfParamValidator.CheckIsNotNull(mEncapsulatedProperty, "encapsulated property");
			SpcfParamValidator.CheckIsNotNull(type, "type");
			// Passes true so that attributes on a non-public getter are found too. A property
			// without a getter yields null.
			SpcfMethod method = GetGetMethod(true);
			if (method == null)
			{
				return null;
			}
			else
			{
				SpcfAnnotation[] annotations = method.Annotations;
				foreach (SpcfAnnotation annotation in annotations)
				{
					if (annotation.AnnotationType().Equals(type))
					{
						return annotation;
					}
				} // foreach anno
			} // method GET

			return null;
		} // getGetterAnnotation

		public override SpcfAnnotation GetSetterAnnotation(Type type)
		{
			SpcfParamValidator.CheckIsNotNull(mEncapsulatedProperty, "encapsulated property");
			SpcfParamValidator.CheckIsNotNull(type, "type");
			// Mirrors GetGetterAnnotation and likewise includes a non-public setter.
			SpcfMethod method = GetSetMethod(true);
			if (method == null)
			{
				return null;
			}
			else
			{
				SpcfAnnotation[] annotations = method.Annotations;
				foreach (SpcfAnnotation annotation in annotations)
				{
					if (annotation.AnnotationType().Equals(type))
					{
						return annotation;
					}
				} // foreach anno
			} // method SET

			return null;
		} // getSetterAnnotation

		public override bool IsAnnotationPresent(Type type)
		{
			SpcfParamValidator.CheckIsNotNull(mEncapsulatedProperty, "encapsulated property");
			SpcfParamValidator.CheckIsNotNull(type, "type");
			if (GetAnnotation(type) == null)
			{
				return false;
			}
			else
			{
				return true;
			}
		} // isAnnotationPresent

		public override bool IsGetterAnnotationPresent(Type type)
		{
			SpcfParamValidator.CheckIsNotNull(mEncapsulatedProperty, "encapsulated property");
			SpcfParamValidator.CheckIsNotNull(type, "type");
			if (GetGetterAnnotation(type) == null)
			{
				return false;
			}
			else
			{
				return true;
			}
		} // isGetterAnnotationPresent

		public override bool IsSetterAnnotationPresent(Type type)
		{
			SpcfParamValidator.CheckIsNotNull(mEncapsulatedProperty, "encapsulated property");
			SpcfParamValidator.CheckIsNotNull(type, "type");
			if (GetSetterAnnotation(type) == null)
			{
				return false;
			}
			else
			{
				return true;
			}
		} // isSetterAnnotationPresent

		public override SpcfAnnotation[] Annotations
		{
			get
			{
				SpcfParamValidator.CheckIsNotNull(mEncapsulatedProperty, "encapsulated property");
				object[] attributes = mEncapsulatedProperty.GetCustomAttributes(true);
				// Holds one entry per attribute, in the order reflection returns them, and is
				// empty when there are none.
				SpcfAnnotation[] annotations = new SpcfAnnotation[attributes.Length];
				for (int i = 0; i < attributes.Length; i++)
				{
					annotations[i] = new SpcfAnnotationImpl((Attribute)attributes[i]);
				} // for all anno
				return annotations;
			} // Annotations
		}
		
		/// <summary>
		/// Matches when any listed property has the same name (ordinal, case-sensitive) and an
		/// equal PropertyType; a null or empty list gives false. PropertyType builds fresh
		/// SpcfClassImpl wrappers on each side, so the type test depends on that class's Equals.
		/// </summary>
		public bool MatchesNameAndType(List<SpcfProperty> propertyList)
		{
			if (propertyList == null)
			{
				return false;
			}                        	
        	foreach (SpcfProperty p in propertyList)
			{
    			if(this.Name.Equals(p.Name) && this.PropertyType.Equals(p.PropertyType))
    			{
    				return true;
				}
			}
			return false;
		}
	}
}
