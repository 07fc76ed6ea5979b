/*
 * Abstract handle on a reflected method. Implementations report modifiers, parameter and return
 * types in both SpcfClass and string generic forms, and annotations. Invoke runs the method on a
 * given target with an argument array. IsPropertyAccessor marks getter and setter methods, which
 * SpcfProperty also hands out.
 */
using System;

namespace Intuit.Jalrato.Foundations.Portability.Reflect
{
	//--------------------------------------------------------------------------
	/// <summary>
	/// Abstract for Reflection API methods.
	/// </summary>
	//--------------------------------------------------------------------------
	internal abstract class SpcfMethod
	{
		public abstract SpcfClass[] ParameterTypes { get; }

		public abstract override bool Equals( object obj );

		public abstract override int GetHashCode();

		public abstract bool IsAbstract();

		public abstract bool IsFinal();

		public abstract bool IsPrivate();

		public abstract bool IsPublic();

		public abstract bool IsStatic();

		/// <summary>
		/// obj is the target instance, and args are matched in order to ParameterTypes.
		/// </summary>
		public abstract object Invoke( object obj, object[] args );

		public abstract override string ToString();

		public abstract bool IsGenericMethod();

		/// <summary>
		/// Distinguishes accessor methods from ordinary ones. SpcfProperty.GetGetMethod and
		/// GetSetMethod return methods of this type.
		/// </summary>
		public abstract bool IsPropertyAccessor();

        //methods for support of annotations
        public abstract SpcfAnnotation GetAnnotation(Type c);
        public abstract bool IsAnnotationPresent(Type type);

        public abstract SpcfClass DeclaringClass { get; }
        public abstract string Name { get; }
        public abstract SpcfClass ReturnType { get; }
        public abstract string GenericReturnType { get; }
        public abstract string[] GenericParameterTypes { get; }
        public abstract string[] TypeParameters { get; }
        public abstract SpcfAnnotation[] Annotations { get; }

	}
}
