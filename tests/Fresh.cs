using System;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>A fresh save in a folder of its own, and the bundled config.</summary>
    public static class Fresh
    {
        /// <summary>
        /// A new GUID folder per call keeps saves from different tests apart. The config must be
        /// loaded before Reset so the reset can read it.
        /// </summary>
        public static string Save()
        {
            string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // This sends every save and cache file to the new folder.
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
            ConfigData.Current = JsonConvert.DeserializeObject<ConfigData>(Resources.Load<TextAsset>("TapRunConfig").text);
            GameData.Instance.Reset();
            return dir;
        }
    }
}
