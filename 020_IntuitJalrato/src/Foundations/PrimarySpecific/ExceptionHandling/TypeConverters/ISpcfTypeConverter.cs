/*
 * Converts a string value into an object, given the source type it is tried against.
 */
namespace Intuit.Jalrato.Foundations.PrimarySpecific.ExceptionHandling.TypeConverters {
    using System;

    internal interface ISpcfTypeConverter {
        object TryConvertFrom(Type sourceType, string sourceValue);
    }
}
