/*
 * Attached properties meant for XAML on an Entry. Setting ApplyLineColor to true adds an
 * EntryLineColorEffect to the view, and setting it to false removes the first such effect found.
 * LineColor only stores a colour on the view.
 */
using System.Linq;
using VELROREL.Effects;
using Xamarin.Forms;

namespace VELROREL
{
    /// <summary>
    /// Attached properties that give an Entry its EntryLineColorEffect and the colour of its line.
    /// </summary>
    public static class LineColorBehavior
    {
        public static readonly BindableProperty ApplyLineColorProperty =
            BindableProperty.CreateAttached("ApplyLineColor", typeof(bool), typeof(LineColorBehavior), false, propertyChanged: OnApplyLineColorChanged);

        public static readonly BindableProperty LineColorProperty =
            BindableProperty.CreateAttached("LineColor", typeof(Color), typeof(LineColorBehavior), Color.Default);

        public static bool GetApplyLineColor(BindableObject view) => (bool)view.GetValue(ApplyLineColorProperty);

        public static void SetApplyLineColor(BindableObject view, bool value) => view.SetValue(ApplyLineColorProperty, value);

        public static Color GetLineColor(BindableObject view) => (Color)view.GetValue(LineColorProperty);

        public static void SetLineColor(BindableObject view, Color value) => view.SetValue(LineColorProperty, value);

        private static void OnApplyLineColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is View view))
                return;

            // propertyChanged runs only when the value really changes, so setting true a second
            // time adds no second effect. Bindables that are not a View are ignored.
            if ((bool)newValue)
                view.Effects.Add(new EntryLineColorEffect());
            else
                view.Effects.Remove(view.Effects.FirstOrDefault(e => e is EntryLineColorEffect));
        }
    }
}
