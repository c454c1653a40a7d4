using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Norvator.Tests
{
    /// <summary>
    /// One stand-in from stubs/ run as a child process. Its first stdout line is the pty path or
    /// TCP port; its stderr log is kept.
    /// </summary>
    internal sealed class StandIn : IDisposable
    {
        private static readonly TimeSpan StartTimeout = TimeSpan.FromSeconds(20);
        private readonly Process process;
        private readonly List<string> log = new List<string>();

        public StandIn(string script, string arguments = "")
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            // Climbs from the test binaries' directory until a parent contains stubs/<script>, so
            // the tests run from any build output depth.
            while (!File.Exists(Path.Combine(root, "stubs", script)))
            {
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            }

            // The working directory is that parent, so the relative "stubs/..." path in the
            // arguments resolves.
            process = new Process
            {
                StartInfo = new ProcessStartInfo("python3", Path.Combine("stubs", script) + " " + arguments)
                {
                    WorkingDirectory = root,
                    UseShellExecute = false,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                }
            };
            var firstLine = new TaskCompletionSource<string>();
            // TrySetResult keeps only the first line; later lines and the null that marks end of
            // stream are ignored once the result is set.
            process.OutputDataReceived += (s, e) => firstLine.TrySetResult(e.Data);
            // stderr lines arrive on another thread while tests read Log and Logged, so every
            // access to the list is locked.
            process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (log) log.Add(e.Data); };
            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();

            // Failure covers both no line within 20 s and a stream that closed at once; the
            // process is killed first, and the log then shows why.
            if (!firstLine.Task.Wait(StartTimeout) || string.IsNullOrEmpty(firstLine.Task.Result))
            {
                Dispose();
                throw new InvalidOperationException(script + " did not start: " + Log);
            }
            // Trimmed because the line is used as a port path or parsed as a TCP port number.
            Address = firstLine.Task.Result.Trim();
        }

        public string Address { get; }

        public string Log
        {
            get { lock (log) return string.Join("\n", log); }
        }

        public bool Logged(string text)
        {
            lock (log) return log.Any(line => line.Contains(text));
        }

        /// <summary>A console command on the stand-in's stdin.</summary>
        public void Type(string line)
        {
            process.StandardInput.WriteLine(line);
            process.StandardInput.Flush();
        }

        public void Dispose()
        {
            // Kills only a process still running and waits up to 2 s; InvalidOperationException
            // (e.g. no process associated) is ignored so Dispose still releases the handle.
            try
            {
                if (!process.HasExited) process.Kill();
                process.WaitForExit(2000);
            }
            catch (InvalidOperationException)
            {
            }
            process.Dispose();
        }
    }
}
