// Stand-in for the game's Logging server application: runs in-process, reached by PhotonPeer.Connect to "Logging".
using System;
using System.Collections.Generic;
using System.Text;
using ExitGames.Client.Photon;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LoggingServerStandIn
{
    /// <summary>
    /// Reads requests as the client packs them (operation code 0; the message op code, a long, under
    /// key 0; the JSON parameters under key 2 as a custom-type value, padded, the payload between the
    /// first and the last 0x37 byte) and answers the same way (op code under key 0, plain UTF-8 JSON
    /// under key 1 as the custom type the client's JSON arrived with). Connect, NewsOfTheDay and
    /// InternetRadioURLs are answered from its state; Log and PlayMode requests are kept.
    /// </summary>
    public class LoggingServer
    {
        const long Connect = 139912610;
        const long ConnectResponse = 2823585702;
        const long NewsOfTheDay = 1711380758;
        const long NewsOfTheDayResponse = 1932915598;
        const long NewsOfTheDayChanged = 80586569;
        const long InternetRadioURLs = 2492042787;
        const long InternetRadioURLsResponse = 2189251067;
        const long Log = 1713904001;
        const long PlayMode = 4294439360;

        const byte Signal = 0x37;
        // The client's DataBuffer code, used until a peer's first JSON request shows its code.
        const byte DefaultJsonCode = 1;

        /// <summary>The server PhotonPeer.Connect reaches; replace it for a fresh state.</summary>
        public static LoggingServer Instance = new LoggingServer();

        public class LogEntry
        {
            public readonly string Level;
            public readonly string Message;

            public LogEntry(string level, string message)
            {
                Level = level;
                Message = message;
            }
        }

        readonly object gate = new object();
        // Connected peers, each with the custom-type code its JSON arrives with.
        readonly Dictionary<PhotonPeer, byte> peers = new Dictionary<PhotonPeer, byte>();
        readonly List<LogEntry> logs = new List<LogEntry>();
        readonly List<bool> playModes = new List<bool>();
        readonly List<string> connectAddresses = new List<string>();

        /// <summary>Sent under "1" of ConnectResponse when not null.</summary>
        public string RedirectAddress { get; set; }

        /// <summary>Keys "m" and numbers, each value an object.</summary>
        public JObject News { get; set; } = new JObject { { "m", new JObject { { "text", "Welcome." } } } };

        public JObject RadioUrls { get; set; } = new JObject { { "Default", "http://radio.invalid/stream" } };

        public List<LogEntry> Logs { get { lock (gate) return new List<LogEntry>(logs); } }

        /// <summary>The Offline flag of each PlayMode request.</summary>
        public List<bool> PlayModes { get { lock (gate) return new List<bool>(playModes); } }

        /// <summary>The address of each Connect, in order.</summary>
        public List<string> ConnectAddresses { get { lock (gate) return new List<string>(connectAddresses); } }

        /// <summary>Merges the news into News and sends it to every connected peer as NewsOfTheDayChanged.</summary>
        public void RaiseNewsOfTheDayChanged(JObject news)
        {
            lock (gate)
            {
                foreach (var property in news.Properties())
                    News[property.Name] = property.Value.DeepClone();
                foreach (var peer in peers)
                    peer.Key.Enqueue(new EventData { Code = 0, Parameters = Pack(NewsOfTheDayChanged, peer.Value, new JObject { { "0", news.DeepClone() } }) });
            }
        }

        internal void Attach(PhotonPeer peer, string address)
        {
            lock (gate)
            {
                peers[peer] = DefaultJsonCode;
                connectAddresses.Add(address);
            }
        }

        internal void Detach(PhotonPeer peer)
        {
            lock (gate)
                peers.Remove(peer);
        }

        internal void Receive(PhotonPeer peer, Dictionary<byte, object> parameters)
        {
            lock (gate)
            {
                long opCode = (long)parameters[0];
                JObject args = null;
                object value;
                if (parameters.TryGetValue(2, out value))
                {
                    var data = (CustomValue)value;
                    peers[peer] = data.Code;
                    int first = Array.IndexOf(data.Bytes, Signal) + 1;
                    int last = Array.LastIndexOf(data.Bytes, Signal);
                    args = JObject.Parse(Encoding.UTF8.GetString(data.Bytes, first, last - first));
                }

                JObject reply;
                switch (opCode)
                {
                    case Connect:
                        reply = new JObject { { "0", 0 } };
                        if (RedirectAddress != null)
                            reply["1"] = RedirectAddress;
                        Answer(peer, ConnectResponse, reply);
                        break;
                    case NewsOfTheDay:
                        Answer(peer, NewsOfTheDayResponse, new JObject { { "0", News.DeepClone() } });
                        break;
                    case InternetRadioURLs:
                        Answer(peer, InternetRadioURLsResponse, new JObject { { "0", RadioUrls.DeepClone() } });
                        break;
                    case Log:
                        logs.Add(new LogEntry((string)args["0"], (string)args["1"]));
                        break;
                    case PlayMode:
                        playModes.Add((bool)args["0"]);
                        break;
                }
            }
        }

        void Answer(PhotonPeer peer, long opCode, JObject json)
        {
            peer.Enqueue(new OperationResponse { OperationCode = 0, Parameters = Pack(opCode, peers[peer], json) });
        }

        static Dictionary<byte, object> Pack(long opCode, byte jsonCode, JObject json)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(json.ToString(Formatting.None));
            return new Dictionary<byte, object> { { 0, opCode }, { 1, new CustomValue(jsonCode, bytes) } };
        }
    }
}
