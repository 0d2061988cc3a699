using System;
using System.IO;
using System.Text;
using SolmeLix.EvrelixDevices;

namespace SolmeLix.Android.DataSource
{
    /// <summary>
    /// The app's log handle for the pipeline (IFileThing): each call appends one line to
    /// SolmeLixLog.txt in the public Downloads folder, beside the trace log.
    /// </summary>
    public class FileStuff : IFileThing
    {
        private readonly object mLock = new object();
        private readonly string mPath = Path.Combine(global::Android.OS.Environment.GetExternalStoragePublicDirectory(
            global::Android.OS.Environment.DirectoryDownloads).AbsolutePath, "SolmeLixLog.txt");

        public void SaveFile(string path)
        {
            Append(path);
        }

        public void SaveBytes(byte[,] data)
        {
            // One line per row of the block, bytes as hex.
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < data.GetLength(0); i++)
            {
                byte[] row = new byte[data.GetLength(1)];
                for (int j = 0; j < row.Length; j++)
                    row[j] = data[i, j];
                sb.Append(BitConverter.ToString(row)).Append(System.Environment.NewLine);
            }
            Append(sb.ToString().TrimEnd());
        }

        public void SaveBytes(byte[] data, string checksum)
        {
            Append(BitConverter.ToString(data) + " " + checksum);
        }

        private void Append(string text)
        {
            lock (mLock)
            {
                File.AppendAllText(mPath, text + System.Environment.NewLine);
            }
        }
    }
}
