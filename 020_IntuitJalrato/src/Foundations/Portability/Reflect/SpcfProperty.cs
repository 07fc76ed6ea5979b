/*
 * Abstract handle on a reflected property. It reports whether the property can be read or written
 * and returns its accessors as SpcfMethod objects. It also reads and writes the value. Annotations
 * can be queried on the property itself or separately on its getter and setter.
 */
using System;

namespace Intuit.Jalrato.Foundations.Portability.Reflect
{
	//--------------------------------------------------------------------------
	/// <summary>
	/// Refelction support.
	/// </summary>
	//--------------------------------------------------------------------------
	internal abstract class SpcfProperty
	{
		#region Overrides of Object

		public abstract override bool Equals( object obj );

		public abstract bool CanRead();

		public abstract bool CanWrite();

		/// <summary>
		/// When includeNonPublic is false, only a public getter is expected to be returned.
		/// </summary>
		public abstract SpcfMethod GetGetMethod( bool includeNonPublic );

		public abstract SpcfMethod GetSetMethod( bool includeNonPublic );

		public abstract override int GetHashCode();

		/// <summary>
		/// Reading takes an index array, but SetValue has no index parameter, so writing works only
		/// with the plain value.
		/// </summary>
		public abstract object GetValue( object obj, object[] index );

		public abstract void SetValue( object obj, object newValue );

		public abstract override string ToString();
		#endregion Overrides of Object
  
		public abstract bool IsActualProperty();

        //methods for support of annotations
        public abstract SpcfAnnotation GetAnnotation(Type c);
        /// <summary>
        /// Getter and setter annotations are looked up separately from those on the property
        /// itself.
        /// </summary>
        public abstract SpcfAnnotation GetGetterAnnotation(Type c);
        public abstract SpcfAnnotation GetSetterAnnotation(Type c);
        public abstract bool IsAnnotationPresent(Type type);
        public abstract bool IsGetterAnnotationPresent(Type type);
        public abstract bool IsSetterAnnotationPresent(Type type);

        public abstract SpcfClass DeclaringClass { get; }
        public abstract string Name { get; }
        public abstract SpcfClass PropertyType { get; }
        public abstract string GenericType { get; }
        public abstract SpcfAnnotation[] Annotations { get; }
	}
}
