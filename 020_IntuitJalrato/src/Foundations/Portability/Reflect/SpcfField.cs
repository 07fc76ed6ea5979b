/*
 * Abstract handle on a reflected field. It covers reading and writing the value on a given object,
 * the modifier checks, annotation lookup, and the declared and generic type. Equals and
 * GetHashCode must be supplied by each implementation.
 */
using System;


namespace Intuit.Jalrato.Foundations.Portability.Reflect
{
	//--------------------------------------------------------------------------
	/// <summary>
	/// Refelction support.
	/// </summary>
	//--------------------------------------------------------------------------
	internal abstract class SpcfField
	{
		#region Overrides of Object

		public abstract override bool Equals( object obj );

		public abstract override int GetHashCode();

		#endregion Overrides of Object

		/// <summary>
		/// obj is the instance whose field value is read. Its handling for static fields is up to
		/// the implementation.
		/// </summary>
		public abstract object GetValue( object obj );

		public abstract bool IsFinal();

		public abstract bool IsPrivate();

		public abstract bool IsPublic();

		public abstract bool IsStatic();

		public abstract void SetValue( object obj, object newValue );

		public abstract override string ToString();

        public abstract SpcfAnnotation GetAnnotation(Type c);
        public abstract bool IsAnnotationPresent(Type type);

        public abstract SpcfClass DeclaringClass { get; }
        public abstract SpcfClass FieldType { get; }
        public abstract string Name { get; }
        /// <summary>
        /// A string form of the generic type, kept apart from FieldType, which is an SpcfClass.
        /// </summary>
        public abstract string GenericType { get; }
        public abstract SpcfAnnotation[] Annotations { get; }
	}
}
