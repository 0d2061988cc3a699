/*
 * Builds higher-level base operations on BaseComms: pairing a sensor, reading and writing the
 * 34-byte data gathering configuration, and short streaming sessions. The streaming helpers share
 * one pattern: Open, StartWithNoTriggers, read frames until a deadline or a read failure, then
 * Stop, Flush and Close, which leaves the port closed. The configuration calls instead go through
 * SendCommandWithReply, which opens and closes the port itself. The Guid helpers pack an int into
 * the first four bytes of a Guid and read it back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace SolmeLix.Utils.Taltarex {
    class TaltarexUtils {
        /// <summary>
        /// Tests bit bitNumber counted from 1, so GetBit(0x05, 3) is true.
        /// </summary>
        public static bool GetBit(byte b, int bitNumber) {
            return (b & (1 << (bitNumber - 1))) != 0;
        }

        /// <summary>
        /// Sends a pair request on a port opened here, requires an immediate 0xA1 acknowledgement,
        /// then waits for a result frame. When false is returned, sid, fw and sensorType keep -1,
        /// "" and 31. The port is closed before every return.
        /// </summary>
        static internal bool PairSensor(int sensor, out string fw, out int sid, out int sensorType, ref BaseComms taltarexComms) {
            sid = -1;
            int intBuffer = -1;
            sensorType = 31; //invalid
            fw = "";
            int id;
            int n;
            byte[] buf = new byte[128];
            taltarexComms.Open();
            if (!taltarexComms.PairRequest(sensor)) {
                taltarexComms.Close();
                return false;
            }

            if (taltarexComms.ReadFrame(out id, out n, buf) != SLUSBXpressDLL.SI_SUCCESS) {
                taltarexComms.Close();
                return false;
            }
            if (id != 0xa1) {
                taltarexComms.Close();
                return false;
            }

            // The result frame is awaited for up to two minutes, as the data source's PairSensor
            // does; then the connection is closed and the pairing fails.
            Stopwatch st = new Stopwatch();
            st.Start();
            Boolean waiting = true;
            while (waiting && st.ElapsedMilliseconds <= 120000) {
                // Failed reads, such as timeouts, just loop again until the deadline, and frames
                // with other ids are skipped.
                if (taltarexComms.ReadFrame(out id, out n, buf) == SLUSBXpressDLL.SI_SUCCESS) {
                    if (id == 0xa3) {
                        // The SID is buf[1] to buf[3], most significant first, so 0x12 0x34 0x56
                        // gives 0x123456. fw is buf[4] and buf[5] as two-digit lowercase hex, so 1
                        // and 10 give "01-0a". A 0xA3 frame leaves sensorType at 31.
                        intBuffer = buf[1];
                        intBuffer <<= 8;
                        intBuffer += buf[2];
                        intBuffer <<= 8;
                        intBuffer += buf[3];
                        fw = string.Format("{0:x2}-{1:x2}", buf[4], buf[5]);

                        waiting = false;
                        taltarexComms.Close();
                        sensorType = 31;
                        sid = intBuffer;
                        return true;
                    } else if (id == 0xa7) {
                        intBuffer = buf[1];
                        intBuffer <<= 8;
                        intBuffer += buf[2];
                        intBuffer <<= 8;
                        intBuffer += buf[3];
                        fw = string.Format("{0:x2}-{1:x2}", buf[4], buf[5]);
                        // 0xA7 frames also carry the sensor type in buf[6].
                        sensorType = buf[6];

                        waiting = false;
                        taltarexComms.Close();
                        sid = intBuffer;
                        return true;
                    }
                }
            }
            taltarexComms.Close();
            return false;
        }

        /// <summary>
        /// Reads the configuration with command 0xD2 into 34 bytes: two base and global bytes, then
        /// two bytes per sensor, high byte first. All outputs are allocated and cleared before the
        /// exchange, so they hold values even when false is returned.
        /// </summary>
        static internal bool GetDataGatheringConfiguration(out bool baseDacSinc, out bool baseUsbDataOutput, out bool baseCollectedDataSelection, out bool globalHighPwrMode,
            out bool globalTransmittedDataSelect, out bool[] sensorAnalogPwr, out bool[] sensorDigitalOutput0, out bool[] sensorDigitalOutput1, out bool[] sensorDigitalOutput2, out int[] sensorSamplingMode, ref BaseComms taltarexComms) {

            int n;
            byte[] data = new byte[34];
            baseDacSinc = false;
            baseUsbDataOutput = false;
            baseCollectedDataSelection = false;
            globalHighPwrMode = false;
            globalTransmittedDataSelect = false;
            sensorAnalogPwr = new bool[16];
            sensorDigitalOutput0 = new bool[16];
            sensorDigitalOutput1 = new bool[16];
            sensorDigitalOutput2 = new bool[16];
            sensorSamplingMode = new int[16];
            if (taltarexComms.SendCommandWithReply(0xD2, 0, data, out n) != BaseComms.SEND_COMMAND_RESULT.SUCCESS) {
                ApiTrace.Message("Could not send Get Data Gathering Configuration packet.");
                return false;
            }

            // GetBit is 1-based, so bit 3 tests mask 0x04 and bit 1 tests 0x01, as the setter writes.
            baseDacSinc = TaltarexUtils.GetBit(data[0], 3);
            baseUsbDataOutput = TaltarexUtils.GetBit(data[0], 2);
            baseCollectedDataSelection = TaltarexUtils.GetBit(data[0], 1);
            globalHighPwrMode = TaltarexUtils.GetBit(data[1], 2);
            globalTransmittedDataSelect = TaltarexUtils.GetBit(data[1], 1);

            for (int i = 0; i < 16; i++) {
                // Sensor i uses byte 2i+2 as its high byte and byte 2i+3 as its low byte, so
                // sensor 15 ends at byte 33.
                byte highB = data[2 * i + 2];
                byte lowB = data[2 * i + 3];
                int mode = lowB;
                // BitArray indexes lowB as bits 0 to 7 and highB as bits 8 to 15, so ba[15] is
                // highB 0x80 and ba[8] is highB 0x01. For example, highB 0x01 with lowB 0x10 gives
                // mode 16 + 256 = 272.
                BitArray ba = new BitArray(new byte[] { lowB, highB });
                // Analog power is stored inverted: a set 0x80 bit means off. The high byte's 0x08
                // and 0x04 bits are not read.
                sensorAnalogPwr[i] = !ba[15];
                sensorDigitalOutput0[i] = ba[14];
                sensorDigitalOutput1[i] = ba[13];
                sensorDigitalOutput2[i] = ba[12];
                if (ba[9]) { mode += 512; }
                if (ba[8]) { mode += 256; }
                sensorSamplingMode[i] = mode;
            }
            return true;
        }

        /// <summary>
        /// Writes the configuration with command 0xBC after a 0xD2 read. The read only supplies n,
        /// and the outgoing bytes start from zero, so every field comes from the arguments. The
        /// per-sensor arrays need at least 16 entries.
        /// </summary>
        static internal bool SetDataGatheringConfiguration(bool baseDacSinc, bool baseUsbDataOutput, bool baseCollectedDataSelection, bool globalHighPwrMode,
            bool globalTransmittedDataSelect, bool[] sensorAnalogPwr, bool[] sensorDigitalOutput0, bool[] sensorDigitalOutput1, bool[] sensorDigitalOutput2, int[] sensorSamplingMode, ref BaseComms taltarexComms, float brightnessPct = 1f) {

            int n;
            byte[] data = new byte[34];
            //query base first
            if (taltarexComms.SendCommandWithReply(0xd2, 0, data, out n) != BaseComms.SEND_COMMAND_RESULT.SUCCESS) {
                ApiTrace.Message("Could not acquire base status.");
                return false;
            }

            data = new byte[n];
            if (baseDacSinc) { data[0] |= 0x04; }
            if (baseUsbDataOutput) { data[0] |= 0x02; }
            if (baseCollectedDataSelection) { data[0] |= 0x01; }
            if (globalHighPwrMode) { data[1] |= 0x02; }
            if (globalTransmittedDataSelect) { data[1] |= 0x01; }

            // brightnessPct is scaled to 0-7 with truncation and put into bits 2-4 of byte 1: 1.0
            // gives 7 << 2 = 0x1C, and 0.5 gives 3 << 2 = 0x0C.
            byte brightB = (byte)((int)(brightnessPct * 7.0f) << 2);
            data[1] |= brightB;

            for (int i = 0; i < 16; i++) {
                int index1 = i * 2 + 0x02;
                int index2 = i * 2 + 0x03;
                if (!sensorAnalogPwr[i]) { data[index1] |= 0x80; }
                if (sensorDigitalOutput0[i]) { data[index1] |= 0x40; }
                if (sensorDigitalOutput1[i]) { data[index1] |= 0x20; }
                if (sensorDigitalOutput2[i]) { data[index1] |= 0x10; }
                int mode = sensorSamplingMode[i];
                // The mode's bits from 8 up are ORed into the high byte, and its low 8 bits fill
                // the low byte, so mode 272 gives high byte 0x01 and low byte 0x10, the inverse of
                // the reader.
                int evenValue = (mode >> 8);
                int oddValue = (mode & 255);
                data[index1] |= (byte)evenValue;
                data[index2] = (byte)oddValue;
            }

            if (taltarexComms.SendCommandWithReply(0xbc, 34, data, out n) != BaseComms.SEND_COMMAND_RESULT.SUCCESS) { return false; }
            return true;
        }

        /// <summary>
        /// Streams for up to 5 s and returns true once every sensor from 0 to maxSensorNum has sent
        /// a 0x15 frame. The sensor number is the low nibble of buf[4], and maxSensorNum must be
        /// below 16. A read failure ends the wait early and returns the completeness seen so far.
        /// </summary>
        static internal bool CommunicateWithSensors(int maxSensorNum, ref BaseComms taltarexComms) {
            bool[] sensorPacket = new bool[16];
            for (int i = 0; i < 16; i++) {
                sensorPacket[i] = false;
            }

            if (taltarexComms.Open()) {
                taltarexComms.StartWithNoTriggers();
            }
            Stopwatch sw = Stopwatch.StartNew();
            bool complete = false;
            while (sw.ElapsedMilliseconds < 5000) {
                int id;
                int n;
                byte[] buf = new byte[256];
                if (taltarexComms.ReadFrame(out id, out n, buf) != SLUSBXpressDLL.SI_SUCCESS) {
                    taltarexComms.Stop();
                    taltarexComms.Close();
                    break;
                }
                if (id == 0x15) {
                    int sensorNum = buf[4] & 0x0f;
                    sensorPacket[sensorNum] = true;
                }
                complete = true;
                for (int i = 0; i <= maxSensorNum; i++) {
                    complete &= sensorPacket[i];
                }
                if (complete) { break; }
            }
            taltarexComms.Stop();
            taltarexComms.Flush();
            taltarexComms.Close();
            return complete;
        }

        /// <summary>
        /// Streams for about 6 s and fills dfRatio[i] with sensor i's dropped-frame count divided
        /// by the number of 0x07 frames seen. Each 0x07 frame carries a 16-bit mask in buf[2]
        /// (high) and buf[3] (low), with bit i for sensor i, so 0x0005 flags sensors 0 and 2.
        /// </summary>
        static internal void MeasureDroppedFrameCounts(ref float[] dfRatio, ref BaseComms taltarexComms) {
            if (taltarexComms.Open()) {
                taltarexComms.StartWithNoTriggers();
            }

            int numDataPnts = 0;
            int[] dropped = new int[dfRatio.Length];
            int[] ignoreFirst = new int[dfRatio.Length];
            Stopwatch sw = Stopwatch.StartNew();

            // Elapsed.Seconds is the seconds component, which first reaches 6 at six seconds.
            while (sw.Elapsed.Seconds < 6) {
                int id;
                int n;
                byte[] buf = new byte[256];
                if (taltarexComms.ReadFrame(out id, out n, buf) != SLUSBXpressDLL.SI_SUCCESS) {
                    taltarexComms.Stop();
                    taltarexComms.Close();
                    break;
                }
                if (id == 0x07) {
                    ushort df = (ushort)(buf[2] << 8); df |= buf[3];
                    numDataPnts++;
                    for (int i = 0; i < dfRatio.Length; i++) {
                        if ((df & 1) != 0) {
                            // The first 50 flags for each sensor are not counted, so a sensor
                            // flagged 60 times counts 10 drops.
                            if (ignoreFirst[i] < 50) { ignoreFirst[i]++; }
                            else { dropped[i]++; }
                        }
                        df >>= 1;
                    }
                }
            }
            taltarexComms.Stop();
            taltarexComms.Flush();
            taltarexComms.Close();
            // With no 0x07 frame, numDataPnts is 0 and each ratio is 0f/0f, which is NaN.
            for (int i = 0; i < dfRatio.Length; i++) {
                dfRatio[i] = ((float)(dropped[i])) / ((float)numDataPnts);
            }
        }

        /// <summary>
        /// Keeps the base streaming for ms milliseconds while discarding frames, then stops and
        /// closes; a read failure ends it early.
        /// </summary>
        static internal void Wait(int ms, ref BaseComms taltarexComms) {
            Stopwatch sw = null;
            if (taltarexComms.Open()) {
                taltarexComms.StartWithNoTriggers();
            }
            sw = Stopwatch.StartNew();

            while (sw.ElapsedMilliseconds < ms) {
                int id;
                int n;
                byte[] buf = new byte[256];
                if (taltarexComms.ReadFrame(out id, out n, buf) != SLUSBXpressDLL.SI_SUCCESS) {
                    taltarexComms.Stop();
                    taltarexComms.Close();
                    break;
                }
            }
            taltarexComms.Stop();
            taltarexComms.Flush();
            taltarexComms.Close();
        }

        /// <summary>
        /// Puts value's BitConverter bytes into the first four of sixteen bytes and leaves the rest
        /// zero; GuidToInt reads them back, so GuidToInt(IntToGuid(x)) is x.
        /// </summary>
        public static Guid IntToGuid(int value) {
            byte[] bytes = new byte[16];
            BitConverter.GetBytes(value).CopyTo(bytes, 0);
            return new Guid(bytes);
        }

        public static int GuidToInt(Guid guid) {
            return BitConverter.ToInt32(guid.ToByteArray(), 0);
        }
    }
}
