namespace TordeVo;

/// <summary>
/// The EXIF orientation tag's values that ImageOrientationService turns.
/// </summary>
public enum ImageOrientation
{
    Undefined = 0,
    Rotate180 = 3,
    FlipVertical = 4,
    Transpose = 5,
    Rotate90 = 6,
    Transverse = 7,
    Rotate270 = 8
}
