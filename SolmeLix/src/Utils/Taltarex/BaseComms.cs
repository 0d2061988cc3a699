/*
 * Drives a USB base station through the SLUSBXpress driver by writing frames made of a command
 * byte, a payload length byte and the payload, and by reading replies framed the same way. Open
 * picks the m_instanceID-th attached device whose product string starts with "base_", and Close
 * releases it. While one exchange is running, the volatile LockUSB flag and the open flag make
 * SendCommandWithReply report BUSY to other callers. SendCommandWithReply opens the port if
 * needed, sends, checks that the reply id is the command plus one, and resynchronises and retries
 * when it is not. The flash, reassignment and frequency methods are built on that exchange, while
 * the Start and Stop methods write directly and need the caller to have opened the port.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using SolmeLix.Exceptions;

namespace SolmeLix.Utils.Taltarex {
    class BaseComms {
        /// <summary>
        /// Result of a request/reply exchange; BUSY comes from SendCommandWithReply when the port
        /// is locked or open and ignoreLock was not passed.
        /// </summary>
        public enum SEND_COMMAND_RESULT {
            SUCCESS = 0,
            BUSY,
            FAILURE,
        }

        private int Status;
        /// <summary>
        /// Driver handle filled by SI_Open and passed to every read and write; it only refers to a
        /// device while open is true.
        /// </summary>
        private uint hUSBDevice;
        /// <summary>
        /// Set by a successful Open and cleared by a successful Close; a failed Close leaves it
        /// true.
        /// </summary>
        private bool open;
        /// <summary>
        /// True while SendCommandWithReplyInternal owns the port; volatile so a check on another
        /// thread sees the latest write.
        /// </summary>
        private volatile bool LockUSB;
        /// <summary>
        /// Product string of the device chosen by the last successful Open.
        /// </summary>
        public string HardwareDeviceName;

        public int Gain {
            get; set;
        }
        /// <summary>
        /// instanceID is a position among the attached "base_" devices, counted in driver index
        /// order, and Open uses it as a list index.
        /// </summary>
        public BaseComms(int instanceID) {
            m_instanceID = instanceID;
            this.Gain = 0;
        }

        /// <summary>
        /// Writes 32 bytes to a flash segment with command 0x52, so wdata must hold at least 32
        /// bytes, then waits for a separate completion frame with id 95. The segment goes out
        /// big-endian in two bytes: segment 0x0103 sends 0x01 and then 0x03.
        /// </summary>
        public SEND_COMMAND_RESULT WriteFlash(int segment, byte[] wdata) {
            byte[] buf = new byte[2 + 32];
            buf[0] = (byte)(segment >> 8);
            buf[1] = (byte)(segment & 0xFF);
            for (int i = 0; i < 32; i++) {
                buf[2 + i] = wdata[i];
            }

            Status = SLUSBXpressDLL.SI_SetTimeouts(3000, 3000);
            int n = 0;
            // ignoreLock lets this exchange run even if the port is open or locked, and the 3 s
            // timeouts set just above cover the request.
            SEND_COMMAND_RESULT r = SendCommandWithReply(0x52, 2 + 32, buf, out n, true);
            if (r != SEND_COMMAND_RESULT.SUCCESS) { return r; }

            //this command takes a long time and might "fail" on the other side, we need to maintain connection while we attempt to fix it
            byte[] inbuf = new byte[1];
            Stopwatch sw = new Stopwatch();
            sw.Start();
            // The exchange closed the port if it opened it, so the port is reopened here to read
            // the completion frame.
            Open();
            int id;
            // Each pass resets 2 s timeouts and reads into the one-byte inbuf; the loop ends on id
            // 95 or once 5 s have passed.
            do {
                Status = SLUSBXpressDLL.SI_SetTimeouts(2000, 2000);
                ReadFrame(out id, out n, inbuf);
            } while (id != 95 && sw.ElapsedMilliseconds < 5000);
            sw.Stop();
            Close();
            // Restores the 1 s timeouts that Open sets.
            Status = SLUSBXpressDLL.SI_SetTimeouts(1000, 1000);

            if (sw.ElapsedMilliseconds >= 10000) { return SEND_COMMAND_RESULT.BUSY; }

            // n and inbuf here come from the last frame read, not from the request reply, and
            // success needs exactly one payload byte equal to zero.
            if (n == 1 && inbuf[0] == 0) {
                return SEND_COMMAND_RESULT.SUCCESS;
            } else {
                return SEND_COMMAND_RESULT.FAILURE;
            }
        }

        /// <summary>
        /// Reads 32 bytes of a flash segment into rdata with command 0x50. n is 2 while buf holds
        /// 34 bytes, so the exchange sends a two-byte copy holding only the segment, and the reply
        /// is written back over buf.
        /// </summary>
        public SEND_COMMAND_RESULT ReadFlash(int segment, byte[] rdata) {
            byte[] buf = new byte[2 + 32];
            buf[0] = (byte)(segment >> 8);
            buf[1] = (byte)(segment & 0xFF);

            Status = SLUSBXpressDLL.SI_SetTimeouts(3000, 3000);
            int n = 0;
            SEND_COMMAND_RESULT r = SendCommandWithReply(0x50, 2, buf, out n);
            if (r != SEND_COMMAND_RESULT.SUCCESS) { return r; }

            // The reply must echo the segment in its first two bytes and carry 34 bytes in all;
            // segment 0x0103 needs buf[0] to be 0x01 and buf[1] to be 0x03.
            int segcheck = (buf[0] << 8) + buf[1];
            if (segcheck != segment || n != 2 + 32) {
                return SEND_COMMAND_RESULT.FAILURE;
            }

            for (int i = 0; i < 32; i++) {
                rdata[i] = buf[2 + i];
            }
            return SEND_COMMAND_RESULT.SUCCESS;
        }

        /// <summary>
        /// Erases flash with command 0x54 and no payload, then waits on a reopened port for the
        /// completion frame, as WriteFlash does. Success needs a one-byte zero payload in the last
        /// frame read.
        /// </summary>
        public SEND_COMMAND_RESULT EraseFlash() {
            Status = SLUSBXpressDLL.SI_SetTimeouts(3000, 3000);
            byte[] buf = new byte[1] { 0 };
            int n = 0;
            SEND_COMMAND_RESULT r = SendCommandWithReply(0x54, 0, buf, out n);
            if (r != SEND_COMMAND_RESULT.SUCCESS) { return r; }

            //this command takes a long time and might "fail" on the other side, we need to maintain connection while we attempt to fix it
            Open();
            // Polls for a frame of id 95 for about 5 s, as WriteFlash does. The first wait allows
            // 2.5 s; later reads fall back to 1 s.
            Status = SLUSBXpressDLL.SI_SetTimeouts(2500, 2500);
            int id;
            Stopwatch sw = new Stopwatch();
            sw.Start();
            do {
                ReadFrame(out id, out n, buf);
                Status = SLUSBXpressDLL.SI_SetTimeouts(1000, 1000);
            } while (id != 95 && sw.ElapsedMilliseconds < 5000);
            Close();
            Status = SLUSBXpressDLL.SI_SetTimeouts(1000, 1000);

            if (n == 1 && buf[0] == 0) {
                return SEND_COMMAND_RESULT.SUCCESS;
            } else {
                return SEND_COMMAND_RESULT.FAILURE;
            }
        }

        /// <summary>
        /// Counts the attached devices whose product string starts with "base_", without opening
        /// any, and returns 0 if the device count cannot be read. The dictionary keys are driver
        /// indices, so each device is added once.
        /// </summary>
        public static int CountConnectedBases() {
            int numDevs = 0;
            Dictionary<int, string> basenums = new Dictionary<int, string>();
            StringBuilder buildBuf = new StringBuilder(256);

            if (SLUSBXpressDLL.SI_GetNumDevices(ref numDevs) == 0) {
                for (int i = 0; i < numDevs; i++) {
                    int statuscheck = SLUSBXpressDLL.SI_GetProductString(i, buildBuf, 0);
                    string prodstring = buildBuf.ToString();
                    if (prodstring.StartsWith("base_")) {
                        basenums.Add(i, prodstring);
                    }
                }
            }
            return basenums.Count;
        }

        /// <summary>
        /// Index into Open's list of "base_" devices; it is -1 until the constructor sets it.
        /// </summary>
        private int m_instanceID = -1;

        public bool Open() { return Open(true); }
        /// <summary>
        /// Opens the m_instanceID-th "base_" device, records its product string and sets open. It
        /// returns false if no such device is listed or SI_Open fails. For example, with product
        /// strings "other", "base_A" and "base_B" at driver indices 0, 1 and 2 and m_instanceID 1,
        /// driver index 2 is opened.
        /// </summary>
        public bool Open(bool showMessages) {
            int numDevs = 0;
            List<KeyValuePair<int, string>> basenums = new List<KeyValuePair<int, string>>();
            StringBuilder buildBuf = new StringBuilder(256);

            Status = SLUSBXpressDLL.SI_GetNumDevices(ref numDevs);
            if (Status == SLUSBXpressDLL.SI_SUCCESS) {
                for (int i = 0; i < numDevs; i++) {
                    Status = SLUSBXpressDLL.SI_GetProductString(i, buildBuf, SLUSBXpressDLL.SI_RETURN_SERIAL_NUMBER);
                    if (buildBuf.ToString().StartsWith("base_")) {
                        basenums.Add(new KeyValuePair<int, string>(i, buildBuf.ToString()));
                    }
                }
            }

            if (basenums.Count == 0) {
                return false;
            }

            // Timeouts are set before the device is opened, so later reads on this handle give up
            // after 1 s.
            Status = SLUSBXpressDLL.SI_SetTimeouts(1000, 1000);

            Status = SLUSBXpressDLL.SI_Open(basenums[m_instanceID].Key, ref hUSBDevice);
            if (Status != SLUSBXpressDLL.SI_SUCCESS) {
                return false;
            }
            HardwareDeviceName = basenums[m_instanceID].Value;

            open = true;
            return true;
        }

        /// <summary>
        /// Releases hUSBDevice; a caller that opened the port itself must call this, because
        /// SendCommandWithReply returns BUSY while open is true.
        /// </summary>
        public bool Close() {
            Status = SLUSBXpressDLL.SI_Close(hUSBDevice);
            if (Status != SLUSBXpressDLL.SI_SUCCESS) {
                return false;
            }
            open = false;
            return true;
        }

        /// <summary>
        /// Fills buf from index 0 with repeated driver reads, each one landing at the next unfilled
        /// byte, until num bytes have arrived. It returns 2 without reading if buf is shorter than
        /// num, the first failing status if a read fails, or SI_SUCCESS once all bytes are in. With
        /// num 0 it returns whatever Status already held.
        /// </summary>
        public int Read(int num, Byte[] buf) {
            int nr = 0;
            int n2 = 0;
            if (buf.Length < num) { return 2; }
            while (n2 < num) {
                Status = SLUSBXpressDLL.SI_Read(hUSBDevice, ref (buf[n2]), num - n2, ref nr, SLUSBXpressDLL.SI_RETURN_SERIAL_NUMBER);
                if (Status != SLUSBXpressDLL.SI_SUCCESS) { return Status; }
                n2 += nr;
            }
            return Status;
        }

        /// <summary>
        /// Writes the frame 0xA4 with an empty payload and reads no reply; it returns true only if
        /// both bytes went out.
        /// </summary>
        public bool Abort() {
            Int32 retval = 0;
            byte[] buf = { 0xA4, 0 };
            Status = SLUSBXpressDLL.SI_Write(hUSBDevice, ref (buf[0]), 2, ref retval, SLUSBXpressDLL.SI_RETURN_SERIAL_NUMBER);
            if (retval != 2 || Status != SLUSBXpressDLL.SI_SUCCESS) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes frame 0xA0 with a one-byte payload holding the sensor number cut to its low byte,
        /// so 260 becomes 4. The caller reads the replies, as PairSensor does.
        /// </summary>
        public bool PairRequest(int sensorNumber) {
            Int32 retval = 0;
            byte[] buf = { 0xA0, 0x01, (byte)sensorNumber };
            Status = SLUSBXpressDLL.SI_Write(hUSBDevice, ref (buf[0]), 3, ref retval, SLUSBXpressDLL.SI_RETURN_SERIAL_NUMBER);
            if (retval != 3 || Status != SLUSBXpressDLL.SI_SUCCESS) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Enters streaming by writing frame 0xF0 and expects the next frame to have id 0xF1; the
        /// port must already be open. The reply payload is read into the same two-byte buf, so a
        /// reply with more than two payload bytes makes ReadFrame fail.
        /// </summary>
        public bool Start() {
            UInt32 sent = 0;
            byte[] buf = new byte[2] { 0xF0, 0 };
            Status = SLUSBXpressDLL.SI_Write(hUSBDevice, buf, 2, ref sent, SLUSBXpressDLL.SI_RETURN_SERIAL_NUMBER);
            if (sent != 2 || Status != SLUSBXpressDLL.SI_SUCCESS) {
                return false;
            }

            //check reply
            int reply;
            int rl = (int)sent;
            if (ReadFrame(out reply, out rl, buf) == SLUSBXpressDLL.SI_SUCCESS) {
                if (reply != 0xf1) {
                    return false;
                }
            } else {
                // reply is 0 here when the header itself could not be read.
                ApiTrace.Message("Failed to enter Stream Data mode, received type {0} packet instead of 0xF1", reply);
                return false;
            }
            return true;
        }


        /// <summary>
        /// The same exchange as Start, with command 0xE8 and expected reply 0xE9.
        /// </summary>
        public bool StartSensorAllocation() {
            //send reassignment command to base
            UInt32 sent = 0;
            byte[] buf = new byte[2] { 0xE8, 0 };
            Status = SLUSBXpressDLL.SI_Write(hUSBDevice, buf, 2, ref sent, SLUSBXpressDLL.SI_RETURN_SERIAL_NUMBER);
            if (sent != 2 || Status != SLUSBXpressDLL.SI_SUCCESS) {
                return false;
            }

            //check reply
            int reply;
            int rl = (int)sent;
            if (ReadFrame(out reply, out rl, buf) == SLUSBXpressDLL.SI_SUCCESS) {
                if (reply != 0xe9) {
                    return false;
                }
            } else {
                ApiTrace.Message("Failed to enter Allocate Sensor mode, received type {0} packet instead of 0xE9", reply);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads 16 three-byte SIDs as two 24-byte halves, with command 0xAC for slots 0-7 and 0xAE
        /// for slots 8-15, and decodes them. A slot of FF FF FF becomes -1.
        /// </summary>
        public int[] GetReassignmentPacket() {
            int[] reallocationArray = new int[16];
            for (int i = 0; i < 16; i++) {
                reallocationArray[i] = -1;
            }

            //get reassignment packet
            int n = 0;
            byte[] data1 = new byte[24];
            // A reply that does not come is an error, not a packet of zero SIDs.
            if (SendCommandWithReply(0xAC, 0, data1, out n) != SEND_COMMAND_RESULT.SUCCESS) {//24 byte reply
                throw new InvalidConfigurationException("Could not read the reassignment packet from the base.");
            }

            int m = 0;
            byte[] data2 = new byte[24];
            if (SendCommandWithReply(0xAE, 0, data2, out m) != SEND_COMMAND_RESULT.SUCCESS) {//24 byte reply
                throw new InvalidConfigurationException("Could not read the reassignment packet from the base.");
            }

            byte[] combined = new byte[48];
            data1.CopyTo(combined, 0);
            data2.CopyTo(combined, 24);

            //process data into the new sid array
            byte[] tmp = new byte[4];
            // Each SID is three bytes, most significant first, placed into the low three bytes of
            // a little-endian int, so the bytes 12 34 56 give 0x123456. BitConverter follows the
            // machine byte order, so this decoding needs a little-endian host.
            for (int i = 0; i < 16; ++i) {
                tmp[3] = 0;
                tmp[2] = combined[i * 3 + 0];
                tmp[1] = combined[i * 3 + 1];
                tmp[0] = combined[i * 3 + 2];
                reallocationArray[i] = BitConverter.ToInt32(tmp, 0);
                if (reallocationArray[i] == 0x00FFFFFF) {
                    reallocationArray[i] = -1;
                }
            }
            return reallocationArray;
        }

        /// <summary>
        /// The inverse of GetReassignmentPacket: it sends slots 0-7 with command 0xA8 and, only if
        /// that succeeds, slots 8-15 with 0xAA, each SID as its low three bytes, most significant
        /// first. -1 encodes as FF FF FF, which the reader maps back to -1, and bits above the low
        /// 24 are dropped.
        /// </summary>
        public SEND_COMMAND_RESULT SendReassignmentPacket(int[] reallocationArray) {
            //verify reassignment array size...
            if (reallocationArray.Length != 16) {
                ApiTrace.Message("Reallocation array incomplete (expecting 16 SID values)");
                return SEND_COMMAND_RESULT.FAILURE;
            }

            //convert array to byte array... That makes no sense...
            byte[] combined = new byte[24];
            for (int i = 0; i < 8; ++i) {
                // On a little-endian host t[0] is the lowest byte, so 0x123456 is written as 12 34
                // 56.
                byte[] t = BitConverter.GetBytes(reallocationArray[i]);
                combined[i * 3 + 0x00] = t[2];
                combined[i * 3 + 0x01] = t[1];
                combined[i * 3 + 0x02] = t[0];
            }

            //send reassignment packet
            int n = 0;
            // The reply is written back over combined and is not used afterwards.
            SEND_COMMAND_RESULT r = SendCommandWithReply(0xA8, 24, combined, out n);
            if (r != SEND_COMMAND_RESULT.SUCCESS) { return r; }

            byte[] combined2 = new byte[24];
            for (int i = 0; i < 8; ++i) {
                byte[] t = BitConverter.GetBytes(reallocationArray[i + 8]);
                combined2[i * 3 + 0x00] = t[2];
                combined2[i * 3 + 0x01] = t[1];
                combined2[i * 3 + 0x02] = t[0];
            }

            //send reassignment packet
            int m = 0;
            r = SendCommandWithReply(0xAA, 24, combined2, out m);
            if (r != SEND_COMMAND_RESULT.SUCCESS) { return r; }

            return SEND_COMMAND_RESULT.SUCCESS;
        }

        /// <summary>
        /// Enters streaming with command 0xF4 and expects reply 0xF5; as with Start, the port must
        /// be open.
        /// </summary>
        public bool StartWithTriggers() {
            Int32 sent = 0;
            byte[] buf = new byte[2] { 0xF4, 0 };
            Status = SLUSBXpressDLL.SI_Write(hUSBDevice, ref (buf[0]), 2, ref sent, SLUSBXpressDLL.SI_RETURN_SERIAL_NUMBER);
            if (sent != 2 || Status != SLUSBXpressDLL.SI_SUCCESS) {
                return false;
            }

            int id;
            if (ReadFrame(out id, out sent, buf) == SLUSBXpressDLL.SI_SUCCESS) {
                if (id != 0xF5) {
                    return false;
                }
            } else {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Command 0xF6 with reply 0xF7; TaltarexUtils calls this after Open to start streaming.
        /// </summary>
        public bool StartWithNoTriggers() {
            UInt32 sent = 0;
            byte[] buf = new byte[2] { 0xF6, 0 };
            Status = SLUSBXpressDLL.SI_Write(hUSBDevice, buf, 2, ref sent, SLUSBXpressDLL.SI_RETURN_SERIAL_NUMBER);
            if (sent != 2 || Status != SLUSBXpressDLL.SI_SUCCESS) {
                return false;
            }

            int id; int rl = (int)sent;
            if (ReadFrame(out id, out rl, buf) == SLUSBXpressDLL.SI_SUCCESS) {
                if (id != 0xF7) {
                    ApiTrace.Message("Start reply not received!");
                    return false;
                }
            } else {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Command 0xEC with reply 0xED.
        /// </summary>
        public bool StartWithStartTrigger() {
            UInt32 sent = 0;
            byte[] buf = new byte[2] { 0xEC, 0 };
            Status = SLUSBXpressDLL.SI_Write(hUSBDevice, buf, 2, ref sent, SLUSBXpressDLL.SI_RETURN_SERIAL_NUMBER);
            if (sent != 2 || Status != SLUSBXpressDLL.SI_SUCCESS) {
                return false;
            }

            int id; int rl = (int)sent;
            if (ReadFrame(out id, out rl, buf) == SLUSBXpressDLL.SI_SUCCESS) {
                if (id != 0xED) {
                    return false;
                }
            } else {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Command 0xEE with reply 0xEF.
        /// </summary>
        public bool StartWithStopTrigger() {
            UInt32 sent = 0;
            byte[] buf = new byte[2] { 0xEE, 0 };
            Status = SLUSBXpressDLL.SI_Write(hUSBDevice, buf, 2, ref sent, SLUSBXpressDLL.SI_RETURN_SERIAL_NUMBER);
            if (sent != 2 || Status != SLUSBXpressDLL.SI_SUCCESS) {
                return false;
            }

            int id; int rl = (int)sent;
            if (ReadFrame(out id, out rl, buf) == SLUSBXpressDLL.SI_SUCCESS) {
                if (id != 0xEF) {
                    return false;
                }
            } else {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes 0xF2, then drains incoming frames, which may still be stream data, until one with
        /// id 0xF3 arrives; it returns false if a read fails first, for example on a timeout.
        /// </summary>
        public bool Stop() {
            Int32 sent = 0;
            byte[] buf = new byte[2] { 0xF2, 0 };
            Status = SLUSBXpressDLL.SI_Write(hUSBDevice, ref (buf[0]), 2, ref sent, SLUSBXpressDLL.SI_RETURN_SERIAL_NUMBER);
            if (sent != 2 || Status != SLUSBXpressDLL.SI_SUCCESS) {
                return false;
            }

            // 256 bytes hold any payload, since the length byte is at most 255.
            buf = new byte[256];
            int id;
            int cont = ReadFrame(out id, out sent, buf);
            while (cont == SLUSBXpressDLL.SI_SUCCESS) {
                if (id == 0xf3) {
                    return true;
                }
                cont = ReadFrame(out id, out sent, buf);
            }
            return false;
        }

        /// <summary>
        /// Writes one frame: the command, n as a length byte, then n payload bytes. buf holds 36
        /// bytes, so n can be at most 34, and data may be null when n is 0 because the copy loop
        /// then never runs. It returns true only if all n + 2 bytes were written.
        /// </summary>
        public bool SendCommand(byte command, int n, Byte[] data) {
            Int32 sent = 0;
            byte[] buf = new byte[36];
            buf[0] = command;
            buf[1] = (byte)(n);
            for (int i = 0; i < n; i++) {
                buf[2 + i] = data[i];
            }
            Status = SLUSBXpressDLL.SI_Write(hUSBDevice, ref (buf[0]), n + 2, ref sent, SLUSBXpressDLL.SI_RETURN_SERIAL_NUMBER);
            if (sent != n + 2 || Status != SLUSBXpressDLL.SI_SUCCESS) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Entry point for request/reply exchanges. It returns BUSY with nr set to 0 if another
        /// exchange holds LockUSB or the caller left the port open, unless ignoreLock is set.
        /// Otherwise the retry count starts at 0 and is shared by every recursive attempt.
        /// </summary>
        public SEND_COMMAND_RESULT SendCommandWithReply(byte command, int n, Byte[] data, out int nr, bool ignoreLock = false) {
            if (LockUSB || open) { if (!ignoreLock) { nr = 0; return SEND_COMMAND_RESULT.BUSY; } }
            int retries = 0;
            return SendCommandWithReplyInternal(command, n, data, out nr, ref retries);
        }

        /// <summary>
        /// Opens the port unless it is already open, sends the command, reads one reply frame into
        /// data, and closes again only if it opened the port here. A failed read or a reply id of
        /// 0xFF, 0x16 or 0x07 leads to a resync, and a wrong id leads to a plain retry; both
        /// recurse with the same retry count. nr is the reply's payload length, and data is
        /// overwritten with the reply.
        /// </summary>
        private SEND_COMMAND_RESULT SendCommandWithReplyInternal(byte command, int n, Byte[] data, out int nr, ref int retries) {
            LockUSB = true;
            int replyId;
            nr = 0;

            //were we already open, skip reopen at function end if so
            bool opened = false;
            if (!open) {
                if (!Open()) {
                    LockUSB = false;
                    return SEND_COMMAND_RESULT.FAILURE;
                }
                opened = true;
            }

            // When n equals data.Length the buffer is sent as it is; when n is smaller, a copy of
            // the first n bytes is sent instead, as in ReadFlash and ResetBase.
            if (n == data.Length && !SendCommand(command, n, data)) {
                if (opened) { Close(); }
                LockUSB = false;
                return SEND_COMMAND_RESULT.FAILURE;
            }
            if (n < data.Length) {
                byte[] newData = new byte[n];
                for (int i = 0; i < n; ++i) {
                    newData[i] = data[i];
                }
                SendCommand(command, n, newData);
            }

            // 0x07 is also the frame id that MeasureDroppedFrameCounts reads from the stream, so a
            // stream frame arriving in place of the reply lands here.
            if (ReadFrame(out replyId, out nr, data) != SLUSBXpressDLL.SI_SUCCESS || replyId == 0xFF || replyId == 0x16 || replyId == 0x07) {
                retries++;
                if (retries > 50) {
                    ApiTrace.Message("Resync to USB failed.");
                    if (opened) { Close(); }
                    LockUSB = false;
                    return SEND_COMMAND_RESULT.FAILURE;
                }
                ApiTrace.Message("Resync to USB  (attempt " + retries + ")... [received: " + replyId + "]");

                bool rsync = false;
                uint queueStatus = 0, queueSize = 0;
                SLUSBXpressDLL.SI_CheckRXQueue(hUSBDevice, ref queueStatus, ref queueSize);
                rsync = (queueStatus != 0);//queue not zero means we cant turn off streaming, it will break a subsequent replyId, causing other packets type failures with a full close/open aswell

                // For any id other than 0xFF, bytes are scanned for a 0x02 and the five bytes
                // after it are read. The scan stops once any of those five matches its listed
                // value, the queue check has set rsync, or a read fails.
                if (replyId != 0xFF) {
                    //need to re sync to usb... Keep reading stream until we find something that looks like type 0x02 packet with tail of type 0x97 at end
                    byte[] start = new byte[1];
                    byte[] rest = new byte[5];
                    while (true) {
                        while (start[0] != 2) {
                            if (Read(1, start) != 0) { rsync = true; break; }
                        }
                        if (Read(5, rest) != 0) { rsync = true; break; }
                        if (rsync || rest[0] == 0x14 || rest[1] == 0xDE || rest[2] == 0x15 || rest[3] == 0x00 || rest[4] == 0x45) {
                            break;
                        }
                    }
                }

                // On this path the port is closed if it was opened here, and the whole exchange is
                // retried; LockUSB stays set across the recursion.
                if (rsync) {
                    if (opened) { Close(); }
                    return SendCommandWithReplyInternal(command, n, data, out nr, ref retries);
                }

                // Otherwise both driver buffers are flushed around a 0xFA frame with no payload,
                // the same command ResetBase sends, before the retry.
                SLUSBXpressDLL.SI_FlushBuffers(hUSBDevice, 1, 1);
                SendCommand(0xFA, 0, null);//make sure we are not streaming, otherwise we get stuck in the loop...
                SLUSBXpressDLL.SI_FlushBuffers(hUSBDevice, 1, 1);
                if (opened) { Close(); }
                return SendCommandWithReplyInternal(command, n, data, out nr, ref retries);
            }

            // The reply id must be the command plus one, e.g. 0x50 expects 0x51 and 0xD2 expects
            // 0xD3. Any other id retries the whole exchange, counted with the resyncs above.
            if (replyId != command + 1) {
                retries++;
                if (opened) { Close(); }
                if (retries > 50) {
                    ApiTrace.Message("Reply to command {0} not received.", command);
                    LockUSB = false;
                    return SEND_COMMAND_RESULT.FAILURE;
                }
                return SendCommandWithReplyInternal(command, n, data, out nr, ref retries);
            }

            if (opened) { Close(); }
            LockUSB = false;
            return SEND_COMMAND_RESULT.SUCCESS;
        }


        /// <summary>
        /// Reads one frame: a header holding the type and length bytes, then that many payload
        /// bytes into buf from index 0. type and n keep the header values even if the payload read
        /// fails, and a buf shorter than n makes Read return 2.
        /// </summary>
        public int ReadFrame(out int type, out int n, Byte[] buf) {
            byte[] hdr = new byte[2];
            type = 0;
            n = 0;
            int retval = Read(2, hdr);
            if (retval != SLUSBXpressDLL.SI_SUCCESS) {
                return retval;
            }
            type = hdr[0];
            n = hdr[1];
            if (n > 0) {
                int retval2 = Read(n, buf);
                if (retval2 != SLUSBXpressDLL.SI_SUCCESS) {
                    ApiTrace.Message("readframe failed: {0}", retval2);
                    return retval2;
                }
            }
            return retval;
        }

        /// <summary>
        /// Flushes the driver buffers with both flags set, without reading anything.
        /// </summary>
        public void CleanseBuffers() {
            SLUSBXpressDLL.SI_FlushBuffers(hUSBDevice, 1, 1);
        }

        /// <summary>
        /// Discards incoming bytes one at a time until a read fails, which on an idle line happens
        /// at the read timeout.
        /// </summary>
        public void Flush() {
            byte[] buf = new byte[1];
            while (Read(1, buf) == SLUSBXpressDLL.SI_SUCCESS) ;
        }

        public bool EnableUpsampling(bool enable) {
            return false;
        }

        /// <summary>
        /// Sends 0xFA with an empty payload and waits for 0xFB; the 1024-byte buffer only receives
        /// the reply.
        /// </summary>
        public SEND_COMMAND_RESULT ResetBase() {
            byte[] buf = new byte[1024];
            int n;
            SEND_COMMAND_RESULT r = SendCommandWithReply(0xFA, 0, buf, out n);
            return r;
        }

        /// <summary>
        /// Sends the four values with command 0xB2, one byte each, and expects 0xB3. Each value is
        /// cut to its low byte, so 300 goes out as 44.
        /// </summary>
        public SEND_COMMAND_RESULT SetBaseFrequency(int freq1, int freq2, int freq3, int freq4) {
            int n = 0;
            byte[] data = new byte[] { (byte)freq1, (byte)freq2, (byte)freq3, (byte)freq4 };
            return SendCommandWithReply(0xB2, 4, data, out n);
        }
    }
}
