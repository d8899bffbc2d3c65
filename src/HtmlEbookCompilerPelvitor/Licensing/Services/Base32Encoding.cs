/*
 * Turns bytes into base 32 text five bits at a time, taking each character from
 * StringTable.Base32Alphabet; ComputerCodeService uses it to shorten a hash into a readable code.
 */
using System;
using System.Text;
using Strings;

namespace HtmlEbookCompilerPelvitor.Licensing.Services
{
    public static class Base32Encoding
    {
        private const string Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";

        public static string Encode(byte[] data)
        {
            // Null and empty input give an empty string rather than an exception.
            if (data == null || data.Length == 0)
            {
                return string.Empty;
            }

            // Capacity is eight characters per five bytes, rounded up: 32 bytes reserve 56.
            var output = new StringBuilder((int)Math.Ceiling(data.Length / 5.0) * 8);
            // An int, so the bits left over from one byte survive when the next is shifted in.
            int currentByte = data[0];
            var index = 1;
            var remainingBits = 8;

            while (remainingBits > 0 || index < data.Length)
            {
                if (remainingBits < 5)
                {
                    if (index < data.Length)
                    {
                        currentByte = (currentByte << 8) | (data[index++] & 0xff);
                        remainingBits += 8;
                    }
                    else
                    {
                        // At the end the leftover bits are zero-filled up to five, so one byte
                        // yields two characters; no '=' padding is added.
                        var pad = 5 - remainingBits;
                        currentByte <<= pad;
                        remainingBits += pad;
                    }
                }

                var current = 31 & (currentByte >> (remainingBits - 5));
                remainingBits -= 5;
                output.Append(StringTable.Base32Alphabet()[current]);
            }

            return output.ToString();
        }
    }
}
