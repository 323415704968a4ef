/*
 * Takes or picks a photo through MediaPicker, reads its EXIF orientation and writes an upright
 * JPEG copy into the cache directory. Both entry methods return null when the picker yields
 * nothing; otherwise they pass the result to VerifyOrientation, whose "Take" or "Choose" tag picks
 * the rotation table. VerifyOrientation rotates the decoded bitmap, converts its pixels to NV21
 * with ConvertArgbToNv21 and lets YuvImage encode the JPEG. If rotating or encoding throws, the
 * untouched picker result is returned instead.
 */
using Android.Content;
using Android.Graphics;
using AndroidX.ExifInterface.Media;
using TordeVo.Interfaces;
using TordeVo.Services;

namespace TordeVo;

/// <summary>
/// Platform implementation of IImageOrientationService
/// Handles image orientation issues from various sources on Android
/// </summary>
public class ImageOrientationService : IImageOrientationService
{
    public async Task<FileResult?> CapturePhotoAsync(MediaPickerOptions? options = null)
    {
		FileResult fileResult = await MediaPicker.Default.CapturePhotoAsync(options);
		if (fileResult == null)
		{
			return null;
		}
        
		return await VerifyOrientation(fileResult, "Take");
	}

    public async Task<FileResult?> PickPhotoAsync(MediaPickerOptions options = null)
    {
        FileResult fileResult = await MediaPicker.Default.PickPhotoAsync(options);
        if (fileResult == null)
        {
            return null;
        }
        return await VerifyOrientation(fileResult, "Choose");
    }

    /// <summary>
    /// Only the exact string "Take" selects the first table; any other value, such as "Choose",
    /// uses the second. Errors from reading EXIF or decoding are not caught here and propagate
    /// after the finally block disposes the stream.
    /// </summary>
    public async Task<FileResult> VerifyOrientation(FileResult fileResult, string method)
    {
		Stream stream = await fileResult.OpenReadAsync();
        try
        {
            stream.Position = 0;
            ImageOrientation orientation = GetImageOrientation(stream);
            // ExifInterface reads from the stream and moves its position, so it is rewound here;
            // otherwise BitmapFactory would start decoding mid-file.
            stream.Position = 0;
            var originalBitmap = await BitmapFactory.DecodeStreamAsync(stream);
            // The matrix starts as identity, so an orientation matched by no case, such as
            // Undefined, leaves the pixels unrotated and the image is only re-encoded.
            var matrix = new Matrix();
            if (method == "Take")
            {
                switch (orientation)
                {
                    case ImageOrientation.FlipVertical:
                        matrix.PreRotate(180);
                        break;
                    case ImageOrientation.Transpose:
                    case ImageOrientation.Rotate90:
                        matrix.PreRotate(90);
                        break;
                    case ImageOrientation.Transverse:
                    case ImageOrientation.Rotate270:
                        matrix.PreRotate(-90);
                        break;
                }
            }
            else
            {
                switch (orientation)
                {
                    case ImageOrientation.FlipVertical:
                    case ImageOrientation.Rotate180:
                        matrix.PreRotate(180);
                        break;
                    case ImageOrientation.Transpose:
                    case ImageOrientation.Rotate90:
                        matrix.PreRotate(90);
                        break;
                    case ImageOrientation.Transverse:
                    case ImageOrientation.Rotate270:
                        matrix.PreRotate(-90);
                        break;
                }
            }
            if (originalBitmap == null)
                return null;
            try
            {
                // A quarter-turn swaps the dimensions: a 4000x3000 source becomes 3000x4000. The
                // true flag turns on filtering while the bitmap is transformed.
                var rotatedBitmap = Bitmap.CreateBitmap(originalBitmap, 0, 0, originalBitmap.Width, originalBitmap.Height, matrix, true);
                var width = rotatedBitmap.Width;
                var height = rotatedBitmap.Height;
                var pixels = new int[width * height];
                // Fills one ARGB int per pixel, row by row, with a stride equal to the width.
                rotatedBitmap.GetPixels(pixels, 0, width, 0, 0, width, height);
                var yuvimage = new YuvImage(ConvertArgbToNv21(pixels, width, height), ImageFormatType.Nv21, width, height, null);
                using (var jpegStream = new MemoryStream())
                {
                    // The rotation is now baked into the pixels, and quality 100 asks for the
                    // highest JPEG quality.
                    await yuvimage.CompressToJpegAsync(new Android.Graphics.Rect(0, 0, width, height), 100, jpegStream);
                    jpegStream.Position = 0;
                    // A fresh GUID name keeps repeated calls from overwriting earlier results.
                    var jpegFilename = System.IO.Path.Combine(FileSystem.CacheDirectory, $"{Guid.NewGuid()}.jpg");
                    await File.WriteAllBytesAsync(jpegFilename, jpegStream.ToArray());
                    return new FileResult(jpegFilename);
                }
            }
            catch (Exception ex)
            {
                AnalyticsService.Instance.TrackException(ex);
                return fileResult;
            }
        }
        finally
        {
            if (stream != null) await stream.DisposeAsync();
        }
    }

	private ImageOrientation GetImageOrientation(Stream stream)
	{
		var exif = new ExifInterface(stream);
		string orientationString = exif.GetAttribute(ExifInterface.TagOrientation);
		// The tag arrives as a numeric string such as "6", which Enum.Parse accepts as the
		// underlying value. A missing tag maps to Undefined.
		ImageOrientation newOrientation = string.IsNullOrEmpty(orientationString) ? ImageOrientation.Undefined : (ImageOrientation)Enum.Parse(typeof(ImageOrientation), orientationString);
        exif.Dispose();
		return newOrientation;
	}

	private static byte[] ConvertArgbToNv21(int[] argb, int width, int height)
	{
		var frameSize = width * height;
		// A full Y plane plus half as many bytes for chroma: a 4x2 image gets 8 Y bytes and 4
		// chroma bytes at indexes 8 to 11.
		var yuv = new byte[frameSize * 3 / 2];
		int yIndex = 0;
		int uvIndex = frameSize;

		for (var j = 0; j < height; j++)
		{
			for (var i = 0; i < width; i++)
			{
				int index = j * width + i;
				int pixel = argb[index];

				int r = (pixel >> 16) & 0xFF;
				int g = (pixel >> 8) & 0xFF;
				int b = (pixel >> 0) & 0xFF;

				// Integer BT.601 weights. For white (255,255,255): Y = ((220*255+128)>>8)+16 =
				// 235, and U and V both come out at 128.
				int y = ((66 * r + 129 * g + 25 * b + 128) >> 8) + 16;
				int u = ((-38 * r - 74 * g + 112 * b + 128) >> 8) + 128;
				int v = ((112 * r - 94 * g - 18 * b + 128) >> 8) + 128;

				yuv[yIndex++] = (byte)(y < 0 ? 0 : (y > 255 ? 255 : y));

				// Takes one chroma pair per 2x2 block from its top-left pixel, writing V before U
				// as the NV21 layout requires.
				if (j % 2 == 0 && i % 2 == 0)
				{
					yuv[uvIndex++] = (byte)(v < 0 ? 0 : (v > 255 ? 255 : v));
					yuv[uvIndex++] = (byte)(u < 0 ? 0 : (u > 255 ? 255 : u));
				}
			}
		}

		return yuv;
	}
}
