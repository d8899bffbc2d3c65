/*
 * Supplies the program's fixed strings from one byte array: the static constructor unmasks every
 * byte in place once, and each accessor decodes its own UTF-8 slice on first use and caches it in
 * cachedStrings. The slices are contiguous, running from offset 0 to 143, the array's full length,
 * so changing one string means moving every later offset.
 */
using System.Text;

namespace Strings
{
    internal class StringTable
    {
        /// <summary>
        /// Holds the masked bytes until the static constructor runs, and the plain UTF-8 bytes from
        /// then on.
        /// </summary>
        internal static byte[] encodedData;
        /// <summary>
        /// One slot per accessor, indices 0 to 10; a null slot means the string is not loaded yet.
        /// </summary>
        internal static string[] cachedStrings;

        static StringTable()
        {
            cachedStrings = new string[11];
            encodedData = new byte[]
            {
                235, 233, 235, 237, 235, 233, 235, 229, 235, 233, 235, 237, 235, 233, 235, 245, 235, 233, 235, 237, 235, 233,
                235, 229, 235, 233, 130, 130, 130, 130, 130, 130, 218, 234, 241, 229, 225, 238, 232, 173, 235, 240, 160, 243,
                227, 246, 241, 236, 232, 254, 252, 183, 238, 254, 229, 241, 253, 242, 244, 219, 229, 248, 250, 198, 131, 140,
                134, 136, 154, 154, 158, 136, 194, 138, 147, 193, 148, 130, 149, 144, 147, 137, 157, 157, 208, 140, 149, 154,
                156, 146, 132, 132, 132, 146, 143, 197, 183, 229, 179, 248, 179, 225, 183, 255, 191, 139, 133, 130, 137, 246,
                249, 248, 231, 146, 182, 175, 191, 179, 181, 185, 242, 177, 177, 162, 179, 225, 224, 160, 88, 71, 8, 95, 79,
                67, 89, 72, 12, 112, 104, 96, 20, 18, 18
            };
            for (var i = 0; i < encodedData.Length; i++)
            {
                // Each byte is XORed with its own index and with 170; since XOR undoes itself,
                // masking a new table needs the same step.
                encodedData[i] = (byte)(encodedData[i] ^ i ^ 170);
            }
        }

        /// <summary>
        /// Offset and length count bytes, not characters, and the index picks the cache slot that
        /// the caller checks.
        /// </summary>
        private static string Load(int index, int offset, int length)
        {
            var value = Encoding.UTF8.GetString(encodedData, offset, length);
            cachedStrings[index] = value;
            return value;
        }

        public static string Base32Alphabet()
        {
            return cachedStrings[0] ?? Load(0, 0, 32);
        }

        public static string PayloadRequiredMessage()
        {
            return cachedStrings[1] ?? Load(1, 32, 20);
        }

        public static string PayloadParameterName()
        {
            return cachedStrings[2] ?? Load(2, 52, 11);
        }

        public static string SignatureRequiredMessage()
        {
            return cachedStrings[3] ?? Load(3, 63, 22);
        }

        public static string SignatureParameterName()
        {
            return cachedStrings[4] ?? Load(4, 85, 9);
        }

        public static string LicenseKeyFormat()
        {
            return cachedStrings[5] ?? Load(5, 94, 11);
        }

        public static string LicenseKeyPrefix()
        {
            return cachedStrings[6] ?? Load(6, 105, 5);
        }

        public static string DoublePadding()
        {
            return cachedStrings[7] ?? Load(7, 110, 2);
        }

        public static string SinglePadding()
        {
            return cachedStrings[8] ?? Load(8, 112, 1);
        }

        public static string InvalidBase64UrlMessage()
        {
            return cachedStrings[9] ?? Load(9, 113, 24);
        }

        public static string HashAlgorithmName()
        {
            return cachedStrings[10] ?? Load(10, 137, 6);
        }
    }
}
