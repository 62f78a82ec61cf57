namespace ValvaTec
{
    /// <summary>
    /// Abstraction over the log output window so callers can write to it without a direct window
    /// dependency.
    /// </summary>
    public interface ILogWindow
    {
        //
        // Summary:
        //     Appends the specified line to the log window.
        //
        // Parameters:
        //   line:
        //     The line to append.
        void AppendToLog(string line);

        //
        // Summary:
        //     Clears the log window.
        void ClearLog();
    }
}
