// Stand-in for Xam.Plugins.Forms.ImageCircle: the round image is drawn by a renderer, so here it is an Image.
using Xamarin.Forms;

namespace ImageCircle.Forms.Plugin.Abstractions
{
    public class CircleImage : Image { }
}
