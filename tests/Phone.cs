using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

namespace MeldeTia.Tests
{
    /// <summary>
    /// One phone: the app started through the host (stubs/Host) in its own process, with its own
    /// data folder, driven by the host's typed commands.
    /// </summary>
    public sealed class Phone : IDisposable
    {
        readonly Process process;
        readonly StringBuilder output = new StringBuilder();
        int mark;

        public string DataFolder { get; private set; } = Path.Combine(Path.GetTempPath(), "meldetia-" + Guid.NewGuid().ToString("N"));

        /// <summary>Whether the data folder goes with the phone; one given in the settings stays.</summary>
        public bool KeepsData { get; set; }

        public Phone(int apiPort, params (string name, string value)[] settings)
        {
            var host = Path.Combine(AppContext.BaseDirectory.Replace(Path.Combine("tests", "bin"), Path.Combine("stubs", "Host", "bin")), "Host.dll");
            var start = new ProcessStartInfo("dotnet", $"\"{host}\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                StandardOutputEncoding = Encoding.UTF8
            };
            start.Environment["MELDETIA_API"] = $"http://127.0.0.1:{apiPort}";
            start.Environment["MELDETIA_DATA"] = DataFolder;
            foreach (var (name, value) in settings)
                start.Environment[name] = value;
            DataFolder = start.Environment["MELDETIA_DATA"];
            process = Process.Start(start);
            process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            process.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
        }

        /// <summary>Everything the phone printed since the last command.</summary>
        public string Since
        {
            get { lock (output) return output.ToString(mark, output.Length - mark); }
        }

        public Phone Do(string command)
        {
            lock (output) mark = output.Length;
            process.StandardInput.WriteLine(command);
            return this;
        }

        /// <summary>Waits until the phone prints the text, after the last command.</summary>
        public Phone Expect(string text, int seconds = 20)
        {
            var until = DateTime.Now.AddSeconds(seconds);
            while (!Since.Contains(text))
            {
                Assert.True(DateTime.Now < until, $"expected \"{text}\" in:\n{Since}");
                Thread.Sleep(100);
            }
            return this;
        }

        public void Dispose()
        {
            try
            {
                process.StandardInput.WriteLine("quit");
                if (!process.WaitForExit(5000))
                    process.Kill();
            }
            catch (Exception)
            {
            }
            if (!KeepsData && Directory.Exists(DataFolder))
                Directory.Delete(DataFolder, true);
        }
    }
}
