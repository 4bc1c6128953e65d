/*
 * Keeps two ordered lists of handlers, one for responses and one for events, and passes each
 * incoming message to every handler in the matching list. Registering or unregistering while a
 * dispatch is running throws, so the lists cannot change under the loop. Adding a handler that is
 * already present is ignored.
 */
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;

namespace Quavolia.Photon
{

internal class MessageDispatcher
{
	public delegate bool MessageHandler(PhotonPeer Peer, PortMessage Message);

	/// <summary>
	/// Set only while DispatchMessage runs, so a handler cannot edit either list from inside a
	/// dispatch.
	/// </summary>
	private bool isInsideMessageHandlerDispatch = false;

	private readonly List<MessageHandler> responseHandlers = new List<MessageHandler>();
	private readonly List<MessageHandler> eventHandlers = new List<MessageHandler>();

	public MessageDispatcher() {
	}

	public void RegisterResponseHandler(MessageHandler Handler) {
		if (Handler == null)
			throw new ArgumentNullException();
		if (isInsideMessageHandlerDispatch)
			throw new InvalidOperationException();
		if (this.responseHandlers.IndexOf(Handler) < 0)
			this.responseHandlers.Add(Handler);
	}

	public bool UnregisterResponseHandler(MessageHandler Handler) {
		if (Handler == null)
			throw new ArgumentNullException();
		if (isInsideMessageHandlerDispatch)
			throw new InvalidOperationException();
		return this.responseHandlers.Remove(Handler);
	}

	public void RegisterEventHandler(MessageHandler Handler) {
		if (Handler == null)
			throw new ArgumentNullException();
		if (isInsideMessageHandlerDispatch)
			throw new InvalidOperationException();
		if (this.eventHandlers.IndexOf(Handler) < 0)
			this.eventHandlers.Add(Handler);
	}

	public bool UnregisterEventHandler(MessageHandler Handler) {
		if (Handler == null)
			throw new ArgumentNullException();
		if (isInsideMessageHandlerDispatch)
			throw new InvalidOperationException();
		return this.eventHandlers.Remove(Handler);
	}

	public bool DispatchResponseMessage(PhotonPeer Peer, PortMessage Message) {
		return this.DispatchMessage(Peer, Message, this.responseHandlers);
	}

	public bool DispatchEventMessage(PhotonPeer Peer, PortMessage Message) {
		return this.DispatchMessage(Peer, Message, this.eventHandlers);
	}

	/// <summary>
	/// Every handler runs even after one returns true, because the call sits left of the || and is
	/// never short-circuited; the result is true if any handler reported handling. The previous
	/// flag value is restored in finally, so a nested dispatch does not clear the guard early and a
	/// throwing handler still resets it.
	/// </summary>
	private bool DispatchMessage(PhotonPeer Peer, PortMessage Message, List<MessageHandler> handlers) {
		bool handled = false;
		bool oldValue = this.isInsideMessageHandlerDispatch;
		try {
			this.isInsideMessageHandlerDispatch = true;
			for (int i = 0, c = handlers.Count; i < c; ++i) {
				handled = handlers[i](Peer, Message) || handled;
			}
		} finally {
			this.isInsideMessageHandlerDispatch = oldValue;
		}
		return handled;
	}
}

}
