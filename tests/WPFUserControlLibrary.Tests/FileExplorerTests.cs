/*
 * Checks FileSizeFormatter.FormatSize. 500 stays in Bytes, larger sizes move to KB or MB, and
 * results keep at most two decimals, cut off rather than rounded.
 */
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
            Assert.Equal("5 MB", FileSizeFormatter.FormatSize(5 * 1024 * 1024));
        }
    }
}
