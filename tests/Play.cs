using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // Runs the start program (Start.exe under Mono) as a player would: typed commands on its input, the screen of
    // each `show` on its output. The BackEnd server stand-in is the one the SDK tests start, so it outlives a run.
    public class Play
    {
        public readonly string PrefsDir = Path.Combine(Path.GetTempPath(), "play-" + Guid.NewGuid().ToString("N"));
        public bool SignedOut;

        // Runs one start of the program with these commands; returns what `show` printed, a blank line after each.
        public string Run(params string[] commands)
        {
            string url = Sdk.Url;
            ProcessStartInfo start = new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Start.exe"))
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            start.EnvironmentVariables["PLAYERPREFS_DIR"] = PrefsDir;
            start.EnvironmentVariables["BACKEND_URL"] = url;
            start.EnvironmentVariables["SIGNED_OUT"] = SignedOut ? "1" : "";
            using (Process process = Process.Start(start))
            {
                foreach (string command in commands)
                {
                    process.StandardInput.WriteLine(command);
                }
                process.StandardInput.Close();
                string output = process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(60000));
                return output;
            }
        }

        // The screens `show` printed, in order.
        public string[] Screens(params string[] commands)
        {
            string output = Run(commands);
            return output.Replace("\r", "").Split(new[] { "\n\n" }, StringSplitOptions.None).Take(commands.Count(c => c == "show")).ToArray();
        }
    }
}
