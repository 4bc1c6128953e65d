/*
 * Tests the messaging layer. PortMessage turns a JSON bag into a Photon request whose payload puts
 * padding on each side of the JSON, and turns replies back into messages. CacheContext pools the
 * objects a message uses, and MessageDispatcher fans messages out to handlers. DataBuffer does
 * big-endian binary reads and writes, alongside tests of ByteArraySegment and the sorted
 * StringCache. One test sends requests through a real PhotonPeer to the in-process LoggingServer
 * and reads the reply the way the client does.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using ExitGames.Client.Photon;
using ExitGames.Logging;
using LoggingServerStandIn;
using Quavolia.Common;
using Quavolia.Common.Network;
using Quavolia.Photon;
using Quavolia.Photon.CustomTypes;
using Quavolia.SotA.LoggingServer;
using Xunit;

public class MessageTests
{
    /// <summary>
    /// Marker byte expected exactly twice in a request payload, once at the end of each pad.
    /// </summary>
    const byte Signal = 0x37;

    /// <summary>Reads replies the way the client does: a pooled context, PortMessage.CreateFrom, then the dispatcher.</summary>
    class Listener : IPhotonPeerListener
    {
        public PhotonPeer Peer;
        public readonly MessageDispatcher Dispatcher = new MessageDispatcher();
        /// <summary>
        /// Records the value each DispatchResponseMessage call returned.
        /// </summary>
        public readonly List<bool> Results = new List<bool>();

        public void OnOperationResponse(OperationResponse operationResponse)
        {
            // The context comes from the pool or is made new, and it goes back to the pool after
            // dispatch, so the message must not be used once the context is returned.
            var context = PortMessage.CacheContextCache.GetObject() ?? new PortMessage.CacheContext();
            var message = context.AllocPortMessage().CreateFrom(operationResponse);
            Results.Add(Dispatcher.DispatchResponseMessage(Peer, message));
            context.ReturnToCache();
        }

        public void DebugReturn(DebugLevel level, string message) { }
        public void OnStatusChanged(StatusCode statusCode) { }
        public void OnEvent(EventData eventData) { }
    }

    /// <summary>
    /// The caller owns the context and must call ReturnToCache on it when done.
    /// </summary>
    static PortMessage NewMessage(out PortMessage.CacheContext context)
    {
        context = PortMessage.CacheContextCache.GetObject() ?? new PortMessage.CacheContext();
        return context.AllocPortMessage();
    }

    static byte[] Bytes(DataBuffer buffer)
    {
        return buffer.ToArray();
    }

    // Job 28
    [Fact]
    public void PhotonMessagePackingAndDispatch_RequestsReachServerAndRepliesReachHandlers()
    {
        // Registers DataBuffer with Photon before any request that carries one is serialized.
        DataBufferSerializer.Register();
        LoggingServer.Instance = new LoggingServer();
        var listener = new Listener();
        var peer = listener.Peer = new PhotonPeer(listener, ConnectionProtocol.Udp);
        var seen = new List<string>();
        // Both handlers run for each reply. The first returns true, so dispatch reports true even
        // though the second returns false.
        listener.Dispatcher.RegisterResponseHandler((p, m) => { seen.Add(m.OpCode + "=" + m.Parameters.GetValueAsInt32("0")); return true; });
        listener.Dispatcher.RegisterResponseHandler((p, m) => { seen.Add("second"); return false; });
        try
        {
            peer.Connect("127.0.0.1:5057", "Logging");
            peer.Service();
            var client = new LoggingClientInterface_client(LogManager.GetCurrentClassLogger());
            Assert.True(client.Request_Connect(peer, "label", 7));
            Assert.True(client.Request_Log(peer, "Log", "packed text"));
            peer.Service();

            // One reply is handled: the first handler records its opcode and parameter "0", then
            // the second handler runs.
            Assert.Equal(new[] { "2823585702=0", "second" }, seen);
            Assert.Equal(new[] { true }, listener.Results);
            Assert.Equal("packed text", LoggingServer.Instance.Logs[0].Message);
        }
        finally
        {
            // Stops the peer thread and returns the shared deserialize cache so later tests start
            // clean.
            peer.StopThread();
            DeserializeCacheContext.ReturnToCache();
            LoggingServer.Instance = new LoggingServer();
        }
    }

    [Fact]
    public void CreateRequest_PadsJsonBetweenTheOnlyTwoSignalBytesOutsideThePayload()
    {
        // Repeated 200 times with different text so the pad bounds are checked over many requests.
        for (int n = 0; n < 200; n++)
        {
            PortMessage.CacheContext context;
            var message = NewMessage(out context);
            var bag = context.AllocBag();
            bag["0"] = "Log";
            bag["1"] = "text " + n;
            message.OpCode = 42;
            message.Parameters = bag;
            var request = message.CreateRequest();

            // The request always uses operation code 0. The message opcode goes under key 0 as a
            // long, key 1 stays empty and the padded JSON is a DataBuffer under key 2.
            Assert.Equal(0, request.OperationCode);
            Assert.Equal(42L, request.Parameters[0]);
            Assert.False(request.Parameters.ContainsKey(1));
            byte[] data = Bytes((DataBuffer)request.Parameters[2]);
            int first = Array.IndexOf(data, Signal);
            int last = Array.LastIndexOf(data, Signal);
            // Each pad is 24 to 63 bytes, its signal byte included.
            Assert.InRange(first + 1, 24, 63);
            Assert.InRange(data.Length - last, 24, 63);
            // The JSON is the bytes strictly between the two signals, decoded as UTF-8.
            var back = (JSONPropertyBag)MiniJSON.jsonDecode(Encoding.UTF8.GetString(data, first + 1, last - first - 1));
            Assert.Equal("Log", back.GetValueAsString("0"));
            Assert.Equal("text " + n, back.GetValueAsString("1"));
            context.ReturnToCache();
        }
    }

    [Fact]
    public void BinaryParameters_GoUnderKey3AndReadBackAsDigitKeys()
    {
        PortMessage.CacheContext context;
        var message = NewMessage(out context);
        message.OpCode = 5;
        var binary = new Dictionary<byte, object> { { 1, "a" } };
        // Binary parameters go under key 3 as the same dictionary object. With no JSON bag, the
        // request has only keys 0 and 3.
        message.BinaryParameters = binary;
        var request = message.CreateRequest();
        Assert.Same(binary, request.Parameters[3]);
        Assert.Equal(2, request.Parameters.Count);
        context.ReturnToCache();

        message = NewMessage(out context);
        // On a reply the opcode comes from key 0, and binary key 2 can be read both as bag key "2"
        // and as BinaryParameters[2].
        message.CreateFrom(new OperationResponse { Parameters = new Dictionary<byte, object> { { 0, 9L }, { 3, new Dictionary<byte, object> { { 2, "b" } } } } });
        Assert.Equal(9L, message.OpCode);
        Assert.Equal("b", message.Parameters.GetValueAsString("2"));
        Assert.Equal("b", message.BinaryParameters[2]);
        context.ReturnToCache();

        message = NewMessage(out context);
        message.OpCode = 6;
        // With neither a bag nor binary parameters, only the opcode key is sent.
        Assert.Equal(new byte[] { 0 }, message.CreateRequest().Parameters.Keys);
        context.ReturnToCache();

        // Binary keys are copied into the bag as the digits "0" to "9", so a key of 10 throws.
        message = NewMessage(out context);
        var tooHigh = new Dictionary<byte, object> { { 0, 1L }, { 3, new Dictionary<byte, object> { { 10, "c" } } } };
        Assert.Throws<IndexOutOfRangeException>(() => message.CreateFrom(new OperationResponse { Parameters = tooHigh }));
        context.ReturnToCache();
    }

    [Theory]
    [InlineData(1, 3L, typeof(ArgumentException))]
    [InlineData(0, 3, typeof(InvalidOperationException))]
    public void CreateFrom_RejectsOtherCodesAndOpCodesThatAreNotLong(byte code, object opCode, Type expected)
    {
        // A code other than 0 gives ArgumentException, and an int opcode in place of a long gives
        // InvalidOperationException. Requests and events behave the same way.
        var parameters = new Dictionary<byte, object> { { 0, opCode } };
        var context = new PortMessage.CacheContext();
        var message = new PortMessage(context);
        Assert.Throws(expected, () => message.CreateFrom(new OperationResponse { OperationCode = code, Parameters = parameters }));
        Assert.Throws(expected, () => message.CreateFrom(new EventData { Code = code, Parameters = parameters }));
    }

    [Fact]
    public void CacheContext_EachSlotOnceAndPooledObjectsComeBackReset()
    {
        PortMessage.CacheContext context;
        // NewMessage already took the message slot. A context holds one bag, two dictionaries, one
        // data buffer, one message and one request, and any further allocation throws.
        NewMessage(out context);
        var bag = context.AllocBag();
        bag["k"] = 1;
        context.AllocDict();
        context.AllocDict();
        var buffer = context.AllocDataBuffer(8);
        buffer.Write(7);
        Assert.Throws<InvalidOperationException>(() => context.AllocBag());
        Assert.Throws<InvalidOperationException>(() => context.AllocDict());
        Assert.Throws<InvalidOperationException>(() => context.AllocDataBuffer(8));
        Assert.Throws<InvalidOperationException>(() => context.AllocPortMessage());
        context.AllocRequest(0, null);
        Assert.Throws<InvalidOperationException>(() => context.AllocRequest(0, null));
        context.ReturnToCache();

        // The returned context is reused, and its bag comes back empty. Its buffer comes back with
        // length 0 when the requested size fits.
        var again = PortMessage.CacheContextCache.GetObject();
        Assert.Same(context, again);
        again.AllocPortMessage();
        Assert.Same(bag, again.AllocBag());
        Assert.Empty(bag);
        var reused = again.AllocDataBuffer(4);
        Assert.Same(buffer, reused);
        Assert.Equal(0, reused.Length);
        again.ReturnToCache();

        again = PortMessage.CacheContextCache.GetObject();
        again.AllocPortMessage();
        // Asking for more than the pooled buffer's capacity gives a new, larger buffer.
        var bigger = again.AllocDataBuffer(buffer.Capacity + 1);
        Assert.NotSame(buffer, bigger);
        Assert.True(bigger.Capacity > buffer.Capacity);
        again.ReturnToCache();

        // A pooled message that another context takes belongs to that context.
        var other = new PortMessage.CacheContext();
        Assert.Same(other, other.AllocPortMessage().Context);
        other.ReturnToCache();
    }

    [Fact]
    public void ObjCache_KeepsAtMostCapacityAndIgnoresNull()
    {
        // With capacity 2, a is stored, null is ignored, b fills the cache and c is dropped. Gets
        // then return the last stored object first: b, a, then null when empty.
        var cache = new ObjCache<object>(2);
        object a = new object(), b = new object(), c = new object();
        cache.AddObject(a);
        cache.AddObject(null);
        cache.AddObject(b);
        cache.AddObject(c);

        Assert.Same(b, cache.GetObject());
        Assert.Same(a, cache.GetObject());
        Assert.Null(cache.GetObject());
    }

    [Fact]
    public void MessageDispatcher_RunsEveryHandlerOnceAndKeepsEventsApart()
    {
        var dispatcher = new MessageDispatcher();
        var calls = new List<string>();
        // A handler registered twice runs once. A dispatch returns true if any handler did, and
        // event handlers are kept apart from response handlers. Unregistering returns true the
        // first time and false the next.
        MessageDispatcher.MessageHandler yes = (p, m) => { calls.Add("yes"); return true; };
        MessageDispatcher.MessageHandler no = (p, m) => { calls.Add("no"); return false; };
        dispatcher.RegisterResponseHandler(yes);
        dispatcher.RegisterResponseHandler(yes);
        dispatcher.RegisterResponseHandler(no);
        dispatcher.RegisterEventHandler(no);

        Assert.True(dispatcher.DispatchResponseMessage(null, null));
        Assert.Equal(new[] { "yes", "no" }, calls);
        calls.Clear();
        Assert.False(dispatcher.DispatchEventMessage(null, null));
        Assert.Equal(new[] { "no" }, calls);
        Assert.True(dispatcher.UnregisterResponseHandler(yes));
        Assert.False(dispatcher.UnregisterResponseHandler(yes));
        Assert.False(dispatcher.DispatchResponseMessage(null, null));
        Assert.Throws<ArgumentNullException>(() => dispatcher.RegisterEventHandler(null));
    }

    [Fact]
    public void MessageDispatcher_RefusesChangesDuringDispatchEvenAfterANestedOne()
    {
        // During a dispatch, registering or unregistering throws. The handler tries both in the
        // nested call and again in the outer call after the nested one has finished, so there are
        // 4 errors. Once dispatch ends, changes work again.
        var dispatcher = new MessageDispatcher();
        MessageDispatcher.MessageHandler other = (p, m) => false;
        var errors = new List<Type>();
        bool nested = false;
        dispatcher.RegisterEventHandler((p, m) => false);
        dispatcher.RegisterResponseHandler((p, m) =>
        {
            dispatcher.DispatchEventMessage(p, m);
            if (!nested)
            {
                nested = true;
                dispatcher.DispatchResponseMessage(p, m);
            }
            try { dispatcher.RegisterEventHandler(other); }
            catch (InvalidOperationException e) { errors.Add(e.GetType()); }
            try { dispatcher.UnregisterResponseHandler(other); }
            catch (InvalidOperationException e) { errors.Add(e.GetType()); }
            return true;
        });

        dispatcher.DispatchResponseMessage(null, null);
        Assert.Equal(4, errors.Count);
        dispatcher.RegisterEventHandler(other);
        Assert.True(dispatcher.UnregisterEventHandler(other));
    }

    // Job 29
    [Fact]
    public void BinaryBuffers_WriteBigEndianAndReadBack()
    {
        // Values are written big-endian. A char takes 2 bytes, -2 as a short is FF FE, 1.5f is 3F
        // C0 00 00 and -0.25 is BF D0 followed by six zero bytes. A string is a 2-byte length
        // followed by UTF-8 bytes ("hé" is 3 bytes, as é is C3 A9), and null is written as the
        // length FF FF.
        var buffer = new DataBuffer(64);
        buffer.Write(true);
        buffer.Write((byte)0xAB);
        buffer.Write('Z');
        buffer.Write((short)-2);
        buffer.Write(0x01020304);
        buffer.Write(0x0102030405060708L);
        buffer.Write(1.5f);
        buffer.Write(-0.25);
        buffer.Write("hé");
        buffer.Write((string)null);

        Assert.Equal(new byte[]
        {
            1, 0xAB, 0, (byte)'Z', 0xFF, 0xFE, 1, 2, 3, 4, 1, 2, 3, 4, 5, 6, 7, 8,
            0x3F, 0xC0, 0, 0, 0xBF, 0xD0, 0, 0, 0, 0, 0, 0, 0, 3, (byte)'h', 0xC3, 0xA9, 0xFF, 0xFF,
        }, Bytes(buffer));

        buffer.Position = 0;
        Assert.True(buffer.ReadBool());
        Assert.Equal(0xAB, buffer.ReadByte());
        Assert.Equal('Z', buffer.ReadChar());
        Assert.Equal(-2, buffer.ReadInt16());
        Assert.Equal(0x01020304, buffer.ReadInt32());
        Assert.Equal(0x0102030405060708L, buffer.ReadInt64());
        Assert.Equal(1.5f, buffer.ReadSingle());
        Assert.Equal(-0.25, buffer.ReadDouble());
        Assert.Equal("hé", buffer.ReadString());
        Assert.Null(buffer.ReadString());
        // Reading past Length throws EndOfStreamException.
        Assert.Throws<EndOfStreamException>(() => buffer.ReadByte());
    }

    [Fact]
    public void DataBuffer_FailedWritesAndReadsLeaveThePositionAlone()
    {
        // The int fills 4 of the 5 bytes. A short needs 2 more and "ab" needs 4, so both fail
        // without moving Position or Length.
        var full = new DataBuffer(5);
        full.Write(1);
        Assert.Throws<EndOfStreamException>(() => full.Write((short)1));
        Assert.Throws<EndOfStreamException>(() => full.Write("ab"));
        Assert.Equal(4, full.Position);
        Assert.Equal(4, full.Length);

        // Reads stop at Length, not at the capacity behind it.
        var shortData = new DataBuffer(8);
        // Only 2 bytes are written, so a 4-byte read fails even though the capacity is 8.
        shortData.Write((short)1);
        shortData.Position = 0;
        Assert.Throws<EndOfStreamException>(() => shortData.ReadInt32());

        var partial = new DataBuffer(16);
        // The length prefix says 3 but only 1 byte follows. The failed read puts Position back to
        // 0, and once two more bytes are appended the same string reads fully.
        partial.Write((short)3);
        partial.Write((byte)'a');
        partial.Position = 0;
        Assert.Throws<EndOfStreamException>(() => partial.ReadString());
        Assert.Equal(0, partial.Position);
        partial.Position = partial.Length;
        partial.Write((byte)'b');
        partial.Write((byte)'c');
        partial.Position = 0;
        Assert.Equal("abc", partial.ReadString());
    }

    [Fact]
    public void DataBuffer_StringLengthIsUnsignedUpTo65534Bytes()
    {
        // 40000 ASCII characters take 40000 bytes plus the 2-byte prefix, exactly filling the
        // 40002-byte buffer.
        string big = new string('x', 40000);
        var buffer = new DataBuffer(40002);
        buffer.Write(big);
        buffer.Position = 0;
        Assert.Equal(big, buffer.ReadString());

        // A length of 65535 is the FF FF value used for null, so it is refused. 65534 bytes plus
        // the prefix give a Length of 65536.
        Assert.Throws<ArgumentOutOfRangeException>(() => new DataBuffer(70000).Write(new string('x', 65535)));
        var longest = new DataBuffer(65536);
        longest.Write(new string('x', 65534));
        Assert.Equal(65536, longest.Length);
    }

    [Fact]
    public void DataBuffer_WithOriginWritesAndReadsFromThatOffset()
    {
        var array = new byte[20];
        // The buffer is a view of array starting at offset 10, so the writes land in array[10] to
        // array[13].
        var buffer = new DataBuffer(array, 10, 10, true, true);
        buffer.SetLength(0);
        buffer.Write("ab");
        Assert.Equal(new byte[] { 0, 2, (byte)'a', (byte)'b' }, new ArraySegment<byte>(array, 10, 4));
        buffer.Position = 0;
        Assert.Equal("ab", buffer.ReadString());

        // The segment shares the array, so changing segment[3] changes array[13].
        var segment = buffer.GetBufferSegment();
        Assert.Equal(4, segment.Length);
        segment[3] = (byte)'c';
        Assert.Equal((byte)'c', array[13]);

        // The copy starts at Position 0 and holds the same bytes, including the change made
        // through the segment.
        var copy = new DataBuffer(buffer);
        Assert.Equal(0, copy.Position);
        Assert.Equal(new byte[] { 0, 2, (byte)'a', (byte)'c' }, Bytes(copy));
    }

    [Fact]
    public void ByteArraySegment_ChecksItsRangeAndIndexesFromItsStart()
    {
        var array = new byte[] { 1, 2, 3, 4 };
        Assert.Throws<ArgumentNullException>(() => new ByteArraySegment(null, 0, 0));
        Assert.Throws<ArgumentOutOfRangeException>(() => new ByteArraySegment(array, -1, 1));
        Assert.Throws<ArgumentOutOfRangeException>(() => new ByteArraySegment(array, 0, -1));
        // Offset 3 plus count 2 runs past the 4-byte array.
        Assert.Throws<ArgumentOutOfRangeException>(() => new ByteArraySegment(array, 3, 2));

        var segment = new ByteArraySegment(array, 1, 2);
        // Indexes count from the segment's start: segment[0] is array[1], and index 2 is past its
        // count of 2.
        Assert.Equal(2, segment[0]);
        Assert.Throws<ArgumentOutOfRangeException>(() => segment[2]);
        Assert.Throws<ArgumentOutOfRangeException>(() => segment[-1] = 0);
    }

    [Fact]
    public void StringCache_StaysSortedAndFindsEveryEntryUnderEviction()
    {
        // The cache holds at most 5 entries, and its private sorted list is read by reflection.
        // The candidates are 3 one-letter, 9 two-letter and 18 three-letter strings, 30 in all.
        // The fixed seed 7 makes the insert sequence repeatable.
        var cache = new StringCache(5);
        var elements = (List<string>)typeof(StringCache).GetField("elements", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(cache);
        var rnd = new Random(7);
        var candidates = new List<string>();
        foreach (string a in new[] { "a", "b", "c" })
        {
            candidates.Add(a);
            foreach (string b in new[] { "a", "b", "c" })
            {
                candidates.Add(a + b);
                foreach (string c in new[] { "a", "b" })
                    candidates.Add(a + b + c);
            }
        }

        for (int n = 0; n < 400; n++)
        {
            string s = candidates[rnd.Next(candidates.Count)];
            int before = elements.IndexOf(s);
            // An insert returns an equal string, and for a string already cached it returns the
            // cached instance.
            string cached = cache.InsertElement(new StringBuilder(s));
            Assert.Equal(s, cached);
            if (before >= 0)
                Assert.Same(elements[before], cached);
            Assert.InRange(cache.Count, 1, 5);

            var sorted = new List<string>(elements);
            sorted.Sort(StringComparer.Ordinal);
            Assert.Equal(sorted, elements);
            // FindElement must match the result of an ordinal BinarySearch, including the negative
            // complement for strings that are not cached.
            foreach (string probe in candidates)
                Assert.Equal(sorted.BinarySearch(probe, StringComparer.Ordinal), cache.FindElement(new StringBuilder(probe)));
        }
    }
}
