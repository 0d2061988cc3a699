/*
 * Frame holding one packet's payload, length, flags and original bytes, which checks at
 * construction whether the given checksum matches one computed over the original packet. Dropped
 * frames skip the check and are marked invalid.
 */
using System;

namespace SolmeLix.Frames
{
    internal class BtFrame: FwFrame
    {
        public byte[] ByteBuff;
        public int Length;
        public byte Flags;
        public byte Checksum;
        public bool ValidChecksum;
        public byte[] OriginalPacket;

        internal BtFrame(int length, int frameNumber, Guid id, byte flags, byte[] data,
            byte[] originalPacket, byte checksum, bool droppedFrame)
        {
            Length = length;
            FrameNumber = frameNumber;
            Flags = flags;
            ByteBuff = data;
            Checksum = checksum;
            OriginalPacket = originalPacket;
            DroppedFrame = droppedFrame;
            ComponentId = id;
            if (DroppedFrame)
            {
                ValidChecksum = false;
            } else
            {
                // Only the first Length - 1 bytes of originalPacket are summed, so originalPacket
                // must hold at least that many bytes.
                ValidChecksum = (CalculateChecksum(originalPacket, Length - 1) == checksum);
            }
        }

        private byte CalculateChecksum(byte[] data, int numBytes)
        {
            var checksumTemp = 0;
            var cnt = 0;
            while(--numBytes >= 0)
            {
                checksumTemp += data[cnt++];
            }
            // Folds the high part of the sum back into the low byte, then the XOR inverts it; e.g.
            // a sum of 0x150 folds to 0x01 + 0x50 = 0x51, and 0x51 ^ 0xFF gives 0xAE.
            checksumTemp = (byte)((checksumTemp >> 8) + (checksumTemp & 0xFF));
            checksumTemp = (byte)((checksumTemp >> 8) + (checksumTemp & 0xFF));
            checksumTemp = (byte)((checksumTemp >> 8) + (checksumTemp & 0xFF));
            checksumTemp = (byte)(checksumTemp ^ 0xff);
            return (byte)checksumTemp;
        }

        /// <summary>
        /// Reads the first four bytes as a big-endian integer; e.g. 00 00 01 02 gives 258.
        /// </summary>
        public int ParseSequenceNumber(byte[] notifyData)
        {
            return ((notifyData[0] & 0xFF) << 24)
                    + ((notifyData[1] & 0xFF) << 16)
                    + ((notifyData[2] & 0xFF) << 8)
                    + ((notifyData[3] & 0xFF));
        }


        public bool ParseCheckSum()
        {
            return false;
        }
    }
}
