/*
 * Reassembles one frame from a fixed number of numbered packets. The five-argument Init stores the
 * frame's start and stop values and makes one slot per packet. AddFrameData copies each payload
 * after its 4-byte header into its slot and returns true once the expected count arrives.
 * GetTaltarexFrame then joins the slots and sets NeedsInit again. Once any packet marks the frame
 * dropped, it stays dropped until Init.
 */
using System;
using SolmeLix.Frames;
using SolmeLix.Utils;

namespace SolmeLix.Utils.Taltarex
{
    internal class RfFrameBuilder
    {
        private readonly byte[][] mBuffer;
        private readonly int mTotalPackets;
        private readonly int mTotalDataSize;
        private const int maxPacketSize = 60; //For Rf - may need to change per sensor.
        private int mPacketsProcessed;
        private int mStartSample;
        private int mStartFrame;
        private int mStopSample;
        private int mStopFrame;
        private int mFrameNumber;
        private Guid mComponentNum;
        private bool mDroppedFrame;

        /// <summary>
        /// True after construction and after each GetTaltarexFrame; only the five-argument Init
        /// clears it.
        /// </summary>
        public bool NeedsInit;
        public RfFrameBuilder(int totalPackets, int totalDataSize, Guid componentNum)
        {
            mBuffer = new byte[totalPackets][];
            NeedsInit = true;
            mTotalPackets = totalPackets;
            mTotalDataSize = totalDataSize;
            mComponentNum = componentNum;
        }

        private void InitializeBuffers()
        {
            int totalDataSizeNew = mTotalDataSize;
            for (var i = 0; i < mTotalPackets; i++)
            {
                if (totalDataSizeNew > 0)
                {
                    // Slots take 60 bytes each until the data runs out; e.g. 130 bytes over 4
                    // packets gives 60, 60, 10 and a null fourth slot.
                    var newBufferLength = (totalDataSizeNew > maxPacketSize) ? maxPacketSize : totalDataSizeNew;
                    mBuffer[i] = new byte[newBufferLength];
                    totalDataSizeNew -= newBufferLength;
                }
            }
        }
        public void Init(int startSample, int startFrame, int stopSample, int stopFrame, int frameNumber)
        {
            mStartSample = startSample;
            mStartFrame = startFrame;
            mStopSample = stopSample;
            mStopFrame = stopFrame;
            mFrameNumber = frameNumber;
            NeedsInit = false;
            mDroppedFrame = false;
            mPacketsProcessed = 0;
            InitializeBuffers(); 
        }

        /// <summary>
        /// Reallocates slots and resets the packet count but keeps the previous start, stop, frame
        /// number and dropped flag, and leaves NeedsInit unchanged.
        /// </summary>
        public void Init()
        {
            mPacketsProcessed = 0;
            InitializeBuffers();
        }

        public bool AddFrameData(byte[] buf, int packetNum, bool droppedFrame)
        {
            mDroppedFrame = mDroppedFrame || droppedFrame;
            // The first 4 bytes are a header. A packet with no payload, or less than its slot
            // holds, marks the frame dropped but still counts.
            if (buf.Length <= 4 || buf.Length - 4 < (mBuffer[packetNum]?.Length ?? 0))
            {
                mDroppedFrame = true;
            } else if (mBuffer[packetNum] != null)
            {
                Array.Copy(buf, 4, mBuffer[packetNum], 0, mBuffer[packetNum].Length);
            }
            mPacketsProcessed++;
            // The count is incremented before this check, so after the throw the builder stays
            // over count until it is initialized again.
            if (mPacketsProcessed > mTotalPackets)
            {
                throw new Exception("too much frames");
            }
            return mPacketsProcessed == mTotalPackets;
        }

        public TaltarexFrame GetTaltarexFrame()
        {
            NeedsInit = true;
            var completeFrame = new byte[mTotalDataSize];
            var currentIndex = 0;
            foreach (var chunk in mBuffer)
            {
                // Null slots are skipped; the slots fill completeFrame from the front, and any
                // bytes they do not reach stay zero.
                if (chunk == null) continue;
                Array.Copy(chunk, 0, completeFrame, currentIndex, chunk.Length);
                currentIndex += chunk.Length;
            }
            return new TaltarexFrame(mComponentNum, mFrameNumber, mStartSample, mStartFrame, mStopSample, mStopFrame, mDroppedFrame, completeFrame);
        }
    }
}
