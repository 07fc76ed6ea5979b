/*
 * Bit flags naming Back and Next buttons; values combine with bitwise OR.
 */
namespace Intuit.SharedServices.SupportAssistant
{
	[System.Flags]
	public enum WizardButton 
	{
		Next = 0x0002,
		Back = 0x0001,
	}
}
