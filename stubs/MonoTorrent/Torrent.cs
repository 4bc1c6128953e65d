// Stand-in for MonoTorrent's Torrent, TorrentFile and InfoHash: loads a .torrent file from disk.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace MonoTorrent.Common {
  /// <summary>
  /// The metadata of a .torrent file: name, files, total size, info hash and HTTP seeds.
  /// </summary>
  public class Torrent {
    public string Name { get; private set; }
    public TorrentFile[] Files { get; private set; }
    public long Size { get; private set; }
    public InfoHash InfoHash { get; private set; }
    public List<string> GetRightHttpSeeds { get; private set; }

    private Torrent() {
    }

    /// <summary>
    /// Parses the .torrent file at path; throws TorrentException if it is not a torrent.
    /// </summary>
    public static Torrent Load(string path) {
      byte[] data = File.ReadAllBytes(path);
      var reader = new BencodeReader(data);
      var root = reader.ReadValue() as Dictionary<string, object>;
      if (root == null || reader.InfoStart < 0)
        throw new TorrentException("Not a torrent file (no info dictionary): " + path);
      var info = Get<Dictionary<string, object>>(root, "info");

      var torrent = new Torrent();
      torrent.Name = Text(Get<byte[]>(info, "name"));
      var files = new List<TorrentFile>();
      if (info.ContainsKey("files")) {
        foreach (object entry in Get<List<object>>(info, "files")) {
          var file = entry as Dictionary<string, object>;
          if (file == null)
            throw new TorrentException("Bad file entry in torrent: " + path);
          var parts = new List<string>();
          foreach (object part in Get<List<object>>(file, "path"))
            parts.Add(Text(part as byte[]));
          files.Add(new TorrentFile(string.Join("/", parts), Get<long>(file, "length")));
        }
      }
      else {
        files.Add(new TorrentFile(torrent.Name, Get<long>(info, "length")));
      }
      torrent.Files = files.ToArray();
      foreach (TorrentFile file in torrent.Files)
        torrent.Size += file.Length;

      using (SHA1 sha1 = SHA1.Create())
        torrent.InfoHash = new InfoHash(sha1.ComputeHash(data, reader.InfoStart, reader.InfoEnd - reader.InfoStart));

      // "url-list" holds one HTTP seed as a string or several as a list.
      torrent.GetRightHttpSeeds = new List<string>();
      object seeds;
      if (root.TryGetValue("url-list", out seeds)) {
        if (seeds is byte[])
          torrent.GetRightHttpSeeds.Add(Text((byte[])seeds));
        else if (seeds is List<object>)
          foreach (object seed in (List<object>)seeds)
            torrent.GetRightHttpSeeds.Add(Text(seed as byte[]));
      }
      return torrent;
    }

    private static T Get<T>(Dictionary<string, object> dict, string key) {
      object value;
      if (!dict.TryGetValue(key, out value) || !(value is T))
        throw new TorrentException("Missing or bad '" + key + "' in torrent");
      return (T)value;
    }

    private static string Text(byte[] bytes) {
      if (bytes == null)
        throw new TorrentException("Expected a string in torrent");
      return Encoding.UTF8.GetString(bytes);
    }
  }

  /// <summary>
  /// One file of a torrent; Path is relative, with '/' between folders.
  /// </summary>
  public class TorrentFile {
    public string Path { get; private set; }
    internal long Length { get; private set; }

    internal TorrentFile(string path, long length) {
      Path = path;
      Length = length;
    }
  }

  /// <summary>
  /// The SHA-1 of a torrent's bencoded info dictionary; ToString() gives it in hex.
  /// </summary>
  public class InfoHash {
    private readonly byte[] m_hash;

    internal InfoHash(byte[] hash) {
      m_hash = hash;
    }

    public override string ToString() {
      return BitConverter.ToString(m_hash).Replace("-", "");
    }
  }
}
