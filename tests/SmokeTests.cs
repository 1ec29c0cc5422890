/*
 * Checks that Communication.Transparent turns 16 ASCII hex characters into the 8 bytes they spell,
 * and that SecureASCII turns those bytes back into the same ASCII text.
 */
using Xunit;
using gridmodule_configtool.SML_Communication;

namespace gridmodule_configtool.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void TransparentAndSecureASCIIRoundTrip()
        {
            var hex = System.Text.Encoding.ASCII.GetBytes("1B1B1B1B01010101");
            var bytes = Communication.Transparent(new System.Collections.Generic.List<byte>(hex));
            Assert.Equal(new byte[] { 0x1B, 0x1B, 0x1B, 0x1B, 1, 1, 1, 1 }, bytes.ToArray());
            Assert.Equal(hex, Communication.SecureASCII(bytes).ToArray());
        }
    }
}
