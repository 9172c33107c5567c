using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Seldalia.AppCommon.Tests
{
    /// <summary>
    /// In-process tests on the stand-in loop: each starts from an empty player with its own PlayerPrefs file.
    /// </summary>
    public abstract class LoopTest : IDisposable
    {
        protected LoopTest()
        {
            Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS_FILE", ExampleRun.NewPlayerPrefsFile());
            Player.Reset();
            Player.Start();
        }

        public void Dispose()
        {
            Player.Reset();
        }

        protected static T Await<T>(Task<T> task)
        {
            for (var frame = 0; frame < 600 && !task.IsCompleted; frame++)
            {
                Player.RunFrame();
            }
            Assert.True(task.IsCompleted, "the task did not complete on the loop");
            return task.Result;
        }

        /// <summary>
        /// Runs the test with the platform and device-model settings, then clears them.
        /// </summary>
        internal static void WithSettings(string platform, string deviceModel, Action test)
        {
            Environment.SetEnvironmentVariable("UNITY_PLATFORM", platform);
            Environment.SetEnvironmentVariable("UNITY_DEVICE_MODEL", deviceModel);
            try
            {
                test();
            }
            finally
            {
                Environment.SetEnvironmentVariable("UNITY_PLATFORM", null);
                Environment.SetEnvironmentVariable("UNITY_DEVICE_MODEL", null);
            }
        }

        protected static T Add<T>(string name) where T : Component
        {
            return new GameObject(name).AddComponent<T>();
        }
    }
}
