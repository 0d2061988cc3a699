// Stand-in for the Android host (not the real API): Java.IO handed on to System.IO.
using System.IO;
using System.Linq;

namespace Java.IO
{
    public class IOException : Lang.Exception
    {
        public IOException(string message) : base(message)
        {
        }
    }

    /// <summary>A path on the host's file system (System.IO).</summary>
    public class File : Lang.Object
    {
        public File(string pathname)
        {
            Path = pathname;
        }

        public File(File parent, string child) : this(System.IO.Path.Combine(parent.Path, child))
        {
        }

        public string Path { get; }
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);
        public string Name => System.IO.Path.GetFileName(Path.TrimEnd('/'));
        public string Parent => System.IO.Path.GetDirectoryName(AbsolutePath.TrimEnd('/'));
        public bool IsDirectory => Directory.Exists(Path);
        public bool IsFile => System.IO.File.Exists(Path);
        public long FreeSpace => new DriveInfo(AbsolutePath).AvailableFreeSpace;
        public long TotalSpace => new DriveInfo(AbsolutePath).TotalSize;

        public bool Exists() => IsDirectory || IsFile;

        public long Length() => IsFile ? new FileInfo(Path).Length : 0;

        public bool SetReadable(bool readable) => Exists();

        /// <summary>This folder, when its parent exists and it does not.</summary>
        public bool Mkdir()
        {
            if (Exists() || !Directory.Exists(System.IO.Path.GetDirectoryName(AbsolutePath.TrimEnd('/'))))
            {
                return false;
            }
            Directory.CreateDirectory(Path);
            return true;
        }

        public bool Mkdirs()
        {
            if (Exists())
            {
                return false;
            }
            Directory.CreateDirectory(Path);
            return true;
        }

        /// <summary>The folder's entries, or null when this is no folder.</summary>
        public File[] ListFiles()
        {
            return IsDirectory ? Directory.GetFileSystemEntries(Path).Select(p => new File(p)).ToArray() : null;
        }

        /// <summary>A file, or an empty folder; false when there is nothing to delete or the folder is not empty.</summary>
        public bool Delete()
        {
            try
            {
                if (IsFile)
                {
                    System.IO.File.Delete(Path);
                    return true;
                }
                if (IsDirectory && !Directory.EnumerateFileSystemEntries(Path).Any())
                {
                    Directory.Delete(Path);
                    return true;
                }
            }
            catch (System.IO.IOException)
            {
            }
            return false;
        }

        public bool RenameTo(File dest)
        {
            try
            {
                if (IsDirectory)
                {
                    Directory.Move(Path, dest.Path);
                }
                else
                {
                    System.IO.File.Move(Path, dest.Path);
                }
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        public override string ToString() => Path;
    }

    /// <summary>Reads the stream it wraps; Read gives -1 at the end.</summary>
    public class BufferedInputStream : Lang.Object
    {
        private readonly BufferedStream mStream;

        public BufferedInputStream(Stream @in, int size)
        {
            mStream = new BufferedStream(@in, size);
        }

        public int Read(byte[] b, int off, int len)
        {
            int n = mStream.Read(b, off, len);
            return n == 0 && len > 0 ? -1 : n;
        }

        public void Close()
        {
            mStream.Dispose();
        }
    }
}
