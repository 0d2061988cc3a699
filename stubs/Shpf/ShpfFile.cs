// Small working replacement of the recording file format library (not the real library), written from the app's calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Shpf.Exceptions;
using Shpf.Global;

namespace Shpf
{
    /// <summary>
    /// A recording file: magic and version, the header (processor type, data source, channel
    /// count, values per frame, frame count), the channel parameter list, then the frames, each
    /// SampleNumPerFrame floats. Writing: ShpfFile(stream), WriteHeader, WriteParameterList,
    /// WriteDataFrame..., FinishWrite (stores the frame count; the caller closes the stream).
    /// Reading: ShpfFile(), LoadShpfFile, ReadHeader, ReadParameterList, then TotalFrames times
    /// ReadDataFrame.
    /// </summary>
    public class ShpfFile
    {
        private static readonly byte[] Magic = Encoding.ASCII.GetBytes("SHPF");
        private const int Version = 1;

        private Stream _Stream;
        private BinaryWriter _Writer;
        private BinaryReader _Reader;
        private ShpfHeader _Header;
        private long _FrameCountPosition;
        private int _FramesWritten;

        /// <summary>The number of frames in the file read, known once ReadHeader has run.</summary>
        public int TotalFrames { get; private set; }

        public ShpfFile()
        {
        }

        public ShpfFile(Stream stream)
        {
            _Stream = stream;
            _Writer = new BinaryWriter(stream, Encoding.UTF8, true);
        }

        public void WriteHeader(ShpfHeader header)
        {
            _Header = header;
            _Writer.Write(Magic);
            _Writer.Write(Version);
            _Writer.Write((int)header.Type);
            _Writer.Write((int)header.DataSource);
            _Writer.Write(header.ChannelNum);
            _Writer.Write(header.SampleNumPerFrame);
            _Writer.Flush();
            _FrameCountPosition = _Stream.Position;
            _Writer.Write(0);
        }

        public void WriteParameterList(List<ShpfChannelParameter> parameters)
        {
            _Writer.Write(parameters.Count);
            foreach (ShpfChannelParameter parameter in parameters)
                parameter.Write(_Writer);
        }

        public void WriteDataFrame(float[] frame)
        {
            foreach (float value in frame)
                _Writer.Write(value);
            _FramesWritten++;
        }

        /// <summary>
        /// Puts the frame count into the header and flushes. The stream stays open.
        /// </summary>
        public void FinishWrite()
        {
            _Writer.Flush();
            long end = _Stream.Position;
            _Stream.Position = _FrameCountPosition;
            _Writer.Write(_FramesWritten);
            _Writer.Flush();
            _Stream.Position = end;
        }

        public void LoadShpfFile(Stream stream)
        {
            _Reader = new BinaryReader(stream, Encoding.UTF8, true);
            byte[] magic = Read(r => r.ReadBytes(Magic.Length));
            if (!((ReadOnlySpan<byte>)magic).SequenceEqual(Magic))
                throw new ShpfException("Not a shpf file");
            int version = Read(r => r.ReadInt32());
            if (version != Version)
                throw new ShpfException("Unknown shpf version " + version);
        }

        public ShpfHeader ReadHeader()
        {
            var type = (ShpfProcessorType)Read(r => r.ReadInt32());
            var source = (ShpfDataSource)Read(r => r.ReadInt32());
            int channels = Read(r => r.ReadInt32());
            int samples = Read(r => r.ReadInt32());
            int frames = Read(r => r.ReadInt32());
            if (channels < 0 || samples < 0 || frames < 0)
                throw new ShpfException("Shpf header invalid");
            _Header = new ShpfHeader(type, source, channels, samples);
            TotalFrames = frames;
            return _Header;
        }

        public List<ShpfChannelParameter> ReadParameterList()
        {
            int count = Read(r => r.ReadInt32());
            if (count < 0)
                throw new ShpfException("Shpf parameter list invalid");
            var parameters = new List<ShpfChannelParameter>();
            for (int i = 0; i < count; i++)
                parameters.Add(Read(ShpfChannelParameter.Read));
            return parameters;
        }

        public float[] ReadDataFrame()
        {
            var frame = new float[_Header.SampleNumPerFrame];
            for (int i = 0; i < frame.Length; i++)
                frame[i] = Read(r => r.ReadSingle());
            return frame;
        }

        private T Read<T>(Func<BinaryReader, T> read)
        {
            try
            {
                return read(_Reader);
            }
            catch (Exception ex) when (ex is EndOfStreamException || ex is FormatException)
            {
                throw new ShpfException("Shpf file is cut short or damaged");
            }
        }
    }
}
