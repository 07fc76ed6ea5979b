/*
 * Abstract handle on a reflected constructor. Implementations report modifiers, parameters,
 * generic information and annotations. Invoke takes only an argument array, because a constructor
 * needs no target instance. Equality and hashing are abstract overrides, so every implementation
 * must define both.
 */
using System;

namespace Intuit.Jalrato.Foundations.Portability.Reflect
{
	//--------------------------------------------------------------------------
	/// <summary>
	/// Refelction support.
	/// </summary>
	//--------------------------------------------------------------------------
	internal abstract class SpcfConstructor
	{
		public abstract override bool Equals( object obj );

		public abstract override int GetHashCode();

		public abstract bool IsAbstract();

		public abstract bool IsFinal();

		public abstract bool IsPrivate();

		public abstract bool IsPublic();

		public abstract bool IsStatic();

		/// <summary>
		/// Unlike SpcfMethod.Invoke, there is no object parameter. The arguments are matched
		/// against ParameterTypes.
		/// </summary>
		public abstract object Invoke( object[] args );

		public abstract override string ToString();

        public abstract bool IsGenericMethod();

        // annotations support
        public abstract SpcfAnnotation GetAnnotation(Type c);
        public abstract bool IsAnnotationPresent(Type type);
        
        public abstract SpcfClass DeclaringClass {get;}
        public abstract string Name {get;}
        public abstract SpcfClass[] ParameterTypes {get;}
        /// <summary>
        /// Generic parameter types come back as strings, while ParameterTypes yields SpcfClass
        /// objects.
        /// </summary>
        public abstract string[] GenericParameterTypes {get;}
        public abstract string[] TypeParameters {get;}
        public abstract SpcfAnnotation[] Annotations {get;}
	}
}
