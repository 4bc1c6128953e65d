// Stand-in for Mono.Nat (1.x-shaped): one in-memory router found by discovery, keeping its port maps.
using System;
using System.Collections.Generic;

namespace Mono.Nat {
  public enum Protocol {
    Tcp,
    Udp
  }

  public class Mapping {
    public Protocol Protocol { get; private set; }
    public int PrivatePort { get; private set; }
    public int PublicPort { get; private set; }

    public Mapping(Protocol protocol, int privatePort, int publicPort) {
      Protocol = protocol;
      PrivatePort = privatePort;
      PublicPort = publicPort;
    }
  }

  public interface INatDevice {
    void CreatePortMap(Mapping mapping);
    Mapping GetSpecificMapping(Protocol protocol, int port);
  }

  public class DeviceEventArgs : EventArgs {
    public INatDevice Device { get; private set; }

    internal DeviceEventArgs(INatDevice device) {
      Device = device;
    }
  }

  /// <summary>
  /// Discovery finds the one stand-in router (DeviceFound on each StartDiscovery); StopDiscovery
  /// loses it (DeviceLost). The router keeps its port maps across discoveries.
  /// </summary>
  public static class NatUtility {
    private static readonly INatDevice s_router = new InMemoryNatDevice();
    private static bool s_discovering;

    public static event EventHandler<DeviceEventArgs> DeviceFound;
    public static event EventHandler<DeviceEventArgs> DeviceLost;

    public static void StartDiscovery() {
      s_discovering = true;
      if (DeviceFound != null)
        DeviceFound(null, new DeviceEventArgs(s_router));
    }

    public static void StopDiscovery() {
      if (!s_discovering)
        return;
      s_discovering = false;
      if (DeviceLost != null)
        DeviceLost(null, new DeviceEventArgs(s_router));
    }
  }

  /// <summary>A router whose port maps are kept in memory, one per protocol and public port.</summary>
  internal class InMemoryNatDevice : INatDevice {
    private readonly List<Mapping> m_mappings = new List<Mapping>();

    public void CreatePortMap(Mapping mapping) {
      m_mappings.RemoveAll(m => m.Protocol == mapping.Protocol && m.PublicPort == mapping.PublicPort);
      m_mappings.Add(mapping);
    }

    public Mapping GetSpecificMapping(Protocol protocol, int port) {
      Mapping mapping = m_mappings.Find(m => m.Protocol == protocol && m.PublicPort == port);
      if (mapping == null)
        throw new InvalidOperationException(string.Format("No {0} mapping for port {1}", protocol, port));
      return mapping;
    }
  }
}
