// Stand-in for Corcav.Behaviors: EventToCommand runs its command when the named event of its element fires.
using System;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace Corcav.Behaviors
{
    public static class Interaction
    {
        public static readonly BindableProperty BehaviorsProperty =
            BindableProperty.CreateAttached("Behaviors", typeof(BehaviorCollection), typeof(Interaction), null,
                propertyChanged: (b, o, n) =>
                {
                    foreach (var behavior in (BehaviorCollection)n)
                        behavior.Attach((View)b);
                });

        public static BehaviorCollection GetBehaviors(BindableObject view)
        {
            return (BehaviorCollection)view.GetValue(BehaviorsProperty);
        }

        public static void SetBehaviors(BindableObject view, BehaviorCollection value)
        {
            view.SetValue(BehaviorsProperty, value);
        }
    }

    public class BehaviorCollection : ObservableCollection<EventToCommand>
    {
    }

    public class EventToCommand : BindableObject
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommand));

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(EventToCommand));

        public string EventName { get; set; }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        internal void Attach(View view)
        {
            BindingContext = view.BindingContext;
            view.BindingContextChanged += (s, e) => BindingContext = view.BindingContext;
            EventInfo info = view.GetType().GetRuntimeEvent(EventName);
            MethodInfo handler = typeof(EventToCommand).GetTypeInfo().GetDeclaredMethod(nameof(OnEvent));
            info.AddEventHandler(view, handler.CreateDelegate(info.EventHandlerType, this));
        }

        void OnEvent(object sender, EventArgs e)
        {
            object parameter = IsSet(CommandParameterProperty) ? CommandParameter : e;
            if (Command != null && Command.CanExecute(parameter))
                Command.Execute(parameter);
        }
    }
}
