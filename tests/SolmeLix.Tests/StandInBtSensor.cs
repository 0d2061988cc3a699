using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using Plugin.BLE;

namespace SolmeLix.Tests
{
    /// <summary>
    /// A Bluetooth sensor on the stand-in adapter, with the name, services and characteristics the
    /// Bluetooth data source reads and writes, and frames encoded as its frame builder decodes them.
    /// </summary>
    internal sealed class StandInBtSensor
    {
        internal static readonly Guid InfoService = Guid.Parse("0000180a-0000-1000-8000-00805f9b34fb");
        internal static readonly Guid SensorService = Guid.Parse("13e1de00-662d-4219-be0c-7b1b71c12082");

        internal Peripheral Peripheral { get; }
        internal Guid Id => Peripheral.Id;
        /// <summary>Notifications carry the frames (13e1de01).</summary>
        internal Characteristic Data => Sensor(0x01);
        /// <summary>The device mode the code writes: 0x01 starts EMG streaming, 0x00 idles, 0x03 identifies, 0xFE disconnects.</summary>
        internal Characteristic Mode => Sensor(0x02);

        /// <summary>
        /// Puts the sensor in range of the adapter. It reports the frame interval (µs) and the
        /// supervision timeout (ms) it applies; the data source waits until they equal the ones
        /// the chosen sample mode asks for (all modes in BtSampleModes.xml: 15000 and 2000).
        /// batteryRaw is the 2-byte little-endian battery reading.
        /// </summary>
        internal StandInBtSensor(Adapter adapter, string type = "14", string serial = "SN0001", string model = "EMG-1",
            string firmware = "1.0", int batteryRaw = 7800, string name = "Taltarex Sensor", int frameInterval = 15000,
            int supervisionTimeout = 2000, Guid? id = null)
        {
            Peripheral = adapter.AddPeripheral(name, id ?? Guid.NewGuid());
            AddInfo(0x2a29, "Maker");
            AddInfo(0x2a24, model);
            AddInfo(0x2a25, serial);
            AddInfo(0x2a27, type);
            AddInfo(0x2a26, firmware);
            for (int n = 0x01; n <= 0x17; n++)
                Peripheral.AddCharacteristic(SensorService, SensorChar(n), new byte[0]);
            Sensor(0x03).Value = BitConverter.GetBytes(frameInterval);
            Sensor(0x0c).Value = BitConverter.GetBytes((ushort)batteryRaw);
            Sensor(0x13).Value = BitConverter.GetBytes((ushort)supervisionTimeout);
        }

        static Guid SensorChar(int n)
        {
            return Guid.Parse("13e1de" + n.ToString("x2") + "-662d-4219-be0c-7b1b71c12082");
        }

        void AddInfo(int shortId, string text)
        {
            Peripheral.AddCharacteristic(InfoService, Guid.Parse("0000" + shortId.ToString("x4") + "-0000-1000-8000-00805f9b34fb"),
                Encoding.UTF8.GetBytes(text));
        }

        /// <summary>The sensor-service characteristic 13e1deNN.</summary>
        internal Characteristic Sensor(int n)
        {
            return Peripheral.Characteristic(SensorService, SensorChar(n));
        }

        /// <summary>Waits until the characteristic was last written with the given bytes.</summary>
        internal static bool WaitForWrite(Characteristic c, byte[] bytes, int timeoutMs = 5000)
        {
            var sw = Stopwatch.StartNew();
            while (!(c.Writes.Count > 0 && c.Writes.Last().SequenceEqual(bytes)))
            {
                if (sw.ElapsedMilliseconds > timeoutMs) return false;
                Thread.Sleep(10);
            }
            return true;
        }

        /// <summary>Sends the frames as one notification each; false until the code has started updates.</summary>
        internal bool Send(params byte[][] frames)
        {
            return frames.All(Data.Notify);
        }

        /// <summary>
        /// One frame: length byte (whole frame), 16-bit big-endian frame number, flags, payload,
        /// checksum (sum of the bytes before it, folded to 8 bits three times, inverted).
        /// </summary>
        internal static byte[] Frame(int frameNumber, byte[] payload, byte flags = 0, bool badChecksum = false)
        {
            var f = new byte[payload.Length + 5];
            f[0] = (byte)f.Length;
            f[1] = (byte)(frameNumber >> 8);
            f[2] = (byte)frameNumber;
            f[3] = flags;
            payload.CopyTo(f, 4);
            int sum = f.Take(f.Length - 1).Sum(b => b);
            for (int i = 0; i < 3; i++) sum = (byte)((sum >> 8) + (sum & 0xFF));
            f[f.Length - 1] = (byte)(sum ^ (badChecksum ? 0xFE : 0xFF));
            return f;
        }

        /// <summary>
        /// Packs (value, bits) fields most significant bit first, one after another. Each channel
        /// group of a sample mode starts on a whole byte: pad with a (0, n) field where it does not.
        /// </summary>
        internal static byte[] Payload(params (long value, int bits)[] fields)
        {
            var bytes = new byte[(fields.Sum(x => x.bits) + 7) / 8];
            int pos = 0;
            foreach (var (value, bits) in fields)
                for (int b = bits - 1; b >= 0; b--, pos++)
                    if (((value >> b) & 1) != 0) bytes[pos / 8] |= (byte)(0x80 >> (pos % 8));
            return bytes;
        }
    }
}
