using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using dalvilio.Settings.Configuration;
using Microsoft.CSharp;
using Xunit;

namespace dalvilio.Tests
{
    /// <summary>
    /// Runs the restart tool (006) and the clear-content tool (008) as programs under Mono, each with a
    /// temporary HOME, against a small program compiled here that stands in for the player.
    /// </summary>
    public class ToolsTests : IDisposable
    {
        private readonly System.Text.StringBuilder _output = new System.Text.StringBuilder();
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "dalvilio-tools-" + Guid.NewGuid().ToString("N"));

        public ToolsTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            try { Directory.Delete(_dir, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }

        /// <summary>
        /// A program that notes each start (and its pid) in runs.log beside it, runs for the given time and
        /// notes its normal end.
        /// </summary>
        private string CompileProgram(string folder, string name, int runMs)
        {
            Directory.CreateDirectory(folder);
            string source = @"using System; using System.IO; using System.Threading;
class P { static void Main() {
  string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ""runs.log"");
  File.AppendAllText(log, ""start "" + System.Diagnostics.Process.GetCurrentProcess().Id + ""\n"");
  Thread.Sleep(" + runMs + @");
  File.AppendAllText(log, ""end\n""); } }";
            string exe = Path.Combine(folder, name + ".exe");
            var result = new CSharpCodeProvider().CompileAssemblyFromSource(
                new CompilerParameters(new[] { "System.dll" }, exe) { GenerateExecutable = true }, source);
            Assert.False(result.Errors.HasErrors, string.Join("\n", result.Errors.Cast<CompilerError>()));
            return exe;
        }

        private static string[] Runs(string exe)
        {
            string log = Path.Combine(Path.GetDirectoryName(exe), "runs.log");
            return File.Exists(log) ? File.ReadAllLines(log) : new string[0];
        }

        private static void KillRuns(string exe)
        {
            foreach (string line in Runs(exe).Where(l => l.StartsWith("start ")))
            {
                try { Process.GetProcessById(int.Parse(line.Substring(6))).Kill(); } catch (Exception) { }
            }
        }

        /// <summary>Starts a tool of the test's output folder under Mono with HOME in the temp folder.</summary>
        private Process StartTool(string exe, string args, string workdir)
        {
            var psi = new ProcessStartInfo("mono", $"\"{Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exe)}\" {args}")
            {
                UseShellExecute = false,
                WorkingDirectory = workdir,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            psi.EnvironmentVariables["HOME"] = Path.Combine(_dir, "home");
            psi.EnvironmentVariables.Remove("XDG_DATA_HOME");
            var process = Process.Start(psi);
            process.OutputDataReceived += (s, e) => { lock (_output) _output.AppendLine(e.Data); };
            process.ErrorDataReceived += (s, e) => { lock (_output) _output.AppendLine(e.Data); };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            return process;
        }

        private static bool WaitFor(Func<bool> condition, int ms)
        {
            var sw = Stopwatch.StartNew();
            while (!condition())
            {
                if (sw.ElapsedMilliseconds > ms) return false;
                Thread.Sleep(100);
            }
            return true;
        }

        [Fact]
        public void Restart_WaitsForTheProgramToEnd_ThenStartsItAgain()
        {
            string exe = CompileProgram(Path.Combine(_dir, "app"), "restartprobe", 3000);
            Process.Start(new ProcessStartInfo("mono", $"\"{exe}\"") { UseShellExecute = false });
            Assert.True(WaitFor(() => Runs(exe).Length == 1, 10000));

            // delay 2 s: the tool checks up to five times before it kills what is left, so a program
            // that ends after 3 s ends by itself and is then started again.
            Process tool = StartTool("dalvilio.Player.Restart.exe", $"delay=2 processname=restartprobe \"processpath={exe}\"", _dir);
            try
            {
                bool restarted = WaitFor(() => Runs(exe).Length >= 3, 40000);
                lock (_output) Assert.True(restarted, string.Join("|", Runs(exe)) + "\n" + _output);
                string[] runs = Runs(exe);
                Assert.StartsWith("start", runs[0]);
                Assert.Equal("end", runs[1]);
                Assert.StartsWith("start", runs[2]);
                // the check after a minute keeps the tool waiting; it is not part of this test
                Assert.False(tool.HasExited);
            }
            finally
            {
                if (!tool.HasExited) tool.Kill();
                KillRuns(exe);
            }
        }

        [Fact]
        public void ClearContent_EmptiesTheConfiguredFolders_AndStartsTheStarter()
        {
            string[] roots = new[] { "cef", "content", "playlists" }.Select(n => Path.Combine(_dir, n)).ToArray();
            foreach (string root in roots)
            {
                Directory.CreateDirectory(Path.Combine(root, "sub"));
                File.WriteAllText(Path.Combine(root, "a.txt"), "a");
                File.WriteAllText(Path.Combine(root, "sub", "b.txt"), "b");
            }
            var config = new PlayerConfig { Folder = Path.Combine(_dir, "home", ".local", "share", "dalvilio") };
            config.PlayerSettings.CefRoot = roots[0];
            config.PlayerSettings.ContentRoot = roots[1];
            config.PlayerSettings.PlaylistRoot = roots[2];
            config.Save();

            // the tool starts dalvilio.Player.Starter.exe from its working folder
            string starter = CompileProgram(Path.Combine(_dir, "work"), "dalvilio.Player.Starter", 5000);
            Process tool = StartTool("dalvilio.ClearContent.exe", "", Path.GetDirectoryName(starter));
            try
            {
                Assert.True(tool.WaitForExit(30000));
                Assert.True(WaitFor(() => Runs(starter).Length == 1, 10000));
                foreach (string root in roots)
                {
                    Assert.True(Directory.Exists(root));
                    Assert.Empty(Directory.GetFileSystemEntries(root));
                }
            }
            finally
            {
                if (!tool.HasExited) tool.Kill();
                KillRuns(starter);
            }
        }
    }
}
