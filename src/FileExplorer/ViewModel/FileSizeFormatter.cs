/*
 * Divides by 1024 while the rounded quotient stays at least 1, then truncates to two decimals: 512
 * stays '512 Bytes', and 600 becomes '0.58 KB'.
 */
using System;

namespace WPFUserControlLibrary.FileExplorer.ViewModel
{
    public static class FileSizeFormatter
    {
        private static readonly string[] suffixes =
            {"Bytes", "KB", "MB", "GB", "TB", "PB"};

        public static string FormatSize(Int64 bytes)
        {
            var counter = 0;
            decimal number = bytes;
            while (Math.Round(number / 1024) >= 1)
            {
                number = number / 1024;
                counter++;
            }
            return $"{Math.Floor(number * 100) / 100} {suffixes[counter]}";
        }
    }
}
