/*
 * Two plain data holders with public fields: one ties a byte array to a base and segment, the
 * other records a pairing number with its bandwidth, segment and index.
 */
using System;
using SolmeLix.Pipelines;
using SolmeLix.DataSources;

namespace SolmeLix.DataSources
{
    internal class SegmentMemory
    {
        /// <summary>
        /// The constructor does not set Full or EndIndex, so they start as false and zero.
        /// </summary>
        public bool Full;
        public Int32 BaseIndex;
        public Int32 Segment;
        public Int32 EndIndex;
        public Byte [] Data;
        public SegmentMemory(Int32 BaseIndex, Int32 Segment, Byte [] Data)
        {
            this.BaseIndex = BaseIndex; this.Segment = Segment; this.Data = Data;
        }
    }

    internal class PairingInfoEntry
    {
        public Int32 Bandwidth;
        public Int32 SegmentNumber;
        public Int32 IndexNumber;
        /// <summary>The base whose flash holds the entry.</summary>
        public Int32 BaseIndex;
        /// <summary>
        /// The only constructor always overwrites this -1 initializer.
        /// </summary>
        public Int32 PairingNumber = -1;
        public PairingInfoEntry(Int32 PairingNumber, Int32 Bandwidth, Int32 SegmentNumber, Int32 IndexNumber)
        {
            this.PairingNumber = PairingNumber;
            this.Bandwidth = Bandwidth;
            this.SegmentNumber = SegmentNumber;
            this.IndexNumber = IndexNumber;
        }
    }
}
