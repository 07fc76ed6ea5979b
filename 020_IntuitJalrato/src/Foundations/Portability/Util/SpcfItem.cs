/*
 * Holds a description and a SpcfDecimal amount that are checked once at construction and never
 * change afterwards. Equality and hashing are built from both values. CreateInstance builds items
 * through the platform factory instead of calling the constructor directly.
 */
using System;

using Intuit.Jalrato.Foundations;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.PortabilitySpecific.Util;

namespace Intuit.Jalrato.Foundations.Portability.Util {
	/******************************************************************************/

	/// <summary> A data class containing a description and amount.</summary>
	internal class SpcfItem {

		private const long serialVersionUID = -7932376499581255615L;
		/// <summary>
		/// Descriptions of up to 232 characters are accepted. A description of 233 or more
		/// characters throws SpcfArgumentOutOfRangeException, but only after the null-or-blank
		/// check and the amount null check have passed.
		/// </summary>
		public static readonly int MaxDescriptionLength = 232;
		
		private string mDescription = null;
		private SpcfDecimal mAmount = null;

		public SpcfItem(string description, SpcfDecimal amount) {
			Init(description, amount);
		}
		
		private void Init(string description, SpcfDecimal amount) {
			SpcfParamValidator.CheckIsNotNullOrBlankString(description, "description");
			SpcfParamValidator.CheckIsNotNull(amount, "amount");
			if (description.Length > MaxDescriptionLength) {
				throw new SpcfArgumentOutOfRangeException("description", description);
			}
			this.mDescription = description;
			this.mAmount = amount;
		}
		
		public override bool Equals(object o) {
			if ((o != null) && (o is SpcfItem)) {
				SpcfItem item = (SpcfItem) o;
				// This reads the other item through its virtual Description and Amount properties,
				// so a subclass that overrides them changes the comparison.
				return ((this.mDescription.Equals(item.Description)) && (this.mAmount.Equals(item.Amount)));
			} else {
				return false;
			}
		}
		
		public override int GetHashCode() {
			// The sum of the two hash codes wraps on int overflow in the default unchecked
			// context. Items that are equal under Equals get the same hash, as long as SpcfDecimal
			// keeps its own Equals and GetHashCode contract.
			return this.mDescription.GetHashCode() + this.mAmount.GetHashCode();
		}
		
		public static SpcfItem CreateInstance(string description, SpcfDecimal amount) {
			return SpcfFactory.Instance.CreateItem(description, amount);
		}

		public virtual string Description {
			get {
				return mDescription;
			}
			
		}
		
		public virtual SpcfDecimal Amount {
			get {
				return mAmount;
			}
			
		}
	}
}
