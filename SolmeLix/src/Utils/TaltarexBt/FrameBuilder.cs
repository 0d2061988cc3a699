using System;
using System.Collections.Concurrent;
using SolmeLix.Frames;

namespace SolmeLix.Utils.TaltarexBt
{
    /// <summary>
    /// FrameBuilder
    /// </summary>
    internal class FrameBuilder
    {
        /// <summary>
        /// mBytesProcessed
        /// </summary>
        private int mBytesProcessed;
        /// <summary>
        /// mFlags
        /// </summary>
        private byte mFlags;

        // 计算丢包问题需要同时记录2帧
        /// <summary>
        /// mPrevFrameNumber
        /// </summary>
        int mPrevFrameNumber;
        /// <summary>
        /// mFrameNumber
        /// </summary>
        int mFrameNumber;

        /// <summary>
        /// frame length
        /// </summary>
        private int mLength;
        /// <summary>
        /// checksum acquired from the frame
        /// 用于校验
        /// </summary>
        private byte mChecksum;

        /// <summary>
        /// mIdx
        /// idx of mData item
        /// </summary>
        private int mIdx;

        /// <summary>
        /// mData
        /// complete raw approach for this seq ID
        /// this is the real data that we need by the packets
        /// </summary>
        private byte[] mData;

        /// <summary>
        /// 原始数据 原始数据 刨去mLength 用于校验
        /// This is our whole packet from the sensor. 
        /// We keep this for checksum purposes.
        /// </summary>
        private byte[] mOriginalData;

        /// <summary>
        /// mOutputQueue
        /// </summary>
        private readonly BlockingCollection<SolmeLix.Frames.FwFrame> mOutputQueue;

        /// <summary>
        /// id of sensor
        /// </summary>
        private readonly Guid mId;

        /// <summary>
        /// sequence number being assembled across bytes
        /// </summary>
        private ushort tmp;

        /**
         * Creates a new FrameBuilder.
         * Processes raw data streams into complete data frames and
         * places them into a BlockingCollection.
         * 
         * @param id ID of the sensor that this FrameBuilder is
         * assiciated with.
         * 
         * @param queue BlockingCollection to output constructed
         * data frames into.
         **/
        /// <summary>
        /// Initializes a new instance of the <see cref="FrameBuilder"/> class.
        /// </summary>
        /// <param name="id">sensor id.</param>
        /// <param name="queue">BlockingCollection to put constructed data frames into.</param>
        public FrameBuilder(Guid id, BlockingCollection<SolmeLix.Frames.FwFrame> queue)
        {
            this.mId = id;
            this.mOutputQueue = queue;
        }

        /// <summary>
        /// ProcessChunk
        /// Takes in a buffer of raw data from the byte stream and 
        /// processes it into a complete BtFrame (if possible).
        /// </summary>
        /// <param name="chunk">data to be processed</param>
        public void ProcessChunk(byte[] chunk)
        {
            // Parser state lives in fields, so a frame may span several chunks and each chunk
            // continues where the previous call stopped.
            for (int i = 0; i < chunk.Length; i++)
            {
                // if new frame has arrived get frame length
                // or next chunk has new frame
                if ((mLength - mBytesProcessed) == 0)
                {
                    // mLength at lsb, 2 bits used for size of packet length
                    int length = chunk[i] >> 2;
                    // The length is the top six bits of the first byte, so it ranges 0..63. For
                    // example, 0x50 >> 2 gives 20. Anything under 4 cannot hold the three header
                    // bytes plus the checksum, so the byte is skipped and the next byte is read as
                    // a length.
                    if (length < 4)
                    {
                        // too short to hold a frame header and checksum
                        mLength = 0;
                        mBytesProcessed = 0;
                        continue;
                    }

                    mLength = length;
                    // New arrays are made for every frame because each queued BtFrame holds
                    // references to them. Payload is length minus 3 header bytes minus 1 checksum,
                    // so 20 gives 16.
                    mData = new byte[mLength - 4];
                    mOriginalData = new byte[mLength];
                    mBytesProcessed = 0;
                    mIdx = 0;
                }

                switch (mBytesProcessed)
                {
                    case 1:
                        // lsb 10 bits used for seq number
                        mPrevFrameNumber = mFrameNumber;
                        // The frame number is the low 10 bits of header bytes 0 and 1, range
                        // 0..1023. For example, 0x05, 0x2A gives 0x52A & 0x3FF = 298.
                        mFrameNumber = ((mOriginalData[0] << 8) + chunk[i]) & 0x03ff;
                        // Only forward gaps larger than one emit placeholders. A repeat or a wrap
                        // from 1023 back to 0 gives a difference of one or less and emits nothing.
                        // Previous 5 and current 9 emit lost frames 6, 7 and 8.
                        if (mFrameNumber - mPrevFrameNumber > 1)
                        {
                            // miss some frames
                            for (var missFrameNumber = mPrevFrameNumber + 1; missFrameNumber < mFrameNumber; missFrameNumber++)
                            {
                                // Placeholders carry the previous frame's flags, because this
                                // frame's flags byte (offset 2) has not been read yet.
                                var lostFrame = new SolmeLix.Frames.BtFrame(0, missFrameNumber, mId, mFlags, null, null, 0, true);
                                mOutputQueue.Add(lostFrame);
                            }
                        }
                        break;
                    case 2:
                        mFlags = chunk[i];
                        break;
                    case 0:
                        // frame length
                        break;
                    // Offsets 3..length-2 are payload. The last offset is the checksum.
                    default:
                        // Checking to see if we're at the end of a packet, if so we expect to see a checksum
                        if (mBytesProcessed == mLength - 1)
                        {
                            // this is a checksum
                            mChecksum = chunk[i];
                            // The checksum byte is stored into mOriginalData only after the frame
                            // is queued, through the shared array.
                            SolmeLix.Frames.BtFrame f = new SolmeLix.Frames.BtFrame(mLength, mFrameNumber, mId, mFlags, mData, mOriginalData, mChecksum, false);
                            mOutputQueue.Add(f);
                        }
                        else
                        {
                            mData[mIdx++] = chunk[i];
                        }
                        break;
                }

                // Every byte is recorded, including length and checksum. When mBytesProcessed
                // reaches mLength, the next byte is read as a new length.
                mOriginalData[mBytesProcessed++] = chunk[i];
            }
        }

        /// <summary>
        /// ProcessChunkForR31.
        /// Takes in a buffer of raw data from the byte stream and 
        /// processes it into a complete BtFrame (if possible).
        /// </summary>
        /// <param name="chunk"></param>
        public void ProcessChunkForR31(byte[] chunk)
        {
            // Logs the size of every incoming chunk.
            ApiTrace.Message("Chunk length is:{0}", chunk.Length);

            for (int i = 0; i < chunk.Length; i++)
            {
                // if new frame has arrived get frame length
                // or next chunk has new frame
                if ((mLength - mBytesProcessed) == 0)
                {
                    // mLength include mLength itself(1byte), Data length and checksum(1byte)
                    int length = chunk[i];
                    // Here the whole first byte is the length. The minimum is 5: length, two frame
                    // number bytes, flags and checksum.
                    if (length < 5)
                    {
                        // too short to hold a frame header and checksum
                        mLength = 0;
                        mBytesProcessed = 0;
                        continue;
                    }

                    mLength = length;
                    // Payload is length minus 5, so 20 gives 15 payload bytes.
                    mData = new byte[mLength - 5];
                    mOriginalData = new byte[mLength];
                    mBytesProcessed = 0;
                    mIdx = 0;
                }

                switch (mBytesProcessed)
                {
                    case 2:
                        // The frame number is a full 16-bit big-endian value from offsets 1 and 2.
                        // Offset 1 is read back from the recorded frame bytes.
                        int s = mOriginalData[1];
                        s = s << 8;
                        s += chunk[i];

                        mPrevFrameNumber = mFrameNumber;
                        mFrameNumber = s;

                        // The same gap rule applies. Only a jump larger than one emits lost-frame
                        // placeholders, numbered between the two frames.
                        if (mFrameNumber - mPrevFrameNumber > 1)
                        {
                            // miss some frames
                            for (var missFrameNumber = mPrevFrameNumber + 1; missFrameNumber < mFrameNumber; missFrameNumber++)
                            {
                                var lostFrame = new SolmeLix.Frames.BtFrame(0, missFrameNumber, mId, mFlags, null, null, 0, true);
                                mOutputQueue.Add(lostFrame);
                            }
                        }
                        break;
                    case 3:
                        mFlags = chunk[i];
                        break;
                    case 0:
                        // frame length
                        break;
                    // Nothing is done at offset 1; that byte is picked up as the high half of the
                    // frame number at offset 2.
                    case 1:
                        // flag
                        break;
                    default:
                        // Checking to see if we're at the end of a packet, if so we expect to see a checksum
                        if (mBytesProcessed == mLength - 1)
                        {
                            // this is a checksum
                            mChecksum = chunk[i];
                            SolmeLix.Frames.BtFrame f = new SolmeLix.Frames.BtFrame(mLength, mFrameNumber, mId, mFlags, mData, mOriginalData, mChecksum, false);
                            mOutputQueue.Add(f);
                        }
                        else
                        {
                            mData[mIdx++] = chunk[i];
                        }
                        break;
                }

                mOriginalData[mBytesProcessed++] = chunk[i];
            }
        }

        /// <summary>
        /// ProcessChunkForR3.
        /// Takes in a buffer of raw data from the byte stream and 
        /// processes it into a complete BtFrame (if possible).
        /// </summary>
        /// <param name="chunk"></param>
        public void ProcessChunkForR3(byte[] chunk)
        {
            for (int i = 0; i < chunk.Length; i++)
            {
                // if new frame has arrived get frame length
                // or next chunk has new frame
                if ((mLength - mBytesProcessed) == 0)
                {
                    // mLength include mLength itself(1byte), Data length and checksum(1byte)
                    int length = chunk[i];
                    if (length < 5)
                    {
                        // too short to hold a frame header and checksum
                        mLength = 0;
                        mBytesProcessed = 0;
                        continue;
                    }

                    mLength = length;
                    // The layout matches the one-byte length form: 5 bytes of overhead, the rest
                    // payload.
                    mData = new byte[mLength - 5];
                    mOriginalData = new byte[mLength];
                    mBytesProcessed = 0;
                    mIdx = 0;
                }

                switch (mBytesProcessed)
                {
                    case 1:
                        // The high byte is kept in a field so that it survives a chunk boundary
                        // between offsets 1 and 2.
                        this.tmp = chunk[i];
                        break;
                    case 2:
                        // tmp is below 256 here, so the shift and add fit in 16 bits. For example,
                        // 0x01, 0x2C gives 300.
                        this.tmp <<= 8;
                        this.tmp += chunk[i];

                        mPrevFrameNumber = mFrameNumber;
                        mFrameNumber = tmp;

                        if (mFrameNumber - mPrevFrameNumber > 1)
                        {
                            // miss some frames
                            for (var missFrameNumber = mPrevFrameNumber + 1; missFrameNumber < mFrameNumber; missFrameNumber++)
                            {
                                var lostFrame = new SolmeLix.Frames.BtFrame(0, missFrameNumber, mId, mFlags, null, null, 0, true);
                                mOutputQueue.Add(lostFrame);
                            }
                        }
                        break;
                    case 3:
                        mFlags = chunk[i];
                        break;
                    case 0:
                        // frame length
                        break;
                    default:
                        // Checking to see if we're at the end of a packet, if so we expect to see a checksum
                        if (mBytesProcessed == mLength - 1)
                        {
                            // this is a checksum
                            mChecksum = chunk[i];
                            SolmeLix.Frames.BtFrame f = new SolmeLix.Frames.BtFrame(mLength, mFrameNumber, mId, mFlags, mData, mOriginalData, mChecksum, false);
                            mOutputQueue.Add(f.ValidChecksum ? f : new SolmeLix.Frames.BtFrame(0, mFrameNumber, mId, mFlags, null, null, 0, true));
                        }
                        else
                        {
                            mData[mIdx++] = chunk[i];
                        }
                        break;
                }

                mOriginalData[mBytesProcessed++] = chunk[i];
            }
        }
    }
}
