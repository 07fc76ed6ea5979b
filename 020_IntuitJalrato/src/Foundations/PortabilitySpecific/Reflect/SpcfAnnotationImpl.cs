using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Reflect;
using System;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Reflect
{
	internal class SpcfAnnotationImpl : SpcfAnnotation
	{
		// The actual .Net thing being encapsulated
		private Attribute mEncapsulatedAnnotation;

		// only to be called internally (from SpcfMethodImpl.GetDeclaredAnnotation()
		public SpcfAnnotationImpl(Attribute a)
		{
			mEncapsulatedAnnotation = a;
		}

		// for use by framework to create instances of real subclasses
		public SpcfAnnotationImpl()
		{
		}

		/// <summary>
		/// Return SpcfClass instance of the annotation encapsulated
		/// in this object.
		/// </summary>
		/// <returns></returns>
		public override SpcfClass AnnotationType()
		{
			// This throws for an instance built without an attribute, such as one made with the
			// parameterless constructor.
			SpcfParamValidator.CheckIsNotNull(mEncapsulatedAnnotation, "encapsulated annotation");

			return new SpcfClassImpl(mEncapsulatedAnnotation.GetType());
		}


		/// <summary>
		/// Delegates to the Annotation instance
		/// even tho lint suggests this should be hand-coded
		/// </summary>
		public override Boolean Equals(Object obj)
		{
			// An empty wrapper never equals anything, not even itself, while its hash code is 0.
			if (mEncapsulatedAnnotation == null)
			{
				return false;
			}

			if (obj == null)
			{
				return false;
			}

			if (obj is SpcfAnnotationImpl)
			{
				System.Attribute theirAnnotation =
					((SpcfAnnotationImpl)obj).EncapsulatedAnnotation;

				if (theirAnnotation == null)
				{
					return false;
				}
				return mEncapsulatedAnnotation.Equals(theirAnnotation);
			}
			else if (obj is System.Attribute)
			{
				// A raw Attribute compares equal to the wrapper that holds an equal attribute, but
				// the reverse comparison goes through Attribute.Equals.
				return mEncapsulatedAnnotation.Equals((Attribute)obj);
			}
			return false;
		}

		/// <summary>
		/// Delegates to the Annotation instance
		/// </summary>
		public override int GetHashCode()
		{
			if (mEncapsulatedAnnotation == null)
			{
				return 0;
			}
			return mEncapsulatedAnnotation.GetHashCode();
		}

		/// <summary>
		/// Delegates to the Annotation instance
		/// </summary>
		public override String ToString()
		{
			if (mEncapsulatedAnnotation == null)
			{
				return "";
			}
			return mEncapsulatedAnnotation.ToString();
		}

		/// <summary>
		/// Access the annotation instance wrapped by this object. Received via
		/// <see cref="SpcfMethod.GetDeclaredAnnotation"/>.
		/// </summary>
		public override System.Attribute EncapsulatedAnnotation
		{
			get
			{
				return mEncapsulatedAnnotation;
			}
		}
	}
}
