/// <summary>
/// The patcher settings that MonoTorrentManager reads.
/// </summary>
public class PatchClientPreferences {
  /// <summary>
  /// Used for the torrent engine, the DHT and the UPnP port mappings alike.
  /// </summary>
  public int P2PListenPort = 6881;

  /// <summary>
  /// When false, uploading is held to a token rate and old torrents are not seeded.
  /// </summary>
  public bool UseBitTorrent = true;

  /// <summary>
  /// Bytes per second; 0 means unlimited.
  /// </summary>
  public int MaxUploadSpeed = 0;
}
