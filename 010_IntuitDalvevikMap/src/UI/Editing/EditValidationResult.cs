/*
 * Validation outcomes; kEVRValid is 0, so default(EditValidationResult) reads as valid.
 */
namespace Intuit.Dalvevik.Map.UI.Editing
{
    public enum EditValidationResult
    {
        kEVRValid,
        kEVRCantRepresent,
        kEVRTooSmall,
        kEVRTooBig,
        kEVRIncompleteData,
        kEVRBadDate,
        kEVRBadSSN,
        kEVRBadEIN,
        kEVRBadEFChars,
        kEVRBadEFLength,
        kEVRBadCreditCard
    }
}
