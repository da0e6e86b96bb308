using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class RemoteConfigTests
    {
        /// <summary>
        /// This runs at most 500 frames, about 5 s with the 10 ms sleeps, so a fetch that never
        /// happens fails the test.
        /// </summary>
        private static void RunUntil(System.Func<bool> done)
        {
            for (int i = 0; i < 500 && !done(); i++)
            {
                Player.Frame();
                Thread.Sleep(10);
            }
        }

        [Fact]
        public void RemoteConfigIsOffAsShipped()
        {
            Assert.False(GameSettings.RemoteDownload);
            var s = new Session(Session.MadeSave(g => g.tutorialIsNeeded = false));
            // Even with remote settings on disk, nothing is fetched while RemoteDownload is false.
            File.WriteAllText(Path.Combine(s.SaveFolder, "remote-settings.json"), "{\"ConfigIndex\": 1, \"configURL2\": \"http://127.0.0.1:9/config.json\"}");
            Session.Find<ConfigManager>().FetchRemote();
            Assert.DoesNotContain(s.Log, l => l.StartsWith("Fetching config"));
        }

        [Fact]
        public void RemoteConfigIsDownloadedCachedAndAppliedThenReadFromTheCache()
        {
            // Port 0 gets a free port from the OS. The probe is stopped so HttpListener can bind
            // to that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // UnlockDistance 150 becomes 777, so the value shows whether the remote copy or the
            // bundled copy is in use.
            string remote = File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Resources", "TapRunConfig.json"))
                .Replace("\"UnlockDistance\": 150,", "\"UnlockDistance\": 777,");
            int requests = 0;
            using var server = new HttpListener();
            server.Prefixes.Add($"http://127.0.0.1:{port}/");
            server.Start();
            Task.Run(() =>
            {
                // Stop makes GetContext throw HttpListenerException, which ends this loop.
                while (server.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = server.GetContext();
                    }
                    catch (HttpListenerException)
                    {
                        return;
                    }
                    // The count is updated on a worker thread and read on the test thread, hence
                    // Interlocked.
                    Interlocked.Increment(ref requests);
                    byte[] body = System.Text.Encoding.UTF8.GetBytes(remote);
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            });

            string folder = Session.MadeSave(g => g.tutorialIsNeeded = false);
            File.WriteAllText(Path.Combine(folder, "remote-settings.json"), $"{{\"ConfigIndex\": 3, \"configURL2\": \"http://127.0.0.1:{port}/config.json\"}}");
            GameSettings.RemoteDownload = true;
            try
            {
                new Session(folder);
                string cache = Path.Combine(folder, "config.json");
                // Waiting for ConfigIndex 3 means the download has been stored and applied.
                RunUntil(() => PlayerPrefs.GetInt("ConfigIndex", -1) == 3);
                Assert.Equal(1, requests);
                Assert.Equal(remote, File.ReadAllText(cache));
                Assert.Equal(777, ConfigData.Current.WorldsConfig.WorldConfigList[0].SegmentConfigList[0].UnlockDistance);

                // A second start must load the cached file: the request count stays at 1.
                new Session(folder);
                RunUntil(() => ConfigData.Current.WorldsConfig.WorldConfigList[0].SegmentConfigList[0].UnlockDistance == 777);
                Assert.Equal(777, ConfigData.Current.WorldsConfig.WorldConfigList[0].SegmentConfigList[0].UnlockDistance);
                Assert.Equal(1, requests);
            }
            finally
            {
                // RemoteDownload is static, so it is reset here or later tests would fetch too.
                GameSettings.RemoteDownload = false;
                server.Stop();
            }
        }
    }
}
