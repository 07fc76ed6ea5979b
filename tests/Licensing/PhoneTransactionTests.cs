/*
 * Covers the phone-activation helpers. IsEnablementCodeValid needs an embedded hash-table resource
 * and throws MissingManifestResourceException without it. EnablementResponseParser splits a phone
 * response string into a validation code, a compression factor and a bit field.
 */
using System.Resources;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.PhoneTransaction;
using Xunit;

namespace Tests.Licensing
{
    public class PhoneTransactionTests
    {
        [Fact]
        public void PhoneCodesCannotBeCheckedWithoutTheHashTable()
        {
            Assert.Throws<MissingManifestResourceException>(() =>
                new PhoneTransactionManager().IsEnablementCodeValid("102400000000001", "160001", null, "123456"));
        }

        [Fact]
        public void PhoneResponseIsReadFromBase36()
        {
            // "00ZZ" is 35 * 36 + 35, the compression factor is 1, the bit field A (1010) is held
            // lowest bit first.
            EnablementResponseParser parsed = new EnablementResponseParser("00ZZ1A");
            // 35 × 36 + 35 = 1295, given zero-padded to six digits.
            Assert.Equal("001295", parsed.ValidationCode);
            Assert.Equal("1", parsed.CompressionFactor);
            Assert.Equal("0101", parsed.BitField_AsString);

            // With a bit field of 0, the string is empty rather than "0000".
            Assert.Equal("", new EnablementResponseParser("00ZZ10").BitField_AsString);
        }
    }
}
