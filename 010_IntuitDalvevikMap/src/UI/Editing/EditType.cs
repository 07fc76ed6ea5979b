/*
 * Edit kinds with implicit values 0–8; inserting a member shifts the values that follow.
 */
namespace Intuit.Dalvevik.Map.UI.Editing
{
		public enum EditType 
		{ 
				SimpleText, 
				Numeric, 
				SimpleMask,
				Date,
				CreditCard,
				Unknown,
				Currency,
				Number,
				SSN
		}
}
