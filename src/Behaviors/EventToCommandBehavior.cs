/*
 * Links a view's event, found by name through reflection, to a bound command. On attach it copies
 * the view's binding context and follows later changes, so the Command binding resolves against
 * the view's data. It then builds a delegate of the event's own handler type over OnEvent and
 * subscribes it. Detaching undoes both. The command runs with a null parameter, and only when
 * CanExecute(null) allows it.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace VELROREL
{
    /// <summary>
    /// Runs Command whenever the view raises the event named EventName.
    /// </summary>
    public class EventToCommandBehavior : Behavior<View>
    {
        public static readonly BindableProperty EventNameProperty =
            BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior));

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

        private View _view;
        private EventInfo _event;
        private Delegate _handler;

        public string EventName
        {
            get { return (string)GetValue(EventNameProperty); }
            set { SetValue(EventNameProperty, value); }
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);
            _view = bindable;
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnViewBindingContextChanged;
            // If the view's type has no event with this name, attaching fails at once with an
            // ArgumentException.
            _event = bindable.GetType().GetRuntimeEvent(EventName)
                ?? throw new ArgumentException($"{bindable.GetType().Name} has no event {EventName}");
            // OnEvent takes (object, object), so CreateDelegate can bind it to any handler type
            // whose two arguments are reference types, whatever the event's argument class is.
            _handler = Delegate.CreateDelegate(_event.EventHandlerType, this, GetType().GetTypeInfo().GetDeclaredMethod(nameof(OnEvent)));
            _event.AddEventHandler(bindable, _handler);
        }

        protected override void OnDetachingFrom(View bindable)
        {
            // Removal needs the same delegate instance that was added, which is why _handler is
            // kept.
            _event.RemoveEventHandler(bindable, _handler);
            bindable.BindingContextChanged -= OnViewBindingContextChanged;
            _view = null;
            base.OnDetachingFrom(bindable);
        }

        private void OnViewBindingContextChanged(object sender, EventArgs e)
        {
            BindingContext = _view.BindingContext;
        }

        private void OnEvent(object sender, object eventArgs)
        {
            if (Command != null && Command.CanExecute(null))
                Command.Execute(null);
        }
    }
}
