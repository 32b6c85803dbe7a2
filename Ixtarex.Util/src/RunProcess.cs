/*
 * Runs an external program with no window and its standard output redirected, waits for it to
 * exit, and passes each output line to the console, to the Output text and to an event, as the Run
 * flags choose. Init builds one Process per instance. Run starts it, begins asynchronous line
 * reads and blocks until the program exits, and Kill ends it by id.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Ixtarex.Util
{
    public partial class RunProcess
    {
        Process process;
        ProcessStartInfo info;
        /// <summary>
        /// Set by Run and read by the output handler, which runs on another thread while the output
        /// is read.
        /// </summary>
        bool outputConsole;
        bool saveOutput;

        string output;
        public string Output { [MethodImpl(MethodImplOptions.NoInlining)]
            set => output = value; [MethodImpl(MethodImplOptions.NoInlining)]
            get => output; }
        public event ItemEventHandler<string> OutputDataReceived;

        /// <summary>
        /// The whole command is used as the program path with no arguments; a command containing
        /// spaces is not split into program and arguments.
        /// </summary>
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

            // Redirection needs UseShellExecute false, which GetHiddenProcess sets; without
            // redirection, BeginOutputReadLine would throw.
            info.RedirectStandardOutput = true;

            process = new Process();
            process.StartInfo = info;
            process.OutputDataReceived += process_OutputDataReceived;
            process.EnableRaisingEvents = true;
        }

        /// <summary>
        /// A start that shows no window and leaves the output to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ProcessStartInfo GetHiddenProcess(string processPath, string arguments)
        {
            // A null arguments string becomes empty.
            var startInfo = new ProcessStartInfo(processPath, arguments ?? "");

            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = true;
            startInfo.WindowStyle = ProcessWindowStyle.Hidden;

            return startInfo;
        }

        /// <summary>
        /// Starts the process and waits for it to end. Each output line goes to OutputDataReceived,
        /// to the console when outputConsole is set and to Output when saveOutput is set.
        /// </summary>
        /// <returns>The exit code.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Run(bool outputConsole = false, bool saveOutput = true)
        {
            this.outputConsole = outputConsole;
            this.saveOutput = saveOutput;
            // Cleared before each run, so Output holds the latest run only.
            output = "";

            process.Start();
            process.BeginOutputReadLine();
            // The parameterless WaitForExit also waits until the redirected output has been read
            // to its end, so Output is complete when Run returns.
            process.WaitForExit();

            return process.ExitCode;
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
            // Ends the process through a fresh lookup by its id first, then calls Kill on the
            // original object.
            RecursiveKill(process.Id);

            try
            {
                process.Kill();
            }
            catch (InvalidOperationException)
            {
                // Process already exited.
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void RecursiveKill(int processId)
        {
            try
            {
                // GetProcessById throws ArgumentException when no running process has that id.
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
            // A null line marks the end of the output.
            if (e.Data == null)
                return;

            if (outputConsole)
                Console.WriteLine(e.Data);
            // Each line gets Environment.NewLine appended, so Output ends with a newline once any
            // line has arrived.
            if (saveOutput)
                output += e.Data + Environment.NewLine;

            // Raised with this RunProcess as the sender, after the console and Output steps.
            OutputDataReceived?.Invoke(this, new ItemEventArgs<string>(e.Data));
        }
    }
}
