using System;
using Settings;
using Xunit;

namespace Tests
{
    public class CommonSettingsTests
    {
        [Fact]
        public void GrabbedFileNamesAreFixedWidthAndSortByTime()
        {
            // Both times sit at a month boundary. With fixed width, ordinal order is time order.
            string earlier = new DateTime(2026, 9, 30, 23, 59, 59, 999).ToString(CommonSettings.GrabbedFileNameFormat);
            string later = new DateTime(2026, 10, 1, 0, 0, 0, 5).ToString(CommonSettings.GrabbedFileNameFormat);

            Assert.Equal(23, earlier.Length);
            Assert.Equal(23, later.Length);
            Assert.True(string.CompareOrdinal(earlier, later) < 0);
            // There are no path separators or colons, so the text is usable as a file name.
            Assert.Equal(-1, later.IndexOfAny(new[] { ':', '/', '\\' }));
        }
    }
}
