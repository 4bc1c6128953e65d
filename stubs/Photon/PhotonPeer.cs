// Stand-in for the Photon client library (Photon3Unity3D): PhotonPeer, which reaches only the in-process stand-in Logging server.
using System;
using System.Collections.Generic;
using LoggingServerStandIn;

namespace ExitGames.Client.Photon
{
    /// <summary>
    /// A connection to the application "Logging" on the in-process server (no socket, whatever the
    /// address). Status changes, responses and events are queued and reach the listener only in
    /// Service(). Parameter values cross by value; a registered custom type crosses as its code and
    /// the bytes of its serializer (a CustomValue) and comes back through its deserializer.
    /// </summary>
    public class PhotonPeer
    {
        static readonly Dictionary<Type, KeyValuePair<byte, SerializeMethod>> Serializers = new Dictionary<Type, KeyValuePair<byte, SerializeMethod>>();
        static readonly Dictionary<byte, DeserializeMethod> Deserializers = new Dictionary<byte, DeserializeMethod>();

        readonly IPhotonPeerListener listener;
        // StatusCode, OperationResponse or EventData, in arrival order.
        readonly Queue<object> incoming = new Queue<object>();
        volatile PeerStateValue state;
        LoggingServer server;

        public PhotonPeer(IPhotonPeerListener listener, ConnectionProtocol protocolType)
        {
            this.listener = listener;
        }

        public int DisconnectTimeout { get; set; }
        public int SentCountAllowance { get; set; }
        public bool IsEncryptionAvailable { get { return false; } }
        public PeerStateValue PeerState { get { return state; } }

        /// <summary>False if the type or the code is already taken.</summary>
        public static bool RegisterType(Type customType, byte code, SerializeMethod serializeMethod, DeserializeMethod constructor)
        {
            lock (Serializers)
            {
                if (Serializers.ContainsKey(customType) || Deserializers.ContainsKey(code))
                    return false;
                Serializers[customType] = new KeyValuePair<byte, SerializeMethod>(code, serializeMethod);
                Deserializers[code] = constructor;
                return true;
            }
        }

        /// <summary>Only the application "Logging" exists; any other fails with ExceptionOnConnect.</summary>
        public bool Connect(string serverAddress, string applicationName)
        {
            if (state != PeerStateValue.Disconnected)
                return false;
            if (applicationName != "Logging")
            {
                Enqueue(StatusCode.ExceptionOnConnect);
                return false;
            }
            server = LoggingServer.Instance;
            server.Attach(this, serverAddress);
            state = PeerStateValue.Connecting;
            Enqueue(StatusCode.Connect);
            return true;
        }

        public void Disconnect()
        {
            if (state == PeerStateValue.Disconnected)
                return;
            StopThread();
            Enqueue(StatusCode.Disconnect);
        }

        /// <summary>Drops the connection at once, with anything still queued, and reports nothing.</summary>
        public void StopThread()
        {
            if (server != null)
                server.Detach(this);
            server = null;
            lock (incoming)
                incoming.Clear();
            state = PeerStateValue.Disconnected;
        }

        /// <summary>
        /// Delivers what was queued before this call; replies to requests sent from the listener
        /// wait for the next call.
        /// </summary>
        public void Service()
        {
            int count;
            lock (incoming)
                count = incoming.Count;
            for (; count > 0; count--)
            {
                object item;
                lock (incoming)
                {
                    if (incoming.Count == 0)
                        return;
                    item = incoming.Dequeue();
                }
                var response = item as OperationResponse;
                var eventData = item as EventData;
                if (response != null)
                {
                    response.Parameters = (Dictionary<byte, object>)FromWire(response.Parameters);
                    listener.OnOperationResponse(response);
                }
                else if (eventData != null)
                {
                    eventData.Parameters = (Dictionary<byte, object>)FromWire(eventData.Parameters);
                    listener.OnEvent(eventData);
                }
                else
                {
                    var status = (StatusCode)item;
                    if (status == StatusCode.Connect)
                        state = PeerStateValue.Connected;
                    listener.OnStatusChanged(status);
                }
            }
        }

        /// <summary>False when not connected or when a parameter value cannot cross.</summary>
        public bool OpCustom(OperationRequest customOpRequest, bool sendReliable, byte channelId, bool encrypt)
        {
            if (state != PeerStateValue.Connected)
                return false;
            object parameters;
            if (!TryToWire(customOpRequest.Parameters, out parameters))
                return false;
            server.Receive(this, (Dictionary<byte, object>)parameters);
            return true;
        }

        /// <summary>Called by the server; the item is delivered by the next Service().</summary>
        internal void Enqueue(object item)
        {
            lock (incoming)
                incoming.Enqueue(item);
        }

        static bool TryToWire(object value, out object copy)
        {
            copy = value;
            if (value == null || value is string || value is bool || value is byte || value is short
                || value is int || value is long || value is float || value is double)
                return true;
            var bytes = value as byte[];
            if (bytes != null)
            {
                copy = bytes.Clone();
                return true;
            }
            var dict = value as Dictionary<byte, object>;
            if (dict != null)
            {
                var dictCopy = new Dictionary<byte, object>();
                foreach (var kv in dict)
                {
                    object item;
                    if (!TryToWire(kv.Value, out item))
                        return false;
                    dictCopy[kv.Key] = item;
                }
                copy = dictCopy;
                return true;
            }
            KeyValuePair<byte, SerializeMethod> custom;
            lock (Serializers)
                if (!Serializers.TryGetValue(value.GetType(), out custom))
                    return false;
            copy = new CustomValue(custom.Key, (byte[])custom.Value(value).Clone());
            return true;
        }

        static object FromWire(object value)
        {
            var custom = value as CustomValue;
            if (custom != null)
            {
                DeserializeMethod deserialize;
                lock (Serializers)
                    Deserializers.TryGetValue(custom.Code, out deserialize);
                // A code nobody registered arrives as its bytes.
                return deserialize != null ? deserialize(custom.Bytes) : custom.Bytes;
            }
            var dict = value as Dictionary<byte, object>;
            if (dict == null)
                return value;
            var result = new Dictionary<byte, object>();
            foreach (var kv in dict)
                result[kv.Key] = FromWire(kv.Value);
            return result;
        }
    }

    /// <summary>A custom-type value in transit: its registered code and the bytes its serializer made.</summary>
    internal sealed class CustomValue
    {
        public readonly byte Code;
        public readonly byte[] Bytes;

        public CustomValue(byte code, byte[] bytes)
        {
            Code = code;
            Bytes = bytes;
        }
    }
}
