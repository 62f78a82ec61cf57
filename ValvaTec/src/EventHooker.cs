using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace ValvaTec
{
    /// <summary>
    /// Makes the handler that EventCommand attaches to a named event: it runs the command attached
    /// to ObjectWithAttachedCommand when that command can execute.
    /// </summary>
    public class EventHooker
    {
        public DependencyObject ObjectWithAttachedCommand { get; set; }

        public Delegate GetNewEventHandlerToRunCommand(EventInfo eventInfo)
        {
            var method = GetType().GetMethod(nameof(OnEventRaised), BindingFlags.NonPublic | BindingFlags.Instance);
            return Delegate.CreateDelegate(eventInfo.EventHandlerType, this, method);
        }

        private void OnEventRaised(object sender, EventArgs e)
        {
            ICommand command = EventCommand.GetCommand(ObjectWithAttachedCommand);
            if (command != null && command.CanExecute(null))
            {
                command.Execute(null);
            }
        }
    }
}
