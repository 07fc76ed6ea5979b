/*
 * Bit flags for a zip entry's general-purpose flag field. Because of the Flags attribute, values
 * combine with bitwise OR and are tested with AND.
 */
namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Io.Zip.ThirdParty.Zip {
    using System;

    [Flags]
    internal enum GeneralBitFlags {
        
        Encrypted = 1 << 0,
        
        /// <summary>
        /// Covers bits 1 and 2 together (2 + 4 = 6), so it works as a two-bit mask rather than a
        /// single flag.
        /// </summary>
        Method = (1 << 2) + (1 << 1),
        Descriptor = 1 << 3,

        Reserved = 1 << 4,
        Patched = 1 << 5,
        
        StrongEncryption = 1 << 6,
        
        EnhancedCompress = 1 << 12,
        
        HeaderMasked = 1 << 13,
    }
}
