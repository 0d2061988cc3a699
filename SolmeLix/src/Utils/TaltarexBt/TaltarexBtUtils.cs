using SolmeLix.Frames;

namespace SolmeLix.Utils.TaltarexBt
{
    /// <summary>
    /// TaltarexBTUtils
    /// </summary>
    internal class TaltarexBTUtils
    {
        // split data（int => 4byte array）
        /// <summary>
        /// INT2LE4Byte
        /// </summary>
        /// <param name="data">integer</param>
        /// <param name="b">out byte array.</param>
        public static void INT2LE4Byte(int data, out byte[] b)
        {
            // Least significant byte first. 0x12345678 gives 78 56 34 12.
            b = new byte[] { 
                (byte)(data),
                (byte)((data >> 8) & 0xff),
                (byte)((data >> 16) & 0xff),
                (byte)((data >> 24) & 0xff) 
            };
        }

        /// <summary>
        /// INT2LE2Byte
        /// </summary>
        /// <param name="data">integer</param>
        /// <param name="b">out byte array.</param>
        public static void INT2LE2Byte(int data, out byte[] b)
        {
            // Only the low 16 bits are kept. 0x12345 gives 45 23.
            b = new byte[] 
            { 
                (byte)(data),
                (byte)((data >> 8) & 0xff)
            };
        }

        /// <summary>
        /// INT2LE1Byte
        /// </summary>
        /// <param name="data">integer</param>
        /// <param name="b">out byte array</param>
        public static void INT2LE1Byte(int data, out byte[] b)
        {
            // Only the low 8 bits are kept.
            b = new byte[] { (byte)data };
        }

        /// <summary>
        /// IsPowerOfTwo.
        /// </summary>
        /// <returns><c>true</c>, if power of two was ised, <c>false</c> otherwise.</returns>
        /// <param name="x">The value.</param>
        static public bool IsPowerOfTwo(int x)
        {
            // if it's power of 2 then x & (x - 1) = 0.
            return (x & (x - 1)) == 0;
        }

        /// <summary>
        /// GetBigEndianIntegerFromByteArray
        /// </summary>
        /// <returns>The big endian integer from byte array.</returns>
        /// <param name="data">data.</param>
        /// <param name="startIndex">Start index.</param>
        public static int GetBigEndianIntegerFromByteArray(byte[] data, int startIndex)
        {
            // Reads four bytes, most significant first. startIndex + 3 must be inside the array. A
            // first byte of 0x80 or more gives a negative int.
            return (data[startIndex] << 24) | data[startIndex + 1] << 16 | data[startIndex + 2] << 8 | (data[startIndex + 3]);
        }

        /// <summary>
        /// GetLittleEndianIntegerFrom4ByteArray
        /// </summary>
        /// <returns>The little endian integer from4 byte array.</returns>
        /// <param name="data">data.</param>
        /// <param name="startIndex">Start index.</param>
        public static int GetLittleEndianIntegerFrom4ByteArray(byte[] data, int startIndex)
        {
            // Reads four bytes, least significant first. 78 56 34 12 gives 0x12345678.
            return (data[startIndex + 3] << 24) | data[startIndex + 2] << 16 | data[startIndex + 1] << 8 | (data[startIndex]);
        }

        /// <summary>
        /// GetLittleEndianIntegerFrom2ByteArray
        /// </summary>
        /// <returns>The little endian integer from2 byte array.</returns>
        /// <param name="data">data.</param>
        /// <param name="startIndex">Start index.</param>
        public static int GetLittleEndianIntegerFrom2ByteArray(byte[] data, int startIndex)
        {
            // Two bytes, low byte first. The result is 0..65535 and is never negative.
            return data[startIndex + 1] << 8 | (data[startIndex]);
        }

        /// <summary>
        /// GetVoltageFromByteArray.
        /// </summary>
        /// <returns>The voltage from byte array.</returns>
        /// <param name="data">data.</param>
        /// <param name="startIndex">Start index.</param>
        public static int GetVoltageFromByteArray(byte[] data, int startIndex)
        {
            // Same two-byte little-endian layout as above, unsigned 0..65535.
            return data[startIndex + 1] << 8 | (data[startIndex]);
        }
    }
}
