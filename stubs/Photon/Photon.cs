// Stand-in for the Photon client library (Photon3Unity3D): its enums, messages, listener and custom-type delegates.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    /// <summary>Only stored by callers; the stand-in peer sends nothing over a wire.</summary>
    public enum ConnectionProtocol : byte { Udp }

    /// <summary>Named by IPhotonPeerListener.DebugReturn, which the stand-in peer never calls.</summary>
    public enum DebugLevel : byte { }

    public enum PeerStateValue : byte { Disconnected, Connecting, Connected }

    public enum StatusCode
    {
        Connect, Disconnect, DisconnectByServer, DisconnectByServerLogic, DisconnectByServerUserLimit,
        EncryptionEstablished, Exception, ExceptionOnConnect, InternalReceiveException
    }

    public class OperationRequest
    {
        public byte OperationCode;
        public Dictionary<byte, object> Parameters;
    }

    public class OperationResponse
    {
        public byte OperationCode;
        public short ReturnCode;
        public string DebugMessage;
        public Dictionary<byte, object> Parameters;
    }

    public class EventData
    {
        public byte Code;
        public Dictionary<byte, object> Parameters;
    }

    /// <summary>Called only from PhotonPeer.Service, on the thread that calls it.</summary>
    public interface IPhotonPeerListener
    {
        void DebugReturn(DebugLevel level, string message);
        void OnOperationResponse(OperationResponse operationResponse);
        void OnStatusChanged(StatusCode statusCode);
        void OnEvent(EventData eventData);
    }

    public delegate byte[] SerializeMethod(object customObject);
    public delegate object DeserializeMethod(byte[] serializedCustomObject);
}
