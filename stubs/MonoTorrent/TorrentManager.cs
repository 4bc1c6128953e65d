// Stand-in for MonoTorrent's TorrentManager, TorrentSettings, Peer, ConnectionMonitor and TorrentStateChangedEventArgs.
using System;
using System.Collections.Generic;
using System.IO;
using MonoTorrent.Common;

namespace MonoTorrent.Client {
  /// <summary>
  /// One torrent saved under a folder. Nothing is downloaded: Progress and Seeding come from the
  /// torrent's files already present in the save path (savePath/file.Path).
  /// </summary>
  public class TorrentManager {
    private readonly string m_savePath;
    private readonly TorrentSettings m_settings;
    private readonly List<Peer> m_peers = new List<Peer>();

    public event EventHandler<TorrentStateChangedEventArgs> TorrentStateChanged;

    public Torrent Torrent { get; private set; }
    public TorrentState State { get; private set; }
    public DateTime StartTime { get; private set; }
    public ConnectionMonitor Monitor { get; private set; }

    /// <summary>Percent (0-100) of the torrent's bytes present in the save path.</summary>
    public double Progress {
      get { return Torrent.Size == 0 ? 100 : BytesPresent() * 100.0 / Torrent.Size; }
    }

    public TorrentManager(Torrent torrent, string savePath, TorrentSettings settings) {
      Torrent = torrent;
      m_savePath = savePath;
      m_settings = settings;
      State = TorrentState.Stopped;
      Monitor = new ConnectionMonitor();
    }

    public void AddPeers(Peer peer) {
      m_peers.Add(peer);
    }

    /// <summary>
    /// Start switches state at once, before it returns: Hashing, then Seeding if every file is
    /// present at full length, else Downloading, each raising TorrentStateChanged. The real manager
    /// checks piece hashes rather than file sizes, does so in the background, and reports its
    /// states later.
    /// </summary>
    public void Start() {
      StartTime = DateTime.Now;
      SetState(TorrentState.Hashing);
      SetState(BytesPresent() == Torrent.Size ? TorrentState.Seeding : TorrentState.Downloading);
    }

    public void Stop() {
      SetState(TorrentState.Stopped);
    }

    private void SetState(TorrentState newState) {
      TorrentState oldState = State;
      if (oldState == newState)
        return;
      State = newState;
      if (TorrentStateChanged != null)
        TorrentStateChanged(this, new TorrentStateChangedEventArgs(oldState, newState));
    }

    // Each file counts up to its own length.
    private long BytesPresent() {
      long present = 0;
      foreach (TorrentFile file in Torrent.Files) {
        var info = new FileInfo(Path.Combine(m_savePath, file.Path));
        if (info.Exists)
          present += Math.Min(info.Length, file.Length);
      }
      return present;
    }
  }

  public class TorrentSettings {
    private readonly int m_uploadSlots;
    private readonly int m_maxConnections;
    private readonly int m_maxDownloadSpeed;
    private readonly int m_maxUploadSpeed;

    public int WebSeedConnectDelaySeconds { get; set; }
    public int WebSeedDownloadSpeedThresholdKB { get; set; }

    public TorrentSettings(int uploadSlots, int maxConnections, int maxDownloadSpeed, int maxUploadSpeed) {
      m_uploadSlots = uploadSlots;
      m_maxConnections = maxConnections;
      m_maxDownloadSpeed = maxDownloadSpeed;
      m_maxUploadSpeed = maxUploadSpeed;
    }
  }

  public class Peer {
    private readonly string m_peerId;
    private readonly Uri m_connectionUri;

    public Peer(string peerId, Uri connectionUri) {
      m_peerId = peerId;
      m_connectionUri = connectionUri;
    }
  }

  /// <summary>Transfer totals of a torrent; nothing is sent, so uploads stay 0.</summary>
  public class ConnectionMonitor {
    public long DataBytesUploaded { get; private set; }

    internal ConnectionMonitor() {
    }
  }

  public class TorrentStateChangedEventArgs : EventArgs {
    public TorrentState OldState { get; private set; }
    public TorrentState NewState { get; private set; }

    internal TorrentStateChangedEventArgs(TorrentState oldState, TorrentState newState) {
      OldState = oldState;
      NewState = newState;
    }
  }
}
