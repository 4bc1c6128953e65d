/*
 * Builds outgoing logging-server requests and dispatches incoming responses and events to handler
 * interfaces. Each Request_ method takes a pooled cache context, fills a parameter bag keyed by
 * byte indices turned into strings, stamps a numeric opcode and sends it through the Photon peer.
 * RcvOperationResponse and RcvEvent switch on the opcode of a received PortMessage, read
 * parameters by the same string keys and call the matching method on the supplied owner. The
 * static logging flags and the send hook are shared by every instance.
 */
using System;

namespace Quavolia.SotA.LoggingServer
{
	using Quavolia.Common.Network;
	using Quavolia.Photon;
	using Quavolia.SotA.Operations;
	
	using ExitGames.Logging;
	
	using ExitGames.Client.Photon;
	internal class LoggingClientInterface_client
	{
		/// <summary>
		/// Callbacks for replies to requests; RcvOperationResponse picks one per opcode.
		/// </summary>
		public interface IOperationResponse
		{
			void ConnectResponse(ErrorCode Result, string RedirectAddress);
			void InternetRadioURLsResponse(JSONPropertyBag Data);
			void NewsOfTheDayResponse(JSONPropertyBag Data);
		}
		/// <summary>
		/// Callbacks for messages the server pushes without a request; RcvEvent calls them.
		/// </summary>
		public interface IEvent
		{
			void NewsOfTheDayChanged(JSONPropertyBag Data);
		}
		protected readonly ILogger Log;

		/// <summary>
		/// These switches are static, so setting one turns debug logging on or off for every
		/// instance at once.
		/// </summary>
		public static bool LogMessagesReceived = false;
		public static bool LogMessagesSent = false;

		/// <summary>
		/// Called after a send succeeds with the request name and the message, before its context
		/// goes back to the cache; it is skipped when the send fails.
		/// </summary>
		public static Action<string, PortMessage> SendMessageHook;

		public LoggingClientInterface_client(ILogger Log) {
			this.Log = Log;
		}

		/// <summary>
		/// Returns false for an unknown opcode so the caller can tell the message was not handled;
		/// no parameters are read in that case.
		/// </summary>
		public bool RcvEvent(IEvent Owner, PortMessage portMessage)
		{
			var parameters = portMessage.Parameters;
			switch (portMessage.OpCode)
			{
				// NewsOfTheDayChanged
				case 80586569: {
					if(LogMessagesReceived) { Log.Debug("Received \"NewsOfTheDayChanged\""); }
					Owner.NewsOfTheDayChanged(
						parameters.GetValueAsJSONPropertyBag(((byte)0).ToString()));
					break;
				}
				default:
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Returns true only when the opcode matches one of the three known responses and the owner
		/// has been called.
		/// </summary>
		public bool RcvOperationResponse(IOperationResponse Owner, PortMessage portMessage)
		{
			var parameters = portMessage.Parameters;
			switch (portMessage.OpCode)
			{
				// ConnectResponse
				case 2823585702: {
					if(LogMessagesReceived) { Log.Debug("Received \"ConnectResponse\""); }
					// Keys match the sending side: ((byte)0).ToString() is "0" and
					// ((byte)1).ToString() is "1", so the result code is read from "0" and the
					// redirect address from "1".
					Owner.ConnectResponse(
						parameters.GetValueAsEnum<ErrorCode>(((byte)0).ToString()),
						parameters.GetValueAsString(((byte)1).ToString()));
					break;
				}
				// InternetRadioURLsResponse
				case 2189251067: {
					if(LogMessagesReceived) { Log.Debug("Received \"InternetRadioURLsResponse\""); }
					Owner.InternetRadioURLsResponse(
						parameters.GetValueAsJSONPropertyBag(((byte)0).ToString()));
					break;
				}
				// NewsOfTheDayResponse
				case 1932915598: {
					if(LogMessagesReceived) { Log.Debug("Received \"NewsOfTheDayResponse\""); }
					Owner.NewsOfTheDayResponse(
						parameters.GetValueAsJSONPropertyBag(((byte)0).ToString()));
					break;
				}
				default:
				{
					return false;
				}
			}
			return true;
		}

		public bool Request_Connect(PhotonPeer peer, 
			string ClientBuildVersion,
			int BuildNum
		)
		{
			// A pooled context is reused when one is available, and a new one is made when the
			// pool returns null.
			var cacheContext = PortMessage.CacheContextCache.GetObject() ?? new PortMessage.CacheContext();
			var parameters = cacheContext.AllocBag();
			// Parameter order matters: the server reads the build version from key "0" and the
			// build number from key "1".
			parameters[((byte)0).ToString()] = ClientBuildVersion;
			parameters[((byte)1).ToString()] = BuildNum;
			var portMessage = cacheContext.AllocPortMessage();
			portMessage.OpCode = 139912610;
			portMessage.Parameters = parameters;
			// Sent reliably on channel 0, and encrypted only when the peer reports encryption is
			// available; a false return is logged and passed back to the caller.
			if (!peer.OpCustom(portMessage.CreateRequest(), true, 0, peer.IsEncryptionAvailable))
			{
				Log.Warn("Sending a message failed!");
				return false;
			}
			if(LogMessagesSent) { Log.Debug("Sent \"Connect\""); }
			if(SendMessageHook != null) { SendMessageHook("Connect", portMessage); }
			cacheContext.ReturnToCache();
			return true;
		}
		/// <summary>
		/// Carries no parameter bag; only the opcode is sent.
		/// </summary>
		public bool Request_InternetRadioURLs(PhotonPeer peer)
		{
			var cacheContext = PortMessage.CacheContextCache.GetObject() ?? new PortMessage.CacheContext();
			var portMessage = cacheContext.AllocPortMessage();
			portMessage.OpCode = 2492042787;
			if (!peer.OpCustom(portMessage.CreateRequest(), true, 0, peer.IsEncryptionAvailable))
			{
				Log.Warn("Sending a message failed!");
				return false;
			}
			if(LogMessagesSent) { Log.Debug("Sent \"InternetRadioURLs\""); }
			if(SendMessageHook != null) { SendMessageHook("InternetRadioURLs", portMessage); }
			cacheContext.ReturnToCache();
			return true;
		}
		public bool Request_Log(PhotonPeer peer, 
			string LogLevel,
			string Message
		)
		{
			var cacheContext = PortMessage.CacheContextCache.GetObject() ?? new PortMessage.CacheContext();
			var parameters = cacheContext.AllocBag();
			parameters[((byte)0).ToString()] = LogLevel;
			parameters[((byte)1).ToString()] = Message;
			var portMessage = cacheContext.AllocPortMessage();
			portMessage.OpCode = 1713904001;
			portMessage.Parameters = parameters;
			// Unlike the other requests, this one is sent unreliably, so a log line may be dropped
			// without the call failing.
			if (!peer.OpCustom(portMessage.CreateRequest(), false, 0, peer.IsEncryptionAvailable))
			{
				Log.Warn("Sending a message failed!");
				return false;
			}
			if(LogMessagesSent) { Log.Debug("Sent \"Log\""); }
			if(SendMessageHook != null) { SendMessageHook("Log", portMessage); }
			cacheContext.ReturnToCache();
			return true;
		}
	
		public bool Request_NewsOfTheDay(PhotonPeer peer)
		{
			var cacheContext = PortMessage.CacheContextCache.GetObject() ?? new PortMessage.CacheContext();
			var portMessage = cacheContext.AllocPortMessage();
			portMessage.OpCode = 1711380758;
			if (!peer.OpCustom(portMessage.CreateRequest(), true, 0, peer.IsEncryptionAvailable))
			{
				Log.Warn("Sending a message failed!");
				return false;
			}
			if(LogMessagesSent) { Log.Debug("Sent \"NewsOfTheDay\""); }
			if(SendMessageHook != null) { SendMessageHook("NewsOfTheDay", portMessage); }
			cacheContext.ReturnToCache();
			return true;
		}
		/// <summary>
		/// The offline flag is the only parameter and goes under key "0".
		/// </summary>
		public bool Request_PlayMode(PhotonPeer peer, 
			bool Offline
		)
		{
			var cacheContext = PortMessage.CacheContextCache.GetObject() ?? new PortMessage.CacheContext();
			var parameters = cacheContext.AllocBag();
			parameters[((byte)0).ToString()] = Offline;
			var portMessage = cacheContext.AllocPortMessage();
			portMessage.OpCode = 4294439360;
			portMessage.Parameters = parameters;
			if (!peer.OpCustom(portMessage.CreateRequest(), true, 0, peer.IsEncryptionAvailable))
			{
				Log.Warn("Sending a message failed!");
				return false;
			}
			if(LogMessagesSent) { Log.Debug("Sent \"PlayMode\""); }
			if(SendMessageHook != null) { SendMessageHook("PlayMode", portMessage); }
			cacheContext.ReturnToCache();
			return true;
		}
	
	}
}
