using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Seldalia.AppCommon.Tests
{
    /// <summary>
    /// Starts the example as a user does (its own process, so every singleton is fresh), types the script on
    /// its standard input and returns what it printed.
    /// </summary>
    internal static class ExampleRun
    {
        public static string Run(string scene, string script, params (string Name, string Value)[] settings)
        {
            var start = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Example.dll")}\" {scene}")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                StandardOutputEncoding = Encoding.UTF8,
                UseShellExecute = false,
            };
            start.Environment["LANG"] = "C.UTF-8";
            var prefs = NewPlayerPrefsFile();
            start.Environment["UNITY_PLAYERPREFS_FILE"] = prefs;
            foreach (var (name, value) in settings)
            {
                start.Environment[name] = value;
            }

            try
            {
                using var process = Process.Start(start);
                var output = process.StandardOutput.ReadToEndAsync();
                process.StandardInput.Write(script.Replace(";", "\n") + "\n");
                process.StandardInput.Close();
                Assert.True(process.WaitForExit(120_000), "the example did not end");
                Assert.Equal(0, process.ExitCode);
                return output.Result;
            }
            finally
            {
                File.Delete(prefs); // the fresh file only; a file passed in the settings is the caller's
            }
        }

        public static string NewPlayerPrefsFile()
        {
            return Path.Combine(Path.GetTempPath(), "appcommon-tests-" + Guid.NewGuid().ToString("N") + ".json");
        }

        /// <summary>
        /// The lines printed after the given command echo, up to the next command.
        /// </summary>
        public static string After(string output, string command)
        {
            var at = output.LastIndexOf("> " + command + "\n", StringComparison.Ordinal);
            Assert.True(at >= 0, "no command " + command);
            var rest = output.Substring(at + command.Length + 3);
            var next = ("\n" + rest).IndexOf("\n> ", StringComparison.Ordinal);
            return next < 0 ? rest : rest.Substring(0, next);
        }

        /// <summary>
        /// The screen listing printed by the n-th "screen" command (0-based).
        /// </summary>
        public static string Screen(string output, int n = 0)
        {
            var parts = output.Split("> screen\n");
            Assert.True(parts.Length > n + 1, "no screen listing " + n);
            var next = parts[n + 1].IndexOf("\n> ", StringComparison.Ordinal);
            return next < 0 ? parts[n + 1] : parts[n + 1].Substring(0, next + 1);
        }
    }
}
