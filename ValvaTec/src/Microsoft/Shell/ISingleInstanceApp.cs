/*
 * Contract for an application to handle externally supplied command-line argument lists.
 */
using System.Collections.Generic;
using System.Windows;

namespace Microsoft.Shell
{
    public interface ISingleInstanceApp
    {
        bool SignalExternalCommandLineArgs(IList<string> args);
    }
}
