/*
 * Abstract view of one annotation on a reflected member. Implementations must supply equality,
 * hashing and text, report the annotation's type as an SpcfClass, and expose a .NET Attribute
 * through EncapsulatedAnnotation.
 */
using System;


namespace Intuit.Jalrato.Foundations.Portability.Reflect
{
	//--------------------------------------------------------------------------
	/// <summary>
	/// Refelction support.
	/// </summary>
	//--------------------------------------------------------------------------
    internal abstract class SpcfAnnotation
    {
        public abstract SpcfClass AnnotationType();
        public abstract override bool Equals( object obj );

        public abstract override int GetHashCode();
        public abstract override string ToString();

        public abstract Attribute EncapsulatedAnnotation { get; }
    }
}
