using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;
using LogCallback = UnityEngine.Application.LogCallback;

using ExitGames.Client.Photon;
using ExitGames.Logging;
using QuavoliaLogging = Quavolia.SotA.LoggingServer;
using QuavoliaCommon = Quavolia.Common.Network;
using QuavoliaOperations = Quavolia.SotA.Operations;
using Quavolia.Photon;
using Quavolia.Photon.CustomTypes;

namespace LegacyDragonSpireAssembly
{
    /// <summary>
    /// Uses the SotA.LoggingServer Photon application to log client messages to the server database.
    /// </summary>
    class NetworkLogging : MonoBehaviour, IPhotonPeerListener, QuavoliaLogging.LoggingClientInterface_client.IOperationResponse, QuavoliaLogging.LoggingClientInterface_client.IEvent
    {
        /// <summary>
        /// Class logger; messages sent through it go to the local log, not the logging server.
        /// </summary>
        static ExitGames.Logging.ILogger _log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// URL address of the logging server. It is resolved to an IP address in Awake().
        /// </summary>
        public const string kDefaultAddress = "logs.example";
        /// <summary>
        /// Port used for the default host and for redirect addresses that carry no ":PORT" suffix.
        /// </summary>
        static string _serverPort = "5057";


        /// <summary>
        /// Seconds to wait before trying reconnect after connection error.
        /// </summary>
        const float kReconnectTimeSec = 300;

        // Resolved IP address and port for the logging server.
        private string		_serverAddress;
        ConnectionProtocol	_connectionProtocol;

        // Photon interface
        PhotonPeer	                            _peer;
        QuavoliaLogging.LoggingClientInterface_client	_loggingClientInterface;
        /// <summary>
        /// Set only while Request_Log runs, so that anything logged from inside the send is dropped
        /// instead of queued or sent again.
        /// </summary>
        bool		                            _recursionGuard = false; // prevent reentrant message logging

        // Message backlog while the peer is not yet connected.
        LinkedList<LogMessage>  _messageBacklog             = new LinkedList<LogMessage>();
        /// <summary>
        /// Every access to _messageBacklog happens under this lock, both when LogEvent adds or
        /// clears messages and when Update takes them off.
        /// </summary>
        object                  _messageBacklogLocker       = new object();

        // Messages that are populated by the server -- NewsOfTheDayChanged callback is used to indicate Message has been updated
        public QuavoliaCommon.JSONPropertyBag ServerMessages { get; protected set; }
        public QuavoliaCommon.JSONPropertyBag InternetRadioURLs { get; protected set; }

        // Action callback for live news and update
        public event Action<QuavoliaCommon.JSONPropertyBag, QuavoliaCommon.JSONPropertyBag> NewsOfTheDayChanged;

        /// <summary>
        ///  Used to indicate the backoff after receiving a connection error.
        /// This timer is on TimeSinceLevelLoad -- the error indicator will reset
        /// after kReconnectTimeSec elapsed while the timer is not paused.
        /// Setting it to 0 means reconnect immediately.
        /// Setting it to negative value means disabled reconnecting.
        /// </summary>
        float _receivedConnectionErrorTime = 0;

        /// <summary>
        /// Last forwarded exception text, compared after the stack trace is appended and line
        /// breaks are replaced.
        /// </summary>
        string _prevCondition;
        string _prevDebugReturnMessage;
        bool _isOfflineLoggingMode;

        public PhotonPeer Peer { get { return _peer; } }

        struct LogMessage
        {
            public string Condition;
            public LogType Type;
        }

        public void Awake()
        {
            // The host is resolved once, at startup. If DNS fails or returns no IPv4 address, the
            // host name itself is used with the port.
            _serverAddress = ResolveHost(kDefaultAddress) + ":" + _serverPort;

            DataBufferSerializer.Register();
            _peer = new PhotonPeer(this, _connectionProtocol);
            // Photon takes this in milliseconds, so the peer gives up after 30 seconds without
            // traffic.
            _peer.DisconnectTimeout = 30000;
            _peer.SentCountAllowance = 15;

            _loggingClientInterface = new QuavoliaLogging.LoggingClientInterface_client(_log);

            ServerMessages = new QuavoliaCommon.JSONPropertyBag();
            InternetRadioURLs = new QuavoliaCommon.JSONPropertyBag();

            // Must be subscribed before the messages below are logged, so this component captures
            // its own startup output.
            Application.logMessageReceived += LogCallbackThreaded;

            LogSystemInfo();

            // Sent once per Awake, after the system info, so each session starts with a build
            // label and the local time.
            var logEntry = string.Format("{0}, LocalTime={1}, Patch={2}",
                                                 BuildLabelUI.LabelText, DateTime.Now, QuavoliaOperations.AuthParameter.PatchVersion);

            Debug.Log(logEntry);
            LogEvent(logEntry, LogType.Log);

            GameLoggingManager.NetworkLogging = this;
        }

        /// <summary>
        /// Only exceptions are forwarded. During the reconnect backoff they are dropped, not
        /// queued.
        /// </summary>
        void LogCallbackThreaded(string condition, string stackTrace, LogType type)
        {
            if (type != LogType.Exception)
                return;

            if (_recursionGuard)
                return;

            if (_receivedConnectionErrorTime == 0)
            {
                if (condition.StartsWith("Skipped rendering"))
                    return;

                // The stack trace is part of the condition text, so identical exceptions thrown
                // from different call sites are not collapsed as duplicates.
                if (stackTrace != null && type == LogType.Exception)
                    condition = condition + " " + stackTrace;

                // No newlines in debug messages, because they are used as field delimiter
                condition = condition.Replace("\r\n", "\t").Replace("\n", "\t");

                // Avoid logging 2 consecutive identical messages / errors
                if (condition == _prevCondition)
                    return;

                // Only back-to-back repeats are suppressed. A, B, A sends all three.
                _prevCondition = condition;

                LogEvent(condition, type);
            }
        }

        /// <summary>
        /// Offline build of SotA.exe is not supposed to call the CollectResourceStats log event, and the server is not going to receive "PlayMode" in offline mode.
        /// </summary>
        public void SetOfflineLoggingMode( bool OfflineLoggingMode )
        {
            // Only a change of mode sends a request, so calling this repeatedly with the same
            // value costs nothing.
            if (_isOfflineLoggingMode != OfflineLoggingMode)
            {
                _isOfflineLoggingMode = OfflineLoggingMode;

                // send a request if the peer is already connected.
                // if peer is not connected, the request will be sent from ConnectRequest()
                if (_peer.PeerState == PeerStateValue.Connected)
                {
                    _loggingClientInterface.Request_PlayMode(_peer, _isOfflineLoggingMode);
                }
            }
        }

        /// <summary>
        /// Log a string message into server database.
        /// </summary>
        /// <param name="message">Message to log.</param>
        /// <param name="type">Message type.</param>
		public void LogEvent(string message, LogType type)
        {
            // While the backoff is active, the whole backlog is thrown away rather than grown.
            // Nothing logged during an outage reaches the server later.
            if (_receivedConnectionErrorTime == 0)
            {
                if (string.IsNullOrEmpty(message))
                    return;

                // Avoid unlimited messages in the backlog buffer.
                // Long messages are not good in the queue and database fields anyways.
                const int kMaxMessageLength = 900;
                // Example: a 1000-character message is stored as its first 900 characters plus "
                // ...", 904 in total.
                if (message.Length > kMaxMessageLength)
                {
                    message = message.Substring(0, kMaxMessageLength) + " ...";
                }

                lock (_messageBacklogLocker)
                {
                    _messageBacklog.AddLast( new LinkedListNode<LogMessage>(new LogMessage() { Condition = message, Type = type}) );
                }
            }
            else
            {
                // Skip collecting logs until connection error backoff time has expired
                lock (_messageBacklogLocker)
                {
                    _messageBacklog.Clear();
                }
            }
        }

        void Update()
        {
            // Service pumps Photon, so OnStatusChanged, OnEvent and the response handlers all run
            // here, inside Update.
            _peer.Service();
            DeserializeCacheContext.ReturnToCache();

            if(_receivedConnectionErrorTime != 0)
            {
                // timeSinceLevelLoad restarts at 0 on every level load. A current time earlier
                // than the stored error time therefore also ends the backoff.
                float currentTime = Time.timeSinceLevelLoad;

                // Example: an error stamped at 100 s keeps reconnecting off until the clock passes
                // 400 s.
                if (currentTime < _receivedConnectionErrorTime || _receivedConnectionErrorTime + kReconnectTimeSec < currentTime)
                {
                    _receivedConnectionErrorTime = 0;
                }
            }
            if (_receivedConnectionErrorTime == 0 && _peer.PeerState == PeerStateValue.Disconnected)
            {
                // Reached on the first frame, after the backoff ends, and after a redirect
                // disconnect. "Logging" names the server application.
                _peer.Connect(_serverAddress, "Logging");
            }

            // Only drains while the peer is Connected. Until then messages stay queued.
            SendQueuedMessages();
        }

        protected void OnDestroy()
        {
            Application.logMessageReceived -= LogCallbackThreaded;

            // Make PhotonPeer stop its thread
            if(_peer != null && _peer.PeerState != PeerStateValue.Disconnected)
                _peer.StopThread();
        }

        /// <summary>
        /// Send a message to the server.
        /// </summary>
        void SendLogMessage(string condition, LogType type)
        {
            // If Request_Log logs something itself, this guard makes that nested call return at
            // once.
            if (_recursionGuard)
                return;

            _recursionGuard = true;

            try
            {
                _loggingClientInterface.Request_Log(_peer, type.ToString(), condition); 
            }
            finally
            {
                _recursionGuard = false;
            }
        }

        void SendQueuedMessages()
        {
            // Send queued messages
			while (_peer.PeerState == PeerStateValue.Connected && ServerMessages != null)
            {
                LinkedListNode<LogMessage> node;
                // The lock covers only removing the node. The send happens outside it, so loggers
                // on other threads are not held up by network calls.
                lock (_messageBacklogLocker)
                {
                    if ((node = _messageBacklog.First) == null)
                        break;

                    _messageBacklog.Remove(node);
                }

                SendLogMessage(node.Value.Condition, node.Value.Type);
            }
        }

        /// <summary>Resolves a host with optional port to an ipV4 IP address and port.</summary>
        /// <param name="hostString">Host name to resolve with optional suffix ':PORT'</param>
        /// <returns>IP and port as string, e.g. "123.456.789.123:5056"</returns>
        static string ResolveHostWithPort(string hostString)
        {
            // Splits at the first colon only. "host:5056" gives the port "5056", and a plain
            // "host" falls back to _serverPort.
            string[] parts = hostString.Split(new[] { ':' }, 2);

            hostString = ResolveHost(parts[0]);
            if (parts.Length > 1)
            {
                hostString = hostString + ":" + parts[1];
            }
            else
            {
                hostString = hostString + ":" + _serverPort;
            }

            return hostString;
        }

        /// <summary>Resolves a host name to an ipV4 IP address.</summary>
        /// <param name="hostString">Host name to resolve.</param>
        /// <returns>IP address as string, e.g. "123.456.789.123"</returns>
        static string ResolveHost(string hostString)
        {
            try
            {
                // The first IPv4 address wins. IPv6-only results and exceptions both leave the
                // input string as the result.
                var addresses = System.Net.Dns.GetHostAddresses(hostString);
                foreach (var address in addresses)
                {
                    if (address != null && address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    {
                        return address.ToString();
                    }
                }
            }
            catch (Exception e)
            {
                PortDebug.Log("Exception caught! " + e.Source + " Message: " + e.Message);
            }

            return hostString;
        }

        public void LogSystemInfo()
        {
            var logString = GetSystemInfo();

            Debug.Log(logString);
            LogEvent(logString, LogType.Log);
        }

        public static string GetSystemInfo()
        {
            // Output has the form "SystemInfo, graphicsDeviceName=..., graphicsMemorySize=...,
            // ...", with comma-separated key=value pairs.
            var builder = new StringBuilder(256);

            String fmt = "{0}{1}={2}";
            String delimiter = ", ";

            builder.Append("SystemInfo, ");
            builder.AppendFormat(fmt, string.Empty, "graphicsDeviceName", SystemInfo.graphicsDeviceName);
            builder.AppendFormat(fmt, delimiter, "graphicsMemorySize", SystemInfo.graphicsMemorySize);
            builder.AppendFormat(fmt, delimiter, "graphicsDeviceType", SystemInfo.graphicsDeviceType);
            builder.AppendFormat(fmt, delimiter, "operatingSystem", SystemInfo.operatingSystem);
            builder.AppendFormat(fmt, delimiter, "processorCount", SystemInfo.processorCount);
            builder.AppendFormat(fmt, delimiter, "processorType", SystemInfo.processorType);
            builder.AppendFormat(fmt, delimiter, "systemMemorySize", SystemInfo.systemMemorySize);

            return builder.ToString();
        }

        /// <summary>
        /// Merges server data into ServerMessages key by key. The event can fire once for every new
        /// or changed key in one update.
        /// </summary>
        void HandleNewMessageData( QuavoliaCommon.JSONPropertyBag Data )
        {
            var oldMessages = ServerMessages;

			// Add New Keys and New Values
			string[] allKeys = new string[Data.Count];
			Data.Keys.CopyTo( allKeys, 0 );

            foreach( string key in allKeys )
            {
                if(ServerMessages.ContainsKey( key ))
                {
                    if( ServerMessages[key] != Data[key] )
                    {
                        ServerMessages[key] = Data.GetValueAsJSONPropertyBag( key );
                        if( NewsOfTheDayChanged != null )
                            NewsOfTheDayChanged(oldMessages, ServerMessages);
                    }
                }
                else
                {
                    ServerMessages[key] = Data.GetValueAsJSONPropertyBag( key );
                    if( NewsOfTheDayChanged != null )
                        NewsOfTheDayChanged(oldMessages, ServerMessages);
                }

            }
		}

        void HandleServerMessagesChanged( QuavoliaCommon.JSONPropertyBag Data )
        {
            // Invalid keys must be stripped before the merge, or they would end up in
            // ServerMessages.
            Data = EnsureValidMessageData( Data );
            HandleNewMessageData( Data );
        }

        /// <summary>
        /// Returns the given messageData without any invalid keys
        /// </summary>
        /// <param name="messageData">return a dictionary based on the following rule : all keys are numerical, except for "m", 
        /// which is the special first thing.</param>
        /// <returns>A modified messageData, or just the passed in version if unmodified</returns>
        QuavoliaCommon.JSONPropertyBag EnsureValidMessageData(QuavoliaCommon.JSONPropertyBag messageData)
        {
            string[] keys = new string[messageData.Count];
            // Keys are copied first because removing entries while enumerating the bag's own key
            // collection would throw.
            messageData.Keys.CopyTo(keys, 0);

            for (int i = 0; i < keys.Length; i++)
            {
                if (keys[i] == "m")         // Skip "m"
                    continue;

                int keyVal = -1;
                // "12" and "-3" are kept, "m" was already skipped, and anything else, such as
                // "title", is removed from the bag passed in.
                if (!Int32.TryParse(keys[i], out keyVal))
                {
                    messageData.Remove(keys[i]);
                }
            }

            return messageData;
        }

        #region IPhotonPeerListener implementation

        void IPhotonPeerListener.DebugReturn(DebugLevel level, string message)
        {
            // Consecutive identical debug messages from Photon are logged only once.
            if (message != _prevDebugReturnMessage)
            {
                _prevDebugReturnMessage = message;
                _log.Debug("NetworkLogging: " + message);
            }
        }

        void IPhotonPeerListener.OnEvent(EventData eventData)
        {
            // Takes a pooled context when one is available and returns it at the end, so
            // per-message objects are reused.
            PortMessage.CacheContext cacheContext = (PortMessage.CacheContextCache.GetObject() ?? new PortMessage.CacheContext());
            PortMessage pm = cacheContext.AllocPortMessage().CreateFrom(eventData);
            if (!_loggingClientInterface.RcvEvent(this, pm))
                _log.DebugFormat("Unhandled event: {0}, Parameters: {1}", pm.OpCode, pm.Parameters);

            cacheContext.ReturnToCache();
        }

        void IPhotonPeerListener.OnOperationResponse(OperationResponse operationResponse)
        {
            PortMessage.CacheContext cacheContext = (PortMessage.CacheContextCache.GetObject() ?? new PortMessage.CacheContext());
            PortMessage pm = cacheContext.AllocPortMessage().CreateFrom(operationResponse);
            // A non-Ok response is only logged as a warning and is never dispatched to the
            // interface handlers.
            if (operationResponse.ReturnCode != (int)QuavoliaOperations.ErrorCode.Ok)
            {
                string strError = string.Format("Received error response \"{0}\" for message={1}", operationResponse.DebugMessage, pm);
                _log.Warn(strError);
                cacheContext.ReturnToCache();
                return;
            }

            if (operationResponse.DebugMessage != null)
            {
                _log.Debug("DEBUG Message: " + operationResponse.DebugMessage);
            }

            if (!_loggingClientInterface.RcvOperationResponse(this, pm))
            {
                string strError = "OnOperationResponse: UNKNOWN OpCode: " + pm.OpCode;
                _log.Warn(strError);
            }

            cacheContext.ReturnToCache();
        }

		void IPhotonPeerListener.OnStatusChanged(StatusCode statusCode)
        {
            switch (statusCode)
            {
                case StatusCode.Connect:

                    // PlayMode is sent on connect only for offline mode. Online is the default
                    // that the server assumes when nothing is sent.
                    if (_isOfflineLoggingMode)
                        _loggingClientInterface.Request_PlayMode( _peer, _isOfflineLoggingMode );
                    
                    // Sent on every successful connect. ConnectResponse then decides whether to
                    // redirect or to request news.
                    _loggingClientInterface.Request_Connect(_peer, BuildLabelUI.LabelText, GameVersion.Build);
                    break;

                case StatusCode.EncryptionEstablished:
                case StatusCode.Disconnect:
                    break;
                //----------------[ERRORS]
                case StatusCode.InternalReceiveException:
                case StatusCode.DisconnectByServer:
                case StatusCode.Exception:
                case StatusCode.ExceptionOnConnect:
                    // Shutdown requests or connection errors
                case StatusCode.DisconnectByServerLogic:
                case StatusCode.DisconnectByServerUserLimit:
                    _log.Debug("NetworkLogging: OnStatusChanged:" + statusCode);
                    // Backdates the error time by 0–60 s, so clients reconnect somewhere between
                    // 240 and 300 s later rather than all at once.
                    _receivedConnectionErrorTime = Time.timeSinceLevelLoad - UnityEngine.Random.Range(0f, 60f); // randomize the toll to prevent "thundering herd"
                    break;
            }
        }

        #endregion

        #region LoggingClientInterface_client.IOperationResponse implementation

        void QuavoliaLogging.LoggingClientInterface_client.IOperationResponse.NewsOfTheDayResponse(QuavoliaCommon.JSONPropertyBag Data)
        {
            HandleServerMessagesChanged(Data);
        }

        void QuavoliaLogging.LoggingClientInterface_client.IOperationResponse.InternetRadioURLsResponse(QuavoliaCommon.JSONPropertyBag Data)
        {
            InternetRadioURLs = Data;
        }

        void QuavoliaLogging.LoggingClientInterface_client.IOperationResponse.ConnectResponse(QuavoliaOperations.ErrorCode Result, string RedirectAddress)
        {
            if (Result != QuavoliaOperations.ErrorCode.Ok)
            {
                _log.Debug("NetworkLogging: ConnectResponse: " + Result);
                return;
            }

            // A redirect that resolves to the current address is ignored, and the connection
            // continues normally.
            if (RedirectAddress != null)
            {
                string newAddress = ResolveHostWithPort(RedirectAddress);
                if (_serverAddress != newAddress)
                {
                    _serverAddress = newAddress;

                    // Force reconnect
                    Peer.Disconnect();
                    return;
                }
            }

            // News and radio URLs are requested only once the client stays on this server, not
            // before a redirect.
            _loggingClientInterface.Request_NewsOfTheDay(_peer);
            _loggingClientInterface.Request_InternetRadioURLs(_peer);
        }

        #endregion

        #region LoggingClientInterface_client.IEvent implementation

        void QuavoliaLogging.LoggingClientInterface_client.IEvent.NewsOfTheDayChanged(QuavoliaCommon.JSONPropertyBag Data)
        {
            HandleServerMessagesChanged(Data);
        }

        #endregion
    }
}
