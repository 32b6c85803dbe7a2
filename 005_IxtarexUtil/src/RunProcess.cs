using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Ixtarex.Util
{
    public partial class RunProcess
    {
        Process process;
        ProcessStartInfo info;
        bool outputConsole;
        bool saveOutput;

        string output;
        public string Output { [MethodImpl(MethodImplOptions.NoInlining)]
            set => output = value; }
        public event ItemEventHandler<string> OutputDataReceived;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RunProcess(string command)
        {
            Init(command, null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RunProcess(string processPath, string arguments)
        {
            Init(processPath, arguments);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Init(string processPath, string arguments)
        {
            info = RunProcess.GetHiddenProcess(processPath, arguments);

            // Redirection is required for OutputDataReceived to fire. Lines arrive only after
            // BeginOutputReadLine is called on the started process.
            info.RedirectStandardOutput = true;

            process = new Process();
            process.StartInfo = info;
            process.OutputDataReceived += process_OutputDataReceived;
            // Lets the Process raise Exited when the child ends.
            process.EnableRaisingEvents = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DisposeProcess()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Kill()
        {
            KillAll(process);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void KillAll(Process process)
        {
            RecursiveKill(process.Id);

            process.Kill();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void RecursiveKill(int processId)
        {
            // Only a missing process id is tolerated. Kill on a process that is exiting or
            // inaccessible can still throw Win32Exception or InvalidOperationException.
            try
            {
                var proc = Process.GetProcessById(processId);
                proc.Kill();
            }
            catch (ArgumentException)
            {
                // Process already exited.
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void process_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
        }
    }
}
