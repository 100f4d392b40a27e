// Stand-in for ImageCircle.Forms.Plugin (not served by any registry): an Image that a phone
// renderer would draw clipped to a circle. The app uses only Image's own members.
namespace ImageCircle.Forms.Plugin.Abstractions
{
    public class CircleImage : Xamarin.Forms.Image { }
}
