/*
 * Lists three deflate compression strategies as an internal enumeration, with implicit values 0, 1
 * and 2 in the order declared.
 */
namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Io.Zip.ThirdParty.Zip.Compression {
    internal enum DeflateStrategy {
        Default,
        Filtered,
        HuffmanOnly,
    }
}
