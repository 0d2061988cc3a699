// Stand-in for the Android host (not the real API): Java.Util values and Java.Util.Zip, handed on
// to .NET (System.Globalization, System.Guid, System.IO.Compression).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;

namespace Java.Util
{
    public sealed class Locale : Lang.Object
    {
        public static readonly Locale English = new Locale("en");
        public static readonly Locale Japanese = new Locale("ja");
        public static readonly Locale Chinese = new Locale("zh");

        public Locale(string language)
        {
            Language = language;
        }

        public string Language { get; }

        public static Locale Default { get; set; } = new Locale(CultureInfo.CurrentCulture.TwoLetterISOLanguageName);

        public string ToLanguageTag() => Language;

        public override string ToString() => Language;
    }

    /// <summary>A 128-bit UUID; equal to another of the same value.</summary>
    public sealed class UUID : Lang.Object
    {
        private readonly Guid mValue;

        private UUID(Guid value)
        {
            mValue = value;
        }

        public static UUID FromString(string name) => new UUID(Guid.Parse(name));

        public override bool Equals(object obj) => obj is UUID other && other.mValue == mValue;
        public override int GetHashCode() => mValue.GetHashCode();
        public override string ToString() => mValue.ToString();
    }

    /// <summary>A moment as milliseconds since 1970-01-01 UTC.</summary>
    public class Date : Lang.Object
    {
        public Date(long date)
        {
            Time = date;
        }

        public long Time { get; set; }

        /// <summary>Minutes to add to local time to get UTC at this moment.</summary>
        public int TimezoneOffset => -(int)TimeZoneInfo.Local.GetUtcOffset(DateTimeOffset.FromUnixTimeMilliseconds(Time)).TotalMinutes;

        public bool After(Date when) => Time > when.Time;

        public bool Before(Date when) => Time < when.Time;
    }

    /// <summary>A calendar in the local time zone, set to now when made.</summary>
    public class Calendar : Lang.Object
    {
        private DateTime mLocal;

        private Calendar(DateTime local)
        {
            mLocal = local;
        }

        public static Calendar Instance => new Calendar(DateTime.Now);

        /// <summary>Month is zero-based; milliseconds stay as they were.</summary>
        public void Set(int year, int month, int date, int hourOfDay, int minute, int second)
        {
            mLocal = new DateTime(year, month + 1, date, hourOfDay, minute, second, mLocal.Millisecond, DateTimeKind.Local);
        }

        public long TimeInMillis => new DateTimeOffset(mLocal).ToUnixTimeMilliseconds();

        public Date Time => new Date(TimeInMillis);
    }
}

namespace Java.Util.Zip
{
    public class ZipException : IO.IOException
    {
        public ZipException(string message) : base(message)
        {
        }
    }

    public class ZipEntry : Lang.Object
    {
        public ZipEntry(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    /// <summary>Writes a real zip (System.IO.Compression) into the stream; a repeated entry name is a ZipException.</summary>
    public class ZipOutputStream : Lang.Object
    {
        private readonly Stream mStream;
        private readonly ZipArchive mArchive;
        private readonly HashSet<string> mNames = new HashSet<string>();
        private Stream mEntry;

        public ZipOutputStream(Stream destination)
        {
            mStream = destination;
            mArchive = new ZipArchive(destination, ZipArchiveMode.Create, true);
        }

        public void PutNextEntry(ZipEntry e)
        {
            CloseEntry();
            if (!mNames.Add(e.Name))
            {
                throw new ZipException("duplicate entry: " + e.Name);
            }
            mEntry = mArchive.CreateEntry(e.Name).Open();
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            (mEntry ?? throw new ZipException("no current ZIP entry")).Write(buffer, offset, count);
        }

        public void Flush()
        {
            mEntry?.Flush();
        }

        public void CloseEntry()
        {
            mEntry?.Dispose();
            mEntry = null;
        }

        public void Close()
        {
            CloseEntry();
            mArchive.Dispose();
            mStream.Flush();
        }
    }
}
