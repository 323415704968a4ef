// Stand-in for Mono.Android's bitmap types and AndroidX ExifInterface, which this machine cannot have: only the
// members the app calls, doing the real work with SkiaSharp (decode, rotate, read pixels, NV21 to JPEG).
using System;
using System.IO;
using System.Threading.Tasks;
using SkiaSharp;

namespace Android.Graphics
{
    public sealed class Rect(int left, int top, int right, int bottom) : Java.Lang.Object
    {
        public int Left { get; } = left;
        public int Top { get; } = top;
        public int Right { get; } = right;
        public int Bottom { get; } = bottom;
    }

    public sealed class Matrix : Java.Lang.Object
    {
        internal SKMatrix Value { get; private set; } = SKMatrix.Identity;

        public bool PreRotate(float degrees)
        {
            Value = Value.PreConcat(SKMatrix.CreateRotationDegrees(degrees));
            return true;
        }
    }

    public sealed class Bitmap : Java.Lang.Object
    {
        internal SKBitmap Pixels { get; }
        internal Bitmap(SKBitmap pixels) => Pixels = pixels;

        public int Width => Pixels.Width;
        public int Height => Pixels.Height;

        // As on Android: the part (x, y, width, height) of source, transformed by m and moved back to the origin.
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix? m, bool filter)
        {
            var matrix = m?.Value ?? SKMatrix.Identity;
            var bounds = matrix.MapRect(new SKRect(0, 0, width, height));
            var result = new SKBitmap((int)Math.Round(bounds.Width), (int)Math.Round(bounds.Height));
            using var canvas = new SKCanvas(result);
            using var part = new SKBitmap();
            source.Pixels.ExtractSubset(part, new SKRectI(x, y, x + width, y + height));
            using var image = SKImage.FromBitmap(part);
            canvas.Translate(-bounds.Left, -bounds.Top);
            canvas.Concat(matrix);
            canvas.DrawImage(image, 0, 0, filter ? new SKSamplingOptions(SKFilterMode.Linear) : SKSamplingOptions.Default);
            return new Bitmap(result);
        }

        // Packed ARGB ints, one per pixel, rows stride apart.
        public void GetPixels(int[] pixels, int offset, int stride, int x, int y, int width, int height)
        {
            for (var row = 0; row < height; row++)
                for (var col = 0; col < width; col++)
                    pixels[offset + row * stride + col] = (int)(uint)Pixels.GetPixel(x + col, y + row);
        }
    }

    public static class BitmapFactory
    {
        public static Task<Bitmap?> DecodeStreamAsync(Stream stream) =>
            Task.Run(() => SKBitmap.Decode(stream) is { } pixels ? new Bitmap(pixels) : null);
    }

    public enum ImageFormatType { Nv21 = 17 }

    /// <summary>
    /// The format and strides arguments are ignored. The bytes are always read as NV21 with rows
    /// exactly width bytes long, where Android uses the strides given as the row length of each
    /// plane.
    /// </summary>
    public sealed class YuvImage(byte[] yuv, ImageFormatType format, int width, int height, int[]? strides) : Java.Lang.Object
    {
        // NV21: a full Y plane, then one V,U pair for each 2x2 block. BT.601 limited range back to RGB.
        public Task<bool> CompressToJpegAsync(Rect rectangle, int quality, Stream stream) => Task.Run(() =>
        {
            // Neither the rectangle nor the quality is checked, where Android throws
            // IllegalArgumentException for a rectangle outside the image or a quality outside 0 to
            // 100.
            using var bitmap = new SKBitmap(rectangle.Right - rectangle.Left, rectangle.Bottom - rectangle.Top);
            for (var row = 0; row < bitmap.Height; row++)
                for (var col = 0; col < bitmap.Width; col++)
                {
                    int px = rectangle.Left + col, py = rectangle.Top + row;
                    var uv = width * height + py / 2 * width + px / 2 * 2;
                    int c = yuv[py * width + px] - 16, v = yuv[uv] - 128, u = yuv[uv + 1] - 128;
                    bitmap.SetPixel(col, row, new SKColor(Clamp(298 * c + 409 * v + 128), Clamp(298 * c - 100 * u - 208 * v + 128),
                        Clamp(298 * c + 516 * u + 128)));
                }
            using var data = bitmap.Encode(SKEncodedImageFormat.Jpeg, quality);
            data.SaveTo(stream);
            // Always true here, where Android returns false when compression fails.
            return true;
        });

        static byte Clamp(int value) => (byte)Math.Clamp(value >> 8, 0, 255);
    }
}

namespace Android.Graphics
{
    // MAUI Graphics' Android image (Microsoft.Maui.Graphics.Platform.PlatformImage in the Android build), over
    // SkiaSharp: plain net10.0 Graphics only declares it and throws. The app's csproj points the name at this one.
    public sealed class PlatformImage(SKBitmap pixels) : Microsoft.Maui.Graphics.IImage
    {
        public float Width => pixels.Width;
        public float Height => pixels.Height;

        public static Microsoft.Maui.Graphics.IImage? FromStream(Stream stream, Microsoft.Maui.Graphics.ImageFormat format = Microsoft.Maui.Graphics.ImageFormat.Png)
            => SKBitmap.Decode(stream) is { } decoded ? new PlatformImage(decoded) : null;

        public Microsoft.Maui.Graphics.IImage Downsize(float maxWidthOrHeight, bool disposeOriginal = false)
            => Downsize(maxWidthOrHeight, maxWidthOrHeight, disposeOriginal);

        public Microsoft.Maui.Graphics.IImage Downsize(float maxWidth, float maxHeight, bool disposeOriginal = false)
        {
            var scale = Math.Min(1, Math.Min(maxWidth / Width, maxHeight / Height));
            return Resize(Width * scale, Height * scale, Microsoft.Maui.Graphics.ResizeMode.Fit, disposeOriginal);
        }

        public Microsoft.Maui.Graphics.IImage Resize(float width, float height, Microsoft.Maui.Graphics.ResizeMode resizeMode = default, bool disposeOriginal = false)
        {
            var resized = pixels.Resize(new SKImageInfo(Math.Max(1, (int)Math.Round(width)), Math.Max(1, (int)Math.Round(height))), new SKSamplingOptions(SKFilterMode.Linear));
            if (disposeOriginal) pixels.Dispose();
            return new PlatformImage(resized);
        }

        public void Save(Stream stream, Microsoft.Maui.Graphics.ImageFormat format = Microsoft.Maui.Graphics.ImageFormat.Png, float quality = 1)
        {
            var encoding = format == Microsoft.Maui.Graphics.ImageFormat.Jpeg ? SKEncodedImageFormat.Jpeg : SKEncodedImageFormat.Png;
            using var data = pixels.Encode(encoding, (int)(quality * 100));
            data.SaveTo(stream);
        }

        public Task SaveAsync(Stream stream, Microsoft.Maui.Graphics.ImageFormat format = Microsoft.Maui.Graphics.ImageFormat.Png, float quality = 1)
        {
            Save(stream, format, quality);
            return Task.CompletedTask;
        }

        public Microsoft.Maui.Graphics.IImage ToPlatformImage() => this;
        public void Draw(Microsoft.Maui.Graphics.ICanvas canvas, Microsoft.Maui.Graphics.RectF dirtyRect) => canvas.DrawImage(this, dirtyRect.X, dirtyRect.Y, dirtyRect.Width, dirtyRect.Height);
        public void Dispose() => pixels.Dispose();
    }
}

namespace AndroidX.ExifInterface.Media
{
    // Reads the orientation tag of a JPEG's EXIF block.
    public sealed class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";
        readonly int? _orientation;

        public ExifInterface(Stream stream)
        {
            var reader = new BinaryReader(stream);
            // Only a JPEG is read, and any other data leaves the orientation null, where AndroidX
            // ExifInterface also reads PNG, WebP, HEIF and raw images.
            if (reader.ReadByte() != 0xFF || reader.ReadByte() != 0xD8) return;
            // Position and Length need a seekable stream and throw NotSupportedException on one
            // that isn't, where AndroidX reads from any input stream.
            while (stream.Position + 4 <= stream.Length && reader.ReadByte() == 0xFF)
            {
                var marker = reader.ReadByte();
                var length = reader.ReadByte() << 8 | reader.ReadByte();
                if (marker == 0xDA) return;
                var segment = reader.ReadBytes(length - 2);
                if (marker == 0xE1 && segment.Length > 14 && System.Text.Encoding.ASCII.GetString(segment, 0, 4) == "Exif")
                {
                    _orientation = ReadOrientation(segment.AsSpan(6));
                    return;
                }
            }
        }

        static int? ReadOrientation(ReadOnlySpan<byte> tiff)
        {
            var little = tiff[0] == (byte)'I';
            int U16(ReadOnlySpan<byte> t, int at) => little ? t[at] | t[at + 1] << 8 : t[at] << 8 | t[at + 1];
            int U32(ReadOnlySpan<byte> t, int at) => little ? U16(t, at) | U16(t, at + 2) << 16 : U16(t, at) << 16 | U16(t, at + 2);
            var ifd = U32(tiff, 4);
            for (var i = 0; i < U16(tiff, ifd); i++)
            {
                var entry = ifd + 2 + i * 12;
                if (U16(tiff, entry) == 0x0112) return U16(tiff, entry + 8);
            }
            return null;
        }

        /// <summary>
        /// Every tag other than the orientation gives null here, where AndroidX returns the stored
        /// value of any tag it knows.
        /// </summary>
        public string? GetAttribute(string tag) => tag == TagOrientation ? _orientation?.ToString() : null;
    }
}
