// Stand-in for FFImageLoading's transformations (only the members the app sets); no image is drawn here.
namespace FFImageLoading.Work
{
    public interface ITransformation { }
}

namespace FFImageLoading.Transformations
{
    public class CircleTransformation : FFImageLoading.Work.ITransformation
    {
        public double BorderSize { get; set; }
        public string? BorderHexColor { get; set; }
    }
}
