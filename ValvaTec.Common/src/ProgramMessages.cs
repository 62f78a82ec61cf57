using ValvaTec.Common;

namespace ValvaTec
{
    /// <summary>
    /// Asks the program to close. The main program and the updater both answer it.
    /// </summary>
    public class CloseProgramRequest : IEventMessage
    {
    }

    /// <summary>
    /// Tells that the program is closing.
    /// </summary>
    public class ClosingProgramNotification : IEventMessage
    {
    }
}
