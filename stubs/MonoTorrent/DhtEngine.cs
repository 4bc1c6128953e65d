// Stand-in for MonoTorrent's DHT (IDhtEngine, DhtEngine, DhtListener), with no sockets.
using System.Net;
using MonoTorrent.Dht.Listeners;

namespace MonoTorrent.Dht {
  public interface IDhtEngine {
    void Start(byte[] nodes);
    byte[] SaveNodes();
  }

  /// <summary>Keeps the nodes it is started with and gives them back from SaveNodes.</summary>
  public class DhtEngine : IDhtEngine {
    private readonly DhtListener m_listener;
    private byte[] m_nodes = new byte[0];

    public DhtEngine(DhtListener listener) {
      m_listener = listener;
    }

    public void Start(byte[] nodes) {
      m_nodes = nodes ?? new byte[0];
    }

    public byte[] SaveNodes() {
      return m_nodes;
    }
  }
}

namespace MonoTorrent.Dht.Listeners {
  public class DhtListener {
    private readonly IPEndPoint m_endpoint;
    private bool m_started;

    public DhtListener(IPEndPoint endpoint) {
      m_endpoint = endpoint;
    }

    public void Start() {
      m_started = true;
    }
  }
}
