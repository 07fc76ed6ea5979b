using Intuit.Dalvevik.Wte.Kernel;
using Xunit;

namespace Tests.Kernel
{
    public class EncryptionTests
    {
        // MD5("abc") = 90 01 50 98 3c d2 4f b0 d6 96 3f 7d 28 e1 7f 72, written in decimal.
        [Fact]
        public void IdsHashToTheStoredForms()
        {
            Assert.Equal("144-1-80-152-60-210-79-176-214-150-63-125-40-225-127-114", Encryption.HashInput("abc"));
            Assert.Equal("BA7816BF8F01CFEA414140DE5DAE2223B00361A396177A9CB410FF61F20015AD", Encryption.SHA256Hashing("a-bc"));
        }
    }
}
