using Utils;
using Xunit;

namespace Tests
{
    public class SizeUtilsTests
    {
        [Fact]
        public void SizeSuffixGivesTheUnitAndKeepsTheSign()
        {
            // 1572864 is 1.5 × 1024², so units step by 1024.
            Assert.Equal("1.5 MB", SizeUtils.SizeSuffix(1572864));
            Assert.Equal("-1.5 MB", SizeUtils.SizeSuffix(-1572864));
            Assert.Equal("0 bytes", SizeUtils.SizeSuffix(0));
        }
    }
}
