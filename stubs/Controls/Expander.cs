// Stand-in for the Expander that Xamarin.Forms 4.8 held: a header, and content shown only while expanded.
using System;
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://xamarin.com/schemas/2014/forms", "Xamarin.Forms")]

namespace Xamarin.Forms
{
    [ContentProperty(nameof(Content))]
    public class Expander : StackLayout
    {
        public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(View), typeof(Expander), null, propertyChanged: (b, o, n) => ((Expander)b).Place((View)o, (View)n, 0));
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(Expander), null, propertyChanged: (b, o, n) => ((Expander)b).Place((View)o, (View)n, 1));
        public static readonly BindableProperty IsExpandedProperty = BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(Expander), false, propertyChanged: (b, o, n) => ((Expander)b).ShowContent());
        public static readonly BindableProperty CollapseAnimationLengthProperty = BindableProperty.Create(nameof(CollapseAnimationLength), typeof(uint), typeof(Expander), 250u);

        readonly TapGestureRecognizer _headerTap = new TapGestureRecognizer();

        public event EventHandler Tapped;

        public Expander()
        {
            Spacing = 0;
            _headerTap.Tapped += (s, e) =>
            {
                IsExpanded = !IsExpanded;
                Tapped?.Invoke(this, EventArgs.Empty);
            };
        }

        public View Header { get => (View)GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public bool IsExpanded { get => (bool)GetValue(IsExpandedProperty); set => SetValue(IsExpandedProperty, value); }
        public uint CollapseAnimationLength { get => (uint)GetValue(CollapseAnimationLengthProperty); set => SetValue(CollapseAnimationLengthProperty, value); }

        void Place(View oldView, View newView, int slot)
        {
            if (oldView != null)
            {
                Children.Remove(oldView);
                oldView.GestureRecognizers.Remove(_headerTap);
            }
            if (newView == null) return;
            Children.Insert(Math.Min(slot, Children.Count), newView);
            if (slot == 0) newView.GestureRecognizers.Add(_headerTap);
            ShowContent();
        }

        void ShowContent()
        {
            // Here the content is shown or hidden at once; the Xamarin.Forms Expander animates the
            // change.
            if (Content != null) Content.IsVisible = IsExpanded;
        }
    }
}
