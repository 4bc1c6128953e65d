/*
 * Converts Photon responses and events with operation code 0 into a message holding a long opcode
 * plus a JSON bag, a byte-keyed dictionary, or both, and turns such a message back into an
 * OperationRequest. The pooled objects a message uses (bag, dictionaries, request, data buffer,
 * the message itself) are taken through one CacheContext and handed back together by
 * ReturnToCache. JSON text passes through a single static char buffer that only one call may hold
 * at a time. Outgoing JSON is UTF-8 encoded and placed between random padding bytes, with a signal
 * byte on each side of the payload.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using Quavolia.Common;
using Quavolia.Common.Network;
using ExitGames.Client.Photon;

namespace Quavolia.Photon
{
internal class PortMessage
{
	private static Random Rnd = new Random();

	private static readonly string[] Digits = new string[]
	{
		"0",
		"1",
		"2",
		"3",
		"4",
		"5",
		"6",
		"7",
		"8",
		"9"
	};

	public long OpCode;
	public JSONPropertyBag Parameters;
	public Dictionary<byte, object> BinaryParameters;
	public CacheContext Context;

	/// <summary>
	/// Holds at most one bag, two dictionaries, one request, one buffer and one message taken from
	/// the static pools; each Alloc method throws if its slot is already filled, so a context
	/// serves one message until ReturnToCache empties it.
	/// </summary>
	public class CacheContext
	{
		public JSONPropertyBag Bag;
		public Dictionary<byte, object> Dict;
		public Dictionary<byte, object> Dict2;
		public OperationRequest Request;
		public DataBuffer Buffer;
		public PortMessage Message;

		public CacheContext() {
		}

		public JSONPropertyBag AllocBag() {
			if (Bag != null)
				throw new InvalidOperationException("AllocBag already called");

			JSONPropertyBag bag = PortMessage.JSONPropertyBagCache.GetObject();
			// An empty pool yields null, so a fresh bag is built; the no-copy option is set only
			// on bags created here, not on pooled ones.
			if (bag == null)
				bag = new JSONPropertyBag { OPT_NoCopyDataBuffer = true };
			bag.Clear();
			this.Bag = bag;
			return bag;
		}

		public Dictionary<byte, object> AllocDict() {
			var dict = PortMessage.DictionaryCache.GetObject();
			if (dict == null)
				dict = new Dictionary<byte, object>();
			dict.Clear();
			// The first call fills Dict, the second fills Dict2, and a third throws.
			if (this.Dict == null)
				return this.Dict = dict;
			if (this.Dict2 != null)
				throw new InvalidOperationException("AllocDict already called twice");
			return this.Dict2 = dict;
		}

		public OperationRequest AllocRequest(byte OpCode, Dictionary<byte, object> Parameters) {
			if (this.Request != null)
				throw new InvalidOperationException("AllocRequest already called");

			var req = PortMessage.OperationRequestCache.GetObject();
			if (req == null)
				req = new OperationRequest();
			req.OperationCode = OpCode;
			req.Parameters = Parameters;
			return this.Request = req;
		}

		public DataBuffer AllocDataBuffer(int BufferSize) {
			if (this.Buffer != null)
				throw new InvalidOperationException("AllocDataBuffer already called");

			var buffer = PortMessage.DataBufferCache.GetObject();
			if (buffer == null)
				buffer = new DataBuffer(BufferSize);
			// A pooled buffer smaller than BufferSize is dropped and a new one made; length and
			// position are reset so writes start at the beginning.
			if (buffer.Capacity < BufferSize)
				buffer = new DataBuffer(BufferSize);
			buffer.SetLength(0);
			buffer.Position = 0;
			return this.Buffer = buffer;
		}

		public PortMessage AllocPortMessage() {
			if (this.Message != null)
				throw new InvalidOperationException("AllocPortMessage already called");

			var msg = PortMessage.PortMessageCache.GetObject();
			if (msg == null)
				msg = new PortMessage(this);
			// A pooled message may come from another context; it now belongs to this one.
			msg.Context = this;
			// Cleared so nothing from a previous use of a pooled message carries over.
			msg.BinaryParameters = null;
			msg.Parameters = null;
			msg.OpCode = 0;
			return this.Message = msg;
		}

		/// <summary>
		/// Hands each held object back to its pool, nulling each slot so the context can be
		/// allocated from again, then pools the context itself; the caller must not keep using
		/// anything returned here.
		/// </summary>
		public void ReturnToCache() {
			if (Bag != null) {
				PortMessage.JSONPropertyBagCache.AddObject(Bag);
				Bag = null;
			}

			if (Dict != null) {
				PortMessage.DictionaryCache.AddObject(Dict);
				Dict = null;
			}

			if (Dict2 != null) {
				PortMessage.DictionaryCache.AddObject(Dict2);
				Dict2 = null;
			}

			if (Request != null) {
				PortMessage.OperationRequestCache.AddObject(Request);
				Request = null;
			}

			if (Buffer != null) {
				PortMessage.DataBufferCache.AddObject(Buffer);
				Buffer = null;
			}

			if (Message != null) {
				PortMessage.PortMessageCache.AddObject(Message);
				Message = null;
			}

			PortMessage.CacheContextCache.AddObject(this);
		}
	}

	public const byte Code = 0;

	private const byte OpCodeByteCode = 0;
	private const byte ParametersByteCode = 1;

	public const int MaxMessageSize = 32767;

	private const int MaxObfuscatePrefixLength = 64;
	private const int MaxObfuscateSuffixLength = 64;
	private const int MinObfuscateLength = 24;

	/// <summary>
	/// Shared by decoding and CreateRequest; CharBufferInUse is 1 while a call holds it, and a
	/// second caller throws rather than waiting. Decoded JSON longer than MaxMessageSize chars
	/// cannot fit.
	/// </summary>
	private static char[] CharBuffer = new char[MaxMessageSize];
	private static int CharBufferInUse = 0;

	private static ObjCache<PortMessage> PortMessageCache = new ObjCache<PortMessage>(4);
	private static ObjCache<DataBuffer> DataBufferCache = new ObjCache<DataBuffer>(4);
	private static ObjCache<Dictionary<byte, object>> DictionaryCache = new ObjCache<Dictionary<byte, object>>(4);
	private static ObjCache<OperationRequest> OperationRequestCache = new ObjCache<OperationRequest>(4);
	private static ObjCache<JSONPropertyBag> JSONPropertyBagCache = new ObjCache<JSONPropertyBag>(4);
	public static ObjCache<CacheContext> CacheContextCache = new ObjCache<CacheContext>(4);

	private static byte[] ObfuscateOffsetBytes = new byte[]
	{
		0x00, 0x00, 0x00, 0x00, 0x00,
		0x00, 0x00, 0x00, 0x00, 0x00,
		0x00, 0x00, 0x00, 0x00, 0x00,
		0x00, 0x00, 0x00, 0x00, 0x00,
	};

	/// <summary>
	/// Written just before and just after the payload; padding bytes that come out equal to it are
	/// bumped by one.
	/// </summary>
	private const byte ObfuscateSignalByte = 0x37;

	private const byte ObfuscatedParametersByteCode = 2;
	private const byte BinaryParametersByteCode = 3;

	public PortMessage(CacheContext Context) {
		if (Context == null)
			throw new ArgumentNullException("Context");
		this.Context = Context;
	}

	public PortMessage CreateFrom(OperationResponse OpResponse)
	{
		if (OpResponse == null)
			throw new ArgumentNullException("OpResponse");
		if (OpResponse.OperationCode != Code)
			throw new ArgumentException(String.Format("Unexpected Code '{0}'", OpResponse.OperationCode), "OpResponse");

		// The Dictionary indexer throws KeyNotFoundException if key 0 is absent; a present value
		// that is not a long throws InvalidOperationException instead.
		object value = OpResponse.Parameters[OpCodeByteCode];
		if (!(value is long))
			throw new InvalidOperationException(String.Format("OperationResponse is missing the expected value at [{0}]", OpCodeByteCode));
		this.OpCode = (long)value;

		// Parameters are optional
		GetParametersFromPhotonParameters(this.Context, OpResponse.Parameters, out this.Parameters, out this.BinaryParameters);

		return this;
	}

	public PortMessage CreateFrom(EventData EventData)
	{
		if (EventData == null)
			throw new ArgumentNullException("EventData");
		if (EventData.Code != Code)
			throw new ArgumentException(String.Format("Unexpected Code '{0}'", EventData.Code), "EventData");

		object value = EventData.Parameters[OpCodeByteCode];
		if (!(value is long))
			throw new InvalidOperationException(String.Format("EventData is missing the expected value at [{0}]", OpCodeByteCode));
		this.OpCode = (long)value;

		// Parameters are optional
		GetParametersFromPhotonParameters(this.Context, EventData.Parameters, out this.Parameters, out this.BinaryParameters);

		return this;
	}

	private static
	void GetParametersFromPhotonParameters(CacheContext Context,
		Dictionary<byte, object> PhotonParameters,
		out JSONPropertyBag Parameters,
		out Dictionary<byte, object> BinaryParameters
		)
	{
		object value;
		// Key 3 takes precedence over key 1. Each binary entry is copied into a bag under the
		// decimal digit of its key, so keys must be 0 through 9 to index Digits; the dictionary
		// itself is also kept as BinaryParameters.
		if (PhotonParameters.TryGetValue(BinaryParametersByteCode, out value)) {
			Parameters = null;
			BinaryParameters = (Dictionary<byte, object>)value;
			if (BinaryParameters != null) {
				Parameters = Context.AllocBag();
				foreach (var kv in BinaryParameters) {
					Parameters[Digits[kv.Key]] = kv.Value;
				}
			}
		} else {
			if (PhotonParameters.TryGetValue(ParametersByteCode, out value)  &&  value != null) {
				if (value is DataBuffer) {
					// Exchange sets the flag and returns the old value in one step, so two
					// overlapping decodes cannot both pass.
					if (Interlocked.Exchange(ref CharBufferInUse, 1) != 0)
						throw new InvalidOperationException("CharBufferInUse? Multithreaded access?");
					try {
						DataBuffer buff = value as DataBuffer;
						// Only the bytes from Origin for Length are decoded; a result that is not
						// a JSON object becomes null through the as-cast.
						int charCount = Encoding.UTF8.GetChars(buff.GetBuffer(), buff.Origin, (int)buff.Length, CharBuffer, 0);
						Parameters = MiniJSON.jsonDecode(CharBuffer, charCount) as JSONPropertyBag;
					} finally {
						CharBufferInUse = 0;
					}
				} else {
					// A key 1 value of any other type leaves Parameters null, the same as a
					// missing key.
					Parameters = null;
				}
			} else {
				Parameters = null;
			}
			BinaryParameters = null;
		}
	}

	/// <summary>
	/// Chooses by what is set: binary parameters go under key 3, a JSON bag is serialized and sent
	/// as a padded buffer under key 2, and with neither only the opcode is sent under key 0.
	/// Because AllocRequest throws on a second call, this runs once per context.
	/// </summary>
	public OperationRequest CreateRequest() {
		if (BinaryParameters != null) {
			Dictionary<byte, object> paramDict = Context.AllocDict();
			paramDict[OpCodeByteCode] = OpCode;
			paramDict[BinaryParametersByteCode] = BinaryParameters;
			return Context.AllocRequest(Code, paramDict);
		} else if (Parameters != null) {
			if (Interlocked.Exchange(ref CharBufferInUse, 1) != 0)
				throw new InvalidOperationException("CharBufferInUse? Multithreaded access?");
			try {
				int serializedLength;
				if (!Parameters.Serialize(CharBuffer, out serializedLength))
					throw new Exception("Failed to serialize parameters");

				DataBuffer data = CreateByteArrayData(Context, CharBuffer, serializedLength);

				Dictionary<byte, object> paramDict = Context.AllocDict();
				paramDict[OpCodeByteCode] = OpCode;
				paramDict[ObfuscatedParametersByteCode] = data;
				
				return Context.AllocRequest(Code, paramDict);
			} finally {
				CharBufferInUse = 0;
			}
		} else {
			Dictionary<byte, object> paramDict = Context.AllocDict();
			paramDict[OpCodeByteCode] = OpCode;
			return Context.AllocRequest(Code, paramDict);
		}
	}

	private static DataBuffer CreateByteArrayData(CacheContext Context, char[] SerializedData, int length) {
		// Random.Next excludes its upper bound, so each padding length is 24 to 63 bytes.
		int prefixLength = Rnd.Next(MinObfuscateLength, MaxObfuscatePrefixLength);
		int suffixLength = Rnd.Next(MinObfuscateLength, MaxObfuscateSuffixLength);
		int serializedByteLength = Encoding.UTF8.GetByteCount(SerializedData, 0, length);
		// For example, prefix 30, suffix 40 and 100 payload bytes give a 170-byte buffer with the
		// payload at positions 30 to 129.
		int dataByteLength = prefixLength + suffixLength + serializedByteLength;

		DataBuffer wrp = Context.AllocDataBuffer(dataByteLength);
		wrp.SetLength(dataByteLength);
		ByteArraySegment byteData = wrp.GetBufferSegment();

		Encoding.UTF8.GetBytes(SerializedData, 0, length, wrp.GetBuffer(), prefixLength);

		for (int i = 0; i < prefixLength; ++i)
			byteData[i] = (byte)Rnd.Next(128);

		for (int i = prefixLength + serializedByteLength; i < byteData.Length; ++i)
			byteData[i] = (byte)Rnd.Next(128);

		for (int i = 0, j = 0; i < byteData.Length; ++i, ++j) {
			if (j >= ObfuscateOffsetBytes.Length)
				j = 0;

			byteData[i] += ObfuscateOffsetBytes[j];
			if (i < prefixLength) {
				if (byteData[i] == ObfuscateSignalByte)
					byteData[i] += 1;
			} else if (i == prefixLength) {
				byteData[i-1] = ObfuscateSignalByte;
			} else if (i == prefixLength + serializedByteLength) {
				byteData[i] = ObfuscateSignalByte;
			} else if (i > prefixLength + serializedByteLength) {
				if (byteData[i] == ObfuscateSignalByte)
					byteData[i] += 1;
			}
		}

		return wrp;
	}

	public override string ToString()
	{
		return String.Format("OpCode: {0}, Parameters: {1}", this.OpCode, this.Parameters);
	}
}

}
