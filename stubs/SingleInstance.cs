// Stand-in for the WPF sample's Microsoft.Shell.SingleInstance that ISingleInstanceApp belongs to
// (outside code that no package serves), compiled into the main program.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Threading;

namespace Microsoft.Shell
{
    /// <summary>
    /// One running instance per id (in place of the WPF sample's SingleInstance&lt;TApplication&gt;
    /// that ISingleInstanceApp comes from): the first start holds a named mutex and listens on a
    /// named pipe of the same name; a later start hands its arguments over that pipe and ends.
    /// </summary>
    public class SingleInstance : IDisposable
    {
        private readonly string _id;
        private Mutex _mutex;

        public SingleInstance(string id)
        {
            _id = id;
        }

        /// <summary>
        /// True for the first instance: from then on the arguments of each later start reach app
        /// on a background thread. False for a later start, whose args have then gone to the first.
        /// </summary>
        public bool InitializeAsFirstInstance(ISingleInstanceApp app, IList<string> args)
        {
            _mutex = new Mutex(true, _id, out bool first);
            if (first)
            {
                new Thread(() => Listen(app)) { IsBackground = true }.Start();
                return true;
            }

            using (var pipe = new NamedPipeClientStream(".", _id, PipeDirection.Out))
            using (var writer = new StreamWriter(pipe))
            {
                pipe.Connect(5000);
                writer.Write(string.Join("\n", args));
            }
            return false;
        }

        private void Listen(ISingleInstanceApp app)
        {
            while (true)
            {
                using (var pipe = new NamedPipeServerStream(_id, PipeDirection.In))
                using (var reader = new StreamReader(pipe))
                {
                    pipe.WaitForConnection();
                    app.SignalExternalCommandLineArgs(reader.ReadToEnd().Split('\n'));
                }
            }
        }

        public void Dispose()
        {
            _mutex?.Dispose();
        }
    }
}
