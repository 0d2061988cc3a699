using System;
using System.Collections.Generic;
using System.Linq;
using SolmeLix.Utils.Taltarex;

namespace SolmeLix.Tests
{
    /// <summary>
    /// Plays the RF base station on the USB stand-in: every write is answered in the protocol
    /// BaseComms speaks, a frame [type][length][payload] whose type is the command plus one, with
    /// flash, gathering configuration and slot assignment kept as the base keeps them.
    /// </summary>
    internal sealed class RfBaseStation : IDisposable
    {
        internal readonly UsbBase Usb = new UsbBase();
        internal readonly Dictionary<int, byte[]> Flash = new Dictionary<int, byte[]>();
        /// <summary>Sensors known to the base: sid, type, slot.</summary>
        internal readonly List<(int Sid, int Type, int Slot)> Sensors = new List<(int, int, int)>();
        /// <summary>Sensors that answer the next pair requests, in order.</summary>
        internal readonly Queue<(int Sid, int Type)> ToPair = new Queue<(int, int)>();
        /// <summary>Bytes the base sends after acknowledging a start command.</summary>
        internal byte[] Stream = new byte[0];
        /// <summary>Bytes sent after the sensor information frames of a monitor pass.</summary>
        internal byte[] MonitorExtra = new byte[0];
        internal byte FlashStatus;
        byte[] mConfig = new byte[34];
        readonly byte[] mAssignment = new byte[48];

        internal RfBaseStation()
        {
            Usb.OnWrite = Answer;
            SLUSBXpressDLL.Attach(Usb);
        }

        public void Dispose()
        {
            SLUSBXpressDLL.Detach(Usb);
        }

        internal static byte[] Frame(int type, params byte[] payload)
        {
            return new[] { (byte)type, (byte)payload.Length }.Concat(payload).ToArray();
        }

        /// <summary>Data frame 0x15: USB frame count, slot, then the sensor's packet.</summary>
        internal static byte[] DataFrame(int count, int slot, byte[] packet)
        {
            return Frame(0x15, new byte[] { (byte)(count >> 8), (byte)count, 0, (byte)slot }.Concat(packet).ToArray());
        }

        /// <summary>Battery frame 0x02: its marker, then one battery byte per slot.</summary>
        internal static byte[] BatteryFrame()
        {
            return Frame(0x02, new byte[] { 0xDE, 0x15, 0x00, 0x45 }.Concat(Enumerable.Repeat((byte)200, 16)).ToArray());
        }

        /// <summary>Sensor information frame 0x14: slot, sid, firmware, type, battery, self-test and counters.</summary>
        internal static byte[] InfoFrame(int sid, int type, int slot)
        {
            return Frame(0x14, new byte[] { 0, 0, 0, (byte)slot }.Concat(Sid(sid))
                .Concat(new byte[] { 0x28, 0x10, (byte)type, 0x03, 0x34, 0, 0, 0, 5, 0, 0, 0, 60 }).Concat(new byte[14]).ToArray());
        }

        internal byte[] Segment(int segment)
        {
            return Flash.TryGetValue(segment, out var data) ? data : Enumerable.Repeat((byte)0xFF, 32).ToArray();
        }

        /// <summary>Bytes of the last gathering configuration (0xBC) the base was sent.</summary>
        internal byte[] LastConfiguration => Usb.Writes.Last(w => w[0] == 0xBC).Skip(2).ToArray();

        static byte[] Sid(int sid)
        {
            return new[] { (byte)(sid >> 16), (byte)(sid >> 8), (byte)sid };
        }

        byte[] Answer(byte[] w)
        {
            var p = w.Skip(2).Take(w[1]).ToArray();
            switch (w[0])
            {
                case 0xC6: // firmware versions
                    return Frame(0xC7, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10);
                case 0xC8: // serial: a 24-bit number offset by 0xF0F0F0
                    return Frame(0xC9, 0xF0, 0xF1, 0x02);
                case 0x50: // read flash: the segment echoed, then its 32 bytes
                    return Frame(0x51, p.Take(2).Concat(Segment(p[0] << 8 | p[1])).ToArray());
                case 0x52: // write flash: acknowledge, then report the write's status in frame 95
                    Flash[p[0] << 8 | p[1]] = p.Skip(2).ToArray();
                    return Frame(0x53).Concat(Frame(95, FlashStatus)).ToArray();
                case 0x54: // erase flash
                    Flash.Clear();
                    return Frame(0x55).Concat(Frame(95, 0)).ToArray();
                case 0xD2:
                    return Frame(0xD3, mConfig);
                case 0xBC:
                    mConfig = p;
                    return Frame(0xBD);
                case 0xA8:
                case 0xAA:
                    p.CopyTo(mAssignment, w[0] == 0xA8 ? 0 : 24);
                    return Frame(w[0] + 1);
                case 0xAC:
                case 0xAE:
                    return Frame(w[0] + 1, mAssignment.Skip(w[0] == 0xAC ? 0 : 24).Take(24).ToArray());
                case 0xA0: // pair request for a slot; the waiting sensor answers with 0xA7
                    var s = ToPair.Dequeue();
                    Sensors.Add((s.Sid, s.Type, p[0]));
                    return Frame(0xA1).Concat(Frame(0xA7, new byte[] { p[0] }.Concat(Sid(s.Sid)).Concat(new byte[] { 0x28, 0x10, (byte)s.Type }).ToArray())).ToArray();
                case 0xF6: // monitor: each sensor reports slot, sid, firmware, type, battery and counters
                    return Frame(0xF7).Concat(Sensors.SelectMany(x => InfoFrame(x.Sid, x.Type, x.Slot))).Concat(MonitorExtra).ToArray();
                case 0xF0:
                case 0xF4:
                case 0xEC:
                case 0xEE:
                    return Frame(w[0] + 1).Concat(Stream).ToArray();
                default:
                    return Frame(w[0] + 1);
            }
        }
    }
}
