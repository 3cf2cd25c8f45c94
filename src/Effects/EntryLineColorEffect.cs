/*
 * Names a platform effect that each platform resolves by this ID.
 */
using VELROREL.ViewModels;
using Xamarin.Forms;

namespace VELROREL.Effects
{
    public class EntryLineColorEffect : RoutingEffect
    {
        public EntryLineColorEffect() : base("XamarinValidation.EntryLineColorEffect")
        {

        }
    }
}
