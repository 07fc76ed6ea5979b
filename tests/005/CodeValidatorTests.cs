using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements;
using Xunit;

namespace Tests.Licensing
{
    public class CodeValidatorTests
    {
        // 3 * 16 + (3 % 16) = 51: random part 3, checksum 3 over four bits.
        [Fact]
        public void CheckDigitsOfACodeAreVerified()
        {
            var validator = new CodeValidator(4);
            Assert.True(validator.ValidateCode("51"));
            Assert.False(validator.ValidateCode("52"));
        }
    }
}
