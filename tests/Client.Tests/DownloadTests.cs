using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using Mono.Nat;
using MonoTorrent.Client;
using MonoTorrent.Common;
using UnityEngine;
using Xunit;

// Jobs 34-35: the BitTorrent patch download and the HTTP request over the engine's downloader.
public class DownloadTests : IDisposable
{
    private readonly string m_dir = Path.Combine(Path.GetTempPath(), "dl" + Guid.NewGuid().ToString("N"));
    private readonly List<string> m_logs = new List<string>();
    private readonly List<MonoTorrentManager> m_managers = new List<MonoTorrentManager>();

    public DownloadTests()
    {
        Directory.CreateDirectory(m_dir);
        Application.logMessageReceived += OnLog;
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        foreach (var manager in m_managers)
            ((IDisposable)typeof(MonoTorrentManager).GetField("m_uPnPTimer", flags).GetValue(manager)).Dispose();
        typeof(NatUtility).GetField("DeviceFound", flags).SetValue(null, null);
        typeof(NatUtility).GetField("DeviceLost", flags).SetValue(null, null);
        Directory.Delete(m_dir, true);
    }

    private void OnLog(string condition, string stackTrace, LogType type)
    {
        lock (m_logs)
            m_logs.Add(condition);
    }

    private string TorrentsPath { get { return Path.Combine(m_dir, "torrents"); } }

    private MonoTorrentManager StartManager(PatchClientPreferences preferences)
    {
        var manager = new MonoTorrentManager(preferences);
        m_managers.Add(manager);
        manager.Start(Path.Combine(m_dir, "dht.dat"), TorrentsPath);
        return manager;
    }

    // A single-file .torrent, bencoded.
    private string WriteTorrent(string folder, string torrentName, string fileName, int length)
    {
        Directory.CreateDirectory(folder);
        var info = "d6:lengthi" + length + "e4:name" + fileName.Length + ":" + fileName + "12:piece lengthi16384e6:pieces20:" + new string('p', 20) + "e";
        var path = Path.Combine(folder, torrentName);
        File.WriteAllBytes(path, Encoding.ASCII.GetBytes("d8:announce17:http://tracker/an4:info" + info + "e"));
        return path;
    }

    [Fact]
    public void PatchDownloadOverBitTorrent()
    {
        File.WriteAllBytes(Path.Combine(m_dir, "dht.dat"), new byte[] { 1, 2, 3 });
        var manager = StartManager(new PatchClientPreferences { P2PListenPort = 7001 });
        Assert.True(manager.Enabled);
        Assert.True(Directory.Exists(TorrentsPath));
        Assert.Contains("Create Port Mapping: public=7001, private=7001", m_logs);
        Assert.Contains("Specific Mapping: protocol=Udp, public=7001, private=7001", m_logs);

        var path = WriteTorrent(m_dir, "patch.torrent", "patch.bin", 5);
        Assert.Equal(5, manager.GetDownloadSizeForTorrent(path));
        Assert.True(manager.AddTorrent(path));
        var watched = manager.WatchedTorrent;
        Assert.Equal("patch.bin", watched.Torrent.Name);
        Assert.Equal(TorrentState.Downloading, watched.State);
        Assert.True(manager.PollWatchedTorrent());
        Assert.Empty(watched.Torrent.GetRightHttpSeeds);

        Assert.True(manager.AddTorrent(path));
        Assert.Contains("AddTorrent torrent patch.bin already added.", m_logs);

        File.Delete(Path.Combine(m_dir, "dht.dat"));
        manager.Shutdown();
        Assert.Equal(TorrentState.Stopped, watched.State);
        Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(m_dir, "dht.dat")));
    }

    [Fact]
    public void BackupWebSeedIsAddedOnceAfterTwoMinutes()
    {
        var manager = StartManager(new PatchClientPreferences());
        Assert.True(manager.AddTorrent(WriteTorrent(m_dir, "slow.torrent", "slow.bin", 5)));
        var watched = manager.WatchedTorrent;
        var startTime = typeof(TorrentManager).GetProperty("StartTime");
        startTime.SetValue(watched, DateTime.Now.AddSeconds(-115));
        Assert.True(manager.PollWatchedTorrent());
        Assert.Empty(watched.Torrent.GetRightHttpSeeds);

        startTime.SetValue(watched, DateTime.Now.AddSeconds(-125));
        Assert.True(manager.PollWatchedTorrent());
        Assert.True(manager.PollWatchedTorrent());
        Assert.Equal(new[] { "http://patchserver.example/patchfiles/slow.bin" }, watched.Torrent.GetRightHttpSeeds);

        // A torrent whose file is already present seeds, and polling it reports false.
        File.WriteAllBytes(Path.Combine(TorrentsPath, "done.bin"), new byte[5]);
        Assert.True(manager.AddTorrent(WriteTorrent(m_dir, "done.torrent", "done.bin", 5)));
        Assert.Equal(TorrentState.Seeding, manager.WatchedTorrent.State);
        startTime.SetValue(manager.WatchedTorrent, DateTime.Now.AddSeconds(-125));
        Assert.False(manager.PollWatchedTorrent());
        Assert.Empty(manager.WatchedTorrent.Torrent.GetRightHttpSeeds);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void SeedOldTorrentsOnlyWithBitTorrentOn(bool useBitTorrent)
    {
        var manager = StartManager(new PatchClientPreferences { UseBitTorrent = useBitTorrent });
        var path = WriteTorrent(TorrentsPath, "old.torrent", "old.bin", 5);
        File.WriteAllText(Path.Combine(TorrentsPath, "notes.txt"), "not a torrent");
        manager.SeedOldTorrents();
        manager.SeedOldTorrents();
        Assert.Null(manager.WatchedTorrent);
        Assert.Equal(useBitTorrent ? 1 : 0, m_logs.FindAll(l => l == "Starting torrent manager for old.bin").Count);
        Assert.True(manager.AddTorrent(path));
        Assert.Equal(useBitTorrent, m_logs.Contains("AddTorrent torrent old.bin already added."));
    }

    [Fact]
    public void TorrentErrorPaths()
    {
        var idle = new MonoTorrentManager(new PatchClientPreferences());
        Assert.False(idle.PollWatchedTorrent());
        idle.Shutdown();
        Assert.False(File.Exists(Path.Combine(m_dir, "dht.dat")));

        var manager = StartManager(new PatchClientPreferences());
        Assert.False(manager.PollWatchedTorrent());
        var bad = Path.Combine(m_dir, "bad.torrent");
        File.WriteAllText(bad, "d4:name3:abce");
        Assert.Equal(-1, manager.GetDownloadSizeForTorrent(bad));
        Assert.False(manager.AddTorrent(bad));
        Assert.False(manager.AddTorrent(Path.Combine(m_dir, "missing.torrent")));
        Assert.Null(manager.WatchedTorrent);
        manager.Shutdown();
        Assert.Empty(File.ReadAllBytes(Path.Combine(m_dir, "dht.dat")));
    }

    [Fact]
    public void HttpRequestOverTheEngineDownloader()
    {
        var path = Path.Combine(m_dir, "page.txt");
        File.WriteAllText(path, "patch notes");
        var request = PortableHttpWebRequest.Create(new Uri(new Uri(path).AbsoluteUri));
        Assert.Equal("GET", request.Method);
        var done = new ManualResetEvent(false);
        object state = null;
        var result = request.BeginGetResponse(r => { state = r.AsyncState; done.Set(); }, "state");
        Assert.True(done.WaitOne(10000));
        Assert.Equal("state", state);
        var response = request.EndGetResponse(result);
        Assert.Equal(11, response.ContentLength);
        for (int i = 0; i < 2; i++)
        {
            using (var stream = response.GetResponseStream())
            {
                Assert.False(stream.CanWrite);
                Assert.Equal("patch notes", new StreamReader(stream).ReadToEnd());
            }
        }
    }

}
