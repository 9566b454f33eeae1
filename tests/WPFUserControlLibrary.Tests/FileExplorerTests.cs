using WPFUserControlLibrary.FileExplorer.ViewModel;
using Xunit;

namespace WPFUserControlLibrary.Tests
{
    public class FileExplorerTests
    {
        [Fact]
        public void FileSizeFormatterPicksTheUnitAndTruncatesToTwoDecimals()
        {
            Assert.Equal("500 Bytes", FileSizeFormatter.FormatSize(500));
            // 1600 / 1024 = 1.5625, truncated, not rounded.
            Assert.Equal($"{1.56m} KB", FileSizeFormatter.FormatSize(1600));
            // Past 512 bytes the next unit is taken: 600 / 1024 = 0.5859.
            Assert.Equal($"{0.58m} KB", FileSizeFormatter.FormatSize(600));
            Assert.Equal("5 MB", FileSizeFormatter.FormatSize(5 * 1024 * 1024));
        }
    }
}
