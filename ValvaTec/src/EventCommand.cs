/*
 * Attached properties that let markup tie an ICommand to an event named by a string. Setting Event
 * triggers a reflection lookup of that public instance event on the target object. The handler
 * obtained from EventHooker is then attached to it. EventHooker is given the target object itself,
 * so Command is stored alongside Event on the same element.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace ValvaTec
{
    public static class EventCommand
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.RegisterAttached("Command",
            typeof(ICommand), typeof(EventCommand), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Only Event registers a change callback; setting Command alone attaches nothing.
        /// </summary>
        public static readonly DependencyProperty EventProperty = DependencyProperty.RegisterAttached("Event",
            typeof(string), typeof(EventCommand), new FrameworkPropertyMetadata(string.Empty, Event));

        public static ICommand GetCommand(DependencyObject d)
        {
            return (ICommand)d.GetValue(CommandProperty);
        }

        public static void SetCommand(DependencyObject d, ICommand value)
        {
            d.SetValue(CommandProperty, value);
        }

        public static string? GetEvent(DependencyObject d)
        {
            return d.GetValue(EventProperty) as string;
        }

        public static void SetEvent(DependencyObject d, string value)
        {
            d.SetValue(EventProperty, value);
        }

        /// <summary>
        /// Runs each time the Event value changes. An empty name, or a name with no matching public
        /// instance event on the object, quietly does nothing.
        /// </summary>
        private static void Event(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            string eventName = (string)e.NewValue;

            if (!string.IsNullOrEmpty(eventName))
            {
                EventHooker ev = new EventHooker
                {
                    ObjectWithAttachedCommand = d
                };

                // The lookup uses the runtime type of the object, so events declared on derived
                // classes are found. The name must match the event name exactly, including case.
                EventInfo ei = d.GetType().GetEvent(eventName, BindingFlags.Instance | BindingFlags.Public);

                if (ei != null)
                {
                    ei.AddEventHandler(d, ev.GetNewEventHandlerToRunCommand(ei));
                }
            }
        }
    }
}
