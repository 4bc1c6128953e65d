// Stand-in for MonoTorrent's TorrentState and TorrentException.
using System;

namespace MonoTorrent.Common {
  public enum TorrentState {
    Stopped,
    Hashing,
    Downloading,
    Seeding
  }

  public class TorrentException : Exception {
    internal TorrentException(string message) : base(message) {
    }
  }
}
