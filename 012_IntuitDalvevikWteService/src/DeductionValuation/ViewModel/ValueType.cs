/*
 * A two-level rating with explicit values High = 1 and Medium = 2, so default(ValueType) is 0 and
 * matches neither member.
 */
namespace Intuit.Dalvevik.Wte.Service.DeductionValuation.ViewModel
{
    public enum ValueType
    {
        High = 1,
        Medium = 2
    }
}
