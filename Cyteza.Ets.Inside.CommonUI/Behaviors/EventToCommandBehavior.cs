/*
 * Turns a named event of a visual element into a command call. On attach it finds the event by
 * reflection, builds a delegate of the event's own handler type over OnEvent, and subscribes it.
 * On detach it removes that same delegate.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace Cyteza.Ets.Inside.CommonUI.Behaviors
{
    /// <summary>
    /// Runs Command whenever the element raises the event named EventName; the command binds
    /// against the element's BindingContext.
    /// </summary>
    public class EventToCommandBehavior : Behavior<VisualElement>
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

        private EventInfo _event;

        private Delegate _handler;

        public string EventName { get; set; }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        protected override void OnAttachedTo(VisualElement bindable)
        {
            base.OnAttachedTo(bindable);
            // Behaviors don't inherit the element's binding context, so it is copied now and again
            // on each change. Without this the Command binding would have no source.
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnBindingContextChanged;
            // EventName must name a public event of the element's runtime type; otherwise _event
            // is null and the next line throws.
            _event = bindable.GetType().GetRuntimeEvent(EventName);
            // Delegate contravariance lets OnEvent's (object, EventArgs) signature bind to any
            // handler type whose arguments derive from EventArgs.
            _handler = GetType().GetTypeInfo().GetDeclaredMethod(nameof(OnEvent)).CreateDelegate(_event.EventHandlerType, this);
            _event.AddEventHandler(bindable, _handler);
        }

        protected override void OnDetachingFrom(VisualElement bindable)
        {
            _event.RemoveEventHandler(bindable, _handler);
            bindable.BindingContextChanged -= OnBindingContextChanged;
            base.OnDetachingFrom(bindable);
        }

        private void OnBindingContextChanged(object sender, EventArgs e)
        {
            BindingContext = ((BindableObject)sender).BindingContext;
        }

        private void OnEvent(object sender, EventArgs e)
        {
            // The event args become the command parameter; a null command, or one that can't
            // execute, ignores the event.
            if (Command?.CanExecute(e) == true)
            {
                Command.Execute(e);
            }
        }
    }
}
