/*
 * Runs a MonoTorrent client for a patch downloader. Start builds the engine from the player's
 * preferences, starts DHT with any cached nodes, and maps the listen port through UPnP, running
 * discovery again every 15 minutes. AddTorrent and SeedOldTorrents load .torrent files, register
 * and start them, and keep them in m_torrents; AddTorrent also makes the chosen torrent the
 * watched one. The caller polls PollWatchedTorrent, which adds a backup HTTP web seed once if the
 * watched download stays slow too long. Start must run before any other call, because it creates
 * the list and the engine; Shutdown stops the torrents, saves the DHT nodes and disposes the
 * engine.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using MonoTorrent;
using MonoTorrent.Client;
using MonoTorrent.Client.Encryption;
using MonoTorrent.Common;
using MonoTorrent.Dht;
using MonoTorrent.Dht.Listeners;
using UnityEngine;
using Mono.Nat;
using System.Timers;
using Debug = UnityEngine.Debug;
using Timer = System.Timers.Timer;

internal class MonoTorrentManager {
  private ClientEngine m_torrentEngine;
  private List<TorrentManager> m_torrents;
  private TorrentManager m_watchedTorrent;
  /// <summary>
  /// Set once the backup web seed has been added to the current watched torrent, so
  /// PollWatchedTorrent adds it at most once per torrent.
  /// </summary>
  private bool m_watchedTorrentWebseedAdded;
  private PatchClientPreferences m_patchClientPreferences;

  private TorrentSettings m_torrentDefaults;
  private string m_dhtNodeFile;
  private string m_torrentsPath;
  private bool m_torrentsEnabled;
  private Timer m_uPnPTimer;
  private readonly TimeSpan m_uPnPTimeBetweenDiscoveries = TimeSpan.FromMinutes(15);

  public MonoTorrentManager(PatchClientPreferences patchClientPreferences) {
    m_patchClientPreferences = patchClientPreferences;
  }

  /// <summary>
  /// The web seed URL is this base followed by the path of the watched torrent's first file.
  /// </summary>
  private static string kBackupWebSeedBaseURL = $"http://patchserver.example/patchfiles/";
  const int kNumSecondsToWaitForBackupWebSeed = 120;
  const int kMaxDownloadSpeedToUseBackupWebSeedKbps = 5; // KB/s

  public TorrentManager WatchedTorrent {
    set {
      // Clearing the flag lets a newly watched torrent get its own backup web seed.
      m_watchedTorrentWebseedAdded = false;
      m_watchedTorrent = value;
    }
    get {
      return m_watchedTorrent;
    }
  }

  public int GlobalDownloadSpeed {
    get {
      // The Enabled check keeps this from touching the engine before Start or after Shutdown has
      // disposed it.
      if (Enabled)
        return m_torrentEngine.TotalDownloadSpeed;
      else
        return 0;
    }
  }

  public int GlobalUploadSpeed {
    get {
      if (Enabled)
        return m_torrentEngine.TotalUploadSpeed;
      else
        return 0;
    }
  }

  public double ActiveDownloadProgressPercent {
    get {
      if (null != WatchedTorrent) {
        return WatchedTorrent.Progress;
      }
      else {
        return 0;
      }
    }
  }

  public long TotalBytesUploaded {
    get {
      // Sums the uploaded data bytes of every torrent started in this session, and returns 0 while
      // torrents are disabled.
      if (m_torrentsEnabled) {
        long bytesUploadedForAllTorrents = 0;
        foreach (TorrentManager manager in m_torrents) {
          bytesUploadedForAllTorrents += manager.Monitor.DataBytesUploaded;
        }
        return bytesUploadedForAllTorrents;
      }
      else {
        return 0;
      }
    }
  }

  public bool Enabled {
    get { return m_torrentsEnabled; }
  }

  public void Start(string dhtnodefile, string torrentspath) {
    m_torrents = new List<TorrentManager>();
    m_dhtNodeFile = dhtnodefile;
    m_torrentsPath = torrentspath;

    var engineSettings = new EngineSettings(m_torrentsPath, m_patchClientPreferences.P2PListenPort) {
      PreferEncryption = false,
      AllowedEncryption = EncryptionTypes.All
    };

    // Upload slots per torrent, passed to the TorrentSettings constructor below.
    int uploadSlotsWhenSeeding = 10;

    if (m_patchClientPreferences.UseBitTorrent) {
      engineSettings.GlobalMaxUploadSpeed = m_patchClientPreferences.MaxUploadSpeed;
    }
    else {
      engineSettings.GlobalMaxUploadSpeed = 10; // Setting upload speed to 0 has Mono.Torrent default to unlimited...
      uploadSlotsWhenSeeding = 1; // We don't want unlimited since we're not using uploading anyway, we want... 1, I guess.
    }

    // The upload slots are 10 when BitTorrent is enabled and 1 otherwise; the web seed
    // delay and speed threshold reuse the same constants that PollWatchedTorrent checks.
    m_torrentDefaults = new TorrentSettings(uploadSlotsWhenSeeding, 50, 0, 0) { WebSeedConnectDelaySeconds = kNumSecondsToWaitForBackupWebSeed };
    m_torrentDefaults.WebSeedDownloadSpeedThresholdKB = kMaxDownloadSpeedToUseBackupWebSeedKbps;

    // The engine must exist before the listen endpoint can be set and the DHT engine registered on
    // it.
    m_torrentEngine = new ClientEngine(engineSettings);

    // Setup the port before loading (in case we are loading an outdated dht node cache).

    // Represents both private (BitTorrent) and public (uTorrent) ports that we'll use for sockets and UPNP.

    m_torrentEngine.ChangeListenEndpoint(new IPEndPoint(IPAddress.Any, m_patchClientPreferences.P2PListenPort));
    byte[] nodes = null;
    // If the node cache is missing or unreadable, the error is swallowed and nodes stays null, so
    // startup still goes on.
    try {
      nodes = File.ReadAllBytes(m_dhtNodeFile);
    }
    catch {
      Console.WriteLine("No existing dht nodes could be loaded");
    }

    var dhtListener = new DhtListener(new IPEndPoint(IPAddress.Any, m_patchClientPreferences.P2PListenPort));
    var dht = new DhtEngine(dhtListener);
    m_torrentEngine.RegisterDht(dht);
    dhtListener.Start();
    m_torrentEngine.DhtEngine.Start(nodes);
    // Both folders are created if they are absent, so that later calls such as Directory.GetFiles
    // in SeedOldTorrents find them.
    if (!Directory.Exists(m_torrentEngine.Settings.SavePath))
      Directory.CreateDirectory(m_torrentEngine.Settings.SavePath);
    if (!Directory.Exists(m_torrentsPath))
      Directory.CreateDirectory(m_torrentsPath);

    // Set only after the engine and DHT are running, so a throw above leaves the speed getters and
    // the poll returning their defaults.
    m_torrentsEnabled = true;

    // UPnP Enablement
    NatUtility.DeviceFound += NatUtility_DeviceFound;
    NatUtility.DeviceLost += NatUtility_DeviceLost;

    NatUtility.StartDiscovery();

    m_uPnPTimer = new Timer(m_uPnPTimeBetweenDiscoveries.TotalMilliseconds);
    m_uPnPTimer.Elapsed += m_uPnPTimer_Elapsed;

    // AutoReset makes the timer fire every 15 minutes until Shutdown disposes it.
    m_uPnPTimer.AutoReset = true;
    m_uPnPTimer.Enabled = true;
  }

  private void m_uPnPTimer_Elapsed(object sender, ElapsedEventArgs e) {
    // Stopping and restarting discovery finds routers again, so DeviceFound can redo the port
    // mappings.
    NatUtility.StopDiscovery();
    NatUtility.StartDiscovery();
  }

  private void NatUtility_DeviceFound(object sender, DeviceEventArgs args) {
    INatDevice device = args.Device;

    Debug.Log("NAT Device found, Type: " + device.GetType());

    // The same port number is mapped as both public and private port, first for UDP and then for
    // TCP. If the UDP mapping throws, the TCP mapping is skipped and only the log line is written.
    try {
      device.CreatePortMap(new Mapping(Protocol.Udp, m_patchClientPreferences.P2PListenPort, m_patchClientPreferences.P2PListenPort));
      device.CreatePortMap(new Mapping(Protocol.Tcp, m_patchClientPreferences.P2PListenPort, m_patchClientPreferences.P2PListenPort));
      Debug.Log(string.Format("Create Port Mapping: public={0}, private={1}", m_patchClientPreferences.P2PListenPort, m_patchClientPreferences.P2PListenPort));

      Mapping mapping = device.GetSpecificMapping(Protocol.Udp, m_patchClientPreferences.P2PListenPort);
      Debug.Log(string.Format("Specific Mapping: protocol={0}, public={1}, private={2}", mapping.Protocol, mapping.PublicPort, mapping.PrivatePort));
    }
    catch (Exception) {
      Debug.Log("Couldnt get specific mapping or mapping already created");
    }
  }

  private void NatUtility_DeviceLost(object sender, DeviceEventArgs args) {
    INatDevice device = args.Device;
    Debug.Log("Device Lost");
    Debug.Log(string.Format("Type: {0}", device.GetType().Name));
  }

  public void SeedOldTorrents() {
    // Only when BitTorrent is enabled: every .torrent file in the torrents folder is started again
    // for seeding, and any null results are ignored.
    if (m_patchClientPreferences.UseBitTorrent) {
      foreach (string path in Directory.GetFiles(m_torrentsPath)) {
        if (path.EndsWith(".torrent")) {
          StartTorrent(path);
        }
      }
    }
  }

  /// <summary>
  /// Returns null instead of throwing when the file can't be read or decoded, so callers only need
  /// a null check.
  /// </summary>
  Torrent LoadTorrentFile(string torrentFilePath) {
    Torrent torrent = null;

    try {
      torrent = Torrent.Load(torrentFilePath);
      Console.WriteLine("Torrent Loaded, infohash: " + torrent.InfoHash.ToString());
    }
    catch (Exception e) {
      Console.Write("Couldn't decode {0}: ", torrentFilePath);
      Console.WriteLine(e.Message);
    }

    return torrent;
  }

  public long GetDownloadSizeForTorrent(string torrentFilePath) {
    Torrent torrent = LoadTorrentFile(torrentFilePath);

    if (null != torrent) {
      return torrent.Size;
    }
    else {
      // -1 tells the caller the torrent file could not be loaded.
      return -1;
    }
  }

  TorrentManager StartTorrent(string torrentFilePath) {

    var torrent = LoadTorrentFile(torrentFilePath);

    if (null == torrent) {
      Debug.Log("Failed to LoadTorrentFile");
      return null;
    }

    var manager = new TorrentManager(torrent, m_torrentsPath, m_torrentDefaults);

    // Loop through the direct peers and download directly from them
    try {
      // Peers get the ids PortDirect0, PortDirect1 and so on. A bad URI throws from the Uri
      // constructor, and the catch then stops adding the remaining peers.
      int index = 0;
      foreach (string peer in kDirectPeers) {
        manager.AddPeers(new Peer("PortDirect" + index++, new Uri(peer)));
      }
    }
    catch (Exception e) {
      Debug.Log("Error adding direct peers: " + e.ToString());
    }

    try {
      m_torrentEngine.Register(manager);
    }
    catch (TorrentException) {
      return null;
    }

    // Added to the list only after a successful Register, so totals and Shutdown only see torrents
    // the engine knows about.
    m_torrents.Add(manager);

    manager.TorrentStateChanged += delegate (object o, TorrentStateChangedEventArgs e) {
      Debug.Log("OldState: " + e.OldState.ToString() + " NewState: " + e.NewState.ToString());
    };

    Debug.Log("Starting torrent manager for " + manager.Torrent.Name);

    manager.Start();

    return manager;
  }

  const int kByteConversionFactor = 1024;

  /// <summary>
  /// Returns false when torrents are off, nothing is watched, or the watched torrent is seeding,
  /// meaning its download is complete; true means it is still downloading.
  /// </summary>
  public bool PollWatchedTorrent() {
    if (!m_torrentsEnabled || null == WatchedTorrent)
      return false;

    if (WatchedTorrent.State == TorrentState.Seeding)
      return false;

    // Integer division: 6143 bytes/s gives 5 KB/s. If that happens 130 s after the torrent
    // started, 130 > 120 and 5 <= 5, so the web seed is added.
    int downloadSpeedKBps = GlobalDownloadSpeed / kByteConversionFactor;
    double torrentTryTimeElapsed = (DateTime.Now - WatchedTorrent.StartTime).TotalSeconds;

    if (torrentTryTimeElapsed > kNumSecondsToWaitForBackupWebSeed && downloadSpeedKBps <= kMaxDownloadSpeedToUseBackupWebSeedKbps) {
      AddWebSeedToWatchedTorrent();
    }

    return true;
  }


  void AddWebSeedToWatchedTorrent() {
    if (!m_watchedTorrentWebseedAdded) {
      m_watchedTorrentWebseedAdded = true;

      // Only the first file's path is used, so the backup URL points at a single file.
      if (m_watchedTorrent.Torrent.Files.Length > 0) { // This should never not be true, but bad things happen
                                                       // since the backup URL should be of the form <whereveryourfileis>/<fileInfoHash>
                                                       // so http://myurl/mydownload/<fileInfohash>
                                                       // where m_watchedTorrent.Torrent.Files[0] will be name fileInfohash
        string webSeed = kBackupWebSeedBaseURL + m_watchedTorrent.Torrent.Files[0].Path;

        WatchedTorrent.Torrent.GetRightHttpSeeds.Add(webSeed);
        Debug.Log("Backup web seed added!");
      }
    }
  }

  public bool AddTorrent(string pathToTorrentFile) {

    if (!File.Exists(pathToTorrentFile)) {
      return false;
    }

    // m_torrents is created in Start, so calling this earlier throws. Matching compares names
    // without extensions: a torrent named patch.zip matches the file patch.torrent, and the
    // existing manager is watched again instead of being started twice.
    foreach (TorrentManager torrent in m_torrents) {
      if (Path.GetFileNameWithoutExtension(torrent.Torrent.Name) == Path.GetFileNameWithoutExtension(pathToTorrentFile)) { // Yes this is hacky, but it works for our use case...
        Debug.Log("AddTorrent torrent " + torrent.Torrent.Name + " already added.");
        WatchedTorrent = torrent;
        return true;
      }
    }

    // A null result means the file failed to load or the engine refused the registration.
    TorrentManager newTorrent = StartTorrent(pathToTorrentFile);

    if (null != newTorrent) {
      WatchedTorrent = newTorrent;
      return true;
    }

    return false;
  }

  private static string[] kDirectPeers = {
     // Peers to download from directly,
  };

  public void Shutdown() {
    // A second call, or a call before Start, returns here.
    if (!m_torrentsEnabled) {
      return;
    }

    // Nothing uses the engine after this, and UPnP stops with it; Start sets both up again.
    m_torrentsEnabled = false;
    m_uPnPTimer.Dispose();
    NatUtility.DeviceFound -= NatUtility_DeviceFound;
    NatUtility.DeviceLost -= NatUtility_DeviceLost;
    NatUtility.StopDiscovery();

    // Each torrent is asked to stop; if it has not stopped yet, the state is logged and one 250 ms
    // pause follows before the next torrent.
    for (int i = 0; i < m_torrents.Count; i++) {
      m_torrents[i].Stop();
      if (m_torrents[i].State != TorrentState.Stopped) {
        Console.WriteLine("{0} is {1}", m_torrents[i].Torrent.Name, m_torrents[i].State);
        Thread.Sleep(250);
      }
    }

    if (null != m_torrentEngine && null != m_torrentEngine.DhtEngine) {
      // Saved nodes let the next Start bootstrap DHT without an empty routing table.
      File.WriteAllBytes(m_dhtNodeFile, m_torrentEngine.DhtEngine.SaveNodes());
    }


    if (null != m_torrentEngine) {
      m_torrentEngine.Dispose();
    }

    // Every trace listener is flushed and closed, so buffered diagnostic output is written out.
    foreach (System.Diagnostics.TraceListener listener in System.Diagnostics.Debug.Listeners) {
      listener.Flush();
      listener.Close();
    }
  }
}
