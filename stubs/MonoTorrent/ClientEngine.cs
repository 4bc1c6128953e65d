// Stand-in for MonoTorrent's ClientEngine, EngineSettings and EncryptionTypes (no sockets: the swarm is other machines).
using System;
using System.Collections.Generic;
using System.Net;
using MonoTorrent.Client.Encryption;
using MonoTorrent.Common;
using MonoTorrent.Dht;

namespace MonoTorrent.Client.Encryption {
  public enum EncryptionTypes {
    All
  }
}

namespace MonoTorrent.Client {
  /// <summary>
  /// Keeps its settings, listen endpoint, registered torrents and DHT. Nothing is transferred, so
  /// the speeds are 0.
  /// </summary>
  public class ClientEngine : IDisposable {
    private readonly List<TorrentManager> m_torrents = new List<TorrentManager>();
    private IPEndPoint m_listenEndpoint;

    public EngineSettings Settings { get; private set; }
    public IDhtEngine DhtEngine { get; private set; }
    public int TotalDownloadSpeed { get { return 0; } }
    public int TotalUploadSpeed { get { return 0; } }

    public ClientEngine(EngineSettings settings) {
      Settings = settings;
    }

    public void ChangeListenEndpoint(IPEndPoint endpoint) {
      m_listenEndpoint = endpoint;
    }

    public void Register(TorrentManager manager) {
      string infoHash = manager.Torrent.InfoHash.ToString();
      if (m_torrents.Exists(registered => registered.Torrent.InfoHash.ToString() == infoHash))
        throw new TorrentException("A manager for this torrent has already been registered");
      m_torrents.Add(manager);
    }

    public void RegisterDht(IDhtEngine engine) {
      DhtEngine = engine;
    }

    public void Dispose() {
      m_torrents.Clear();
      DhtEngine = null;
    }
  }

  public class EngineSettings {
    public string SavePath { get; private set; }
    public bool PreferEncryption { get; set; }
    public EncryptionTypes AllowedEncryption { get; set; }
    public int GlobalMaxUploadSpeed { get; set; }

    // The listen port is kept by ClientEngine.ChangeListenEndpoint.
    public EngineSettings(string savePath, int listenPort) {
      SavePath = savePath;
    }
  }
}
