using ValvaTec.Common;

namespace ValvaTec.Updater
{
    /// <summary>
    /// The updater's channels. The messages are the ones the main program uses too.
    /// </summary>
    public class MessageHub
    {
        public readonly IEventAggregator<CloseProgramRequest> CloseProgram = new EventAggregator<CloseProgramRequest>();

        public readonly IEventAggregator<ClosingProgramNotification> ClosingProgram = new EventAggregator<ClosingProgramNotification>();
    }
}
