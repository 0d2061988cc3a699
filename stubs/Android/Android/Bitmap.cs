// Stand-in for the Android host (not the real API): bitmaps with real ARGB pixels, decoded from
// the PNG files of the app's resources.
using System;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using Android.Content.Res;

namespace Android.Graphics
{
    public class Bitmap : Java.Lang.Object
    {
        private readonly int[] mPixels;
        private readonly Config mConfig;

        public sealed class Config : Java.Lang.Object
        {
            public static readonly Config Argb8888 = new Config();
        }

        private Bitmap(int width, int height, Config config, int[] pixels)
        {
            if (width <= 0 || height <= 0)
            {
                throw new ArgumentException("width and height must be > 0");
            }
            Width = width;
            Height = height;
            mConfig = config;
            mPixels = pixels ?? new int[width * height];
        }

        public int Width { get; }
        public int Height { get; }
        public int ByteCount => Width * Height * 4;
        public bool IsRecycled { get; private set; }

        public static Bitmap CreateBitmap(int width, int height, Config config)
        {
            return new Bitmap(width, height, config, null);
        }

        internal static Bitmap FromPixels(int width, int height, int[] pixels)
        {
            return new Bitmap(width, height, Config.Argb8888, pixels);
        }

        /// <summary>Nearest-pixel scaling, so the colours stay exact.</summary>
        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            // filter is ignored: Android blends neighbouring pixels when it is true, but this stub
            // always takes the nearest one.
            var pixels = new int[dstWidth * dstHeight];
            for (int y = 0; y < dstHeight; y++)
            {
                for (int x = 0; x < dstWidth; x++)
                {
                    pixels[y * dstWidth + x] = src.mPixels[(y * src.Height / dstHeight) * src.Width + x * src.Width / dstWidth];
                }
            }
            return new Bitmap(dstWidth, dstHeight, src.mConfig, pixels);
        }

        public Config GetConfig()
        {
            return mConfig;
        }

        public int GetPixel(int x, int y)
        {
            if (x < 0 || y < 0 || x >= Width || y >= Height)
            {
                throw new ArgumentException("x and y must be within the bitmap");
            }
            return mPixels[y * Width + x];
        }

        public void SetPixel(int x, int y, int color)
        {
            // No bounds check, unlike Android, which throws; an x past Width writes into the next
            // row.
            mPixels[y * Width + x] = color;
        }

        public void GetPixels(int[] pixels, int offset, int stride, int x, int y, int width, int height)
        {
            for (int row = 0; row < height; row++)
            {
                Array.Copy(mPixels, (y + row) * Width + x, pixels, offset + row * stride, width);
            }
        }

        public void SetPixels(int[] pixels, int offset, int stride, int x, int y, int width, int height)
        {
            for (int row = 0; row < height; row++)
            {
                Array.Copy(pixels, offset + row * stride, mPixels, (y + row) * Width + x, width);
            }
        }

        public void Recycle()
        {
            // Only sets the flag, so the pixels stay readable, where Android throws on GetPixel
            // after Recycle.
            IsRecycled = true;
        }
    }

    /// <summary>
    /// Decodes a resource's PNG file (8 bits a channel); a resource with no PNG file gives a blank
    /// 100x100 bitmap.
    /// </summary>
    public static class BitmapFactory
    {
        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }
            public int InSampleSize { get; set; }
            public int OutWidth { get; set; }
            public int OutHeight { get; set; }
        }

        public static Bitmap DecodeResource(Resources res, int id)
        {
            return DecodeResource(res, id, null);
        }

        public static Bitmap DecodeResource(Resources res, int id, Options opts)
        {
            string file = res.FileOf(id, "drawable");
            Bitmap bitmap = file != null && file.EndsWith(".png") ? ReadPng(file) : Bitmap.CreateBitmap(100, 100, Bitmap.Config.Argb8888);
            int sample = opts == null ? 1 : Math.Max(1, opts.InSampleSize);
            if (sample > 1)
            {
                // InSampleSize is used as given here, while Android rounds it down to a power of
                // 2, so 3 gives a third of the size here but a half on Android.
                bitmap = Bitmap.CreateScaledBitmap(bitmap, Math.Max(1, bitmap.Width / sample), Math.Max(1, bitmap.Height / sample), false);
            }
            if (opts != null)
            {
                opts.OutWidth = bitmap.Width;
                opts.OutHeight = bitmap.Height;
                if (opts.InJustDecodeBounds)
                {
                    return null;
                }
            }
            return bitmap;
        }

        public static Task<Bitmap> DecodeResourceAsync(Resources res, int id)
        {
            return Task.FromResult(DecodeResource(res, id, null));
        }

        public static Task<Bitmap> DecodeResourceAsync(Resources res, int id, Options opts)
        {
            return Task.FromResult(DecodeResource(res, id, opts));
        }

        /// <summary>A PNG read from the stream, or null when it holds none this host decodes.</summary>
        public static Bitmap DecodeStream(Stream stream)
        {
            try
            {
                return ReadPng(stream, "stream");
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static Bitmap ReadPng(string file) => ReadPng(File.OpenRead(file), file);

        private static Bitmap ReadPng(Stream stream, string file)
        {
            using var reader = new BinaryReader(stream);
            reader.ReadBytes(8);
            int width = 0, height = 0, colorType = 0;
            byte[] palette = null, alpha = null;
            var data = new MemoryStream();
            while (true)
            {
                byte[] len = reader.ReadBytes(4);
                int length = len[0] << 24 | len[1] << 16 | len[2] << 8 | len[3];
                string type = new string(reader.ReadChars(4));
                byte[] chunk = reader.ReadBytes(length);
                reader.ReadBytes(4);
                if (type == "IHDR")
                {
                    width = chunk[0] << 24 | chunk[1] << 16 | chunk[2] << 8 | chunk[3];
                    height = chunk[4] << 24 | chunk[5] << 16 | chunk[6] << 8 | chunk[7];
                    colorType = chunk[9];
                    if (chunk[8] != 8 || chunk[12] != 0)
                    {
                        throw new NotSupportedException(file + ": only 8-bit, non-interlaced PNGs");
                    }
                }
                else if (type == "PLTE") palette = chunk;
                else if (type == "tRNS") alpha = chunk;
                else if (type == "IDAT") data.Write(chunk, 0, chunk.Length);
                else if (type == "IEND") break;
            }
            int bpp = colorType switch { 0 => 1, 2 => 3, 3 => 1, 4 => 2, 6 => 4, _ => throw new NotSupportedException(file) };
            data.Position = 0;
            var raw = new MemoryStream();
            using (var z = new ZLibStream(data, CompressionMode.Decompress))
            {
                z.CopyTo(raw);
            }
            byte[] bytes = raw.ToArray();
            int rowLength = width * bpp;
            var prev = new byte[rowLength];
            var pixels = new int[width * height];
            for (int y = 0; y < height; y++)
            {
                int start = y * (rowLength + 1);
                byte filter = bytes[start];
                var row = new byte[rowLength];
                for (int i = 0; i < rowLength; i++)
                {
                    int a = i >= bpp ? row[i - bpp] : 0, b = prev[i], c = i >= bpp ? prev[i - bpp] : 0;
                    int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
                    int predictor = filter switch
                    {
                        1 => a,
                        2 => b,
                        3 => (a + b) / 2,
                        4 => pa <= pb && pa <= pc ? a : pb <= pc ? b : c,
                        _ => 0
                    };
                    row[i] = (byte)(bytes[start + 1 + i] + predictor);
                }
                for (int x = 0; x < width; x++)
                {
                    int o = x * bpp;
                    int r, g, b, a = 255;
                    if (colorType == 3)
                    {
                        int index = row[o];
                        r = palette[index * 3]; g = palette[index * 3 + 1]; b = palette[index * 3 + 2];
                        if (alpha != null && index < alpha.Length) a = alpha[index];
                    }
                    else if (colorType == 0 || colorType == 4)
                    {
                        r = g = b = row[o];
                        if (colorType == 4) a = row[o + 1];
                    }
                    else
                    {
                        r = row[o]; g = row[o + 1]; b = row[o + 2];
                        if (colorType == 6) a = row[o + 3];
                    }
                    pixels[y * width + x] = a << 24 | r << 16 | g << 8 | b;
                }
                prev = row;
            }
            return Bitmap.FromPixels(width, height, pixels);
        }
    }
}
