/*
 * Captures or picks a photo; both take optional options and may return null.
 */
namespace TordeVo.Interfaces;

public interface IImageOrientationService
{
	Task<FileResult?> CapturePhotoAsync(MediaPickerOptions? options = null);
	Task<FileResult?> PickPhotoAsync(MediaPickerOptions? options = null);
}
