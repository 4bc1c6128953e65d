using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
using LegacyDragonSpireAssembly;
using LoggingServerStandIn;
using Newtonsoft.Json.Linq;
using Quavolia.Common.Network;
using UnityEngine;
using Xunit;

public class LoggingTests : IDisposable
{
    /// <summary>
    /// Private static slot that holds the one registered NetworkLogging, cleared around each test
    /// so a new component can register.
    /// </summary>
    static readonly FieldInfo NetworkLoggingField = typeof(GameLoggingManager).GetField("_networkLogging", BindingFlags.NonPublic | BindingFlags.Static);

    readonly List<string> console = new List<string>();
    GameObject go;

    public LoggingTests()
    {
        LoggingServer.Instance = new LoggingServer();
        NetworkLoggingField.SetValue(null, null);
        // Every console line is stored as "LogType:text", for example "Warning:facade warning", so
        // tests can match the level and the text together.
        Application.logMessageReceived += OnConsole;
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnConsole;
        UnityEngine.Object.Destroy(go);
        NetworkLoggingField.SetValue(null, null);
        LoggingServer.Instance = new LoggingServer();
    }

    void OnConsole(string condition, string stackTrace, LogType type)
    {
        console.Add(type + ":" + condition);
    }

    /// <summary>
    /// The object is kept in go so that Dispose destroys it; each test creates at most one through
    /// here.
    /// </summary>
    NetworkLogging CreateNetworkLogging()
    {
        go = new GameObject("NetworkLogging");
        return go.AddComponent<NetworkLogging>();
    }

    /// <summary>Connect, ConnectResponse, news and radio replies each take a frame.</summary>
    static void Frames(int count = 5, float dt = 0.1f)
    {
        // Frames() runs 5 frames of 0.1 s, half a simulated second.
        for (int i = 0; i < count; i++)
            EngineHost.Step(dt);
    }

    static List<string> ServerLogs(string level)
    {
        // Messages of one level, in the order the server received them.
        return LoggingServer.Instance.Logs.Where(l => l.Level == level).Select(l => l.Message).ToList();
    }

    static JObject Text(string text)
    {
        return new JObject { { "text", text } };
    }

    // Job 26
    [Fact]
    public void LoggingFacade_PortDebugReachesConsoleAndServer()
    {
        CreateNetworkLogging();
        // The connection is set up first so the log calls below are sent in the following frame.
        Frames();
        PortDebug.LogWarning("facade warning");
        PortDebug.Log("facade debug");
        Frames(1);

        Assert.Contains("Warning:facade warning", console);
        Assert.Contains("Log:facade debug", console);
        // Exactly one warning reached the server, so nothing else was forwarded at that level.
        Assert.Equal(new[] { "facade warning" }, ServerLogs("Warning"));
        Assert.Contains("facade debug", ServerLogs("Log"));
    }

    [Theory]
    [InlineData(0, "Warning", "1,5")]
    [InlineData(1, "Error", "a-2")]
    [InlineData(2, "Log", "x=7")]
    public void FormatOverloads_SendTheSameTextToBothSinks(int call, string level, string text)
    {
        CreateNetworkLogging();
        Frames();
        // Each case formats its text the same way for the console and the server: under the de-DE
        // culture 1.5 becomes "1,5", and the other two cases give "a-2" and "x=7".
        if (call == 0)
            PortDebug.LogWarningFormat(new CultureInfo("de-DE"), "{0}", 1.5);
        else if (call == 1)
            PortDebug.LogErrorFormat("{0}-{1}", "a", 2);
        else
            PortDebug.LogFormat("x={0}", 7);
        Frames(1);

        Assert.Contains(level + ":" + text, console);
        Assert.Contains(text, ServerLogs(level));
    }

    [Fact]
    public void LogException_ReachesServerOnceThroughTheConsoleCallback()
    {
        CreateNetworkLogging();
        Frames();
        PortDebug.LogException(new InvalidOperationException("boom"));
        Frames(1);

        // The console shows the exception as its type name, a colon and its message.
        Assert.Contains("Exception:System.InvalidOperationException: boom", console);
        // Error(message, exception) skips GameLoggingManager; only the console callback forwards it.
        Assert.Single(LoggingServer.Instance.Logs, l => l.Message.Contains("boom"));
        Assert.Single(ServerLogs("Exception"), m => m.StartsWith("System.InvalidOperationException: boom"));
    }

    [Fact]
    public void GameLoggingManager_DropsEventsBeforeTheLoggerIsSetAndIsWriteOnce()
    {
        // No NetworkLogging exists yet, so this warning is dropped and not queued.
        PortDebug.LogWarning("too early");
        var logging = CreateNetworkLogging();
        Frames();
        Assert.DoesNotContain("too early", ServerLogs("Warning"));

        var second = new GameObject("second");
        try
        {
            // A second component fails to register, the exception reaches the console, and the
            // first component stays in the static slot.
            second.AddComponent<NetworkLogging>();
            Assert.Contains(console, c => c.StartsWith("Exception:System.InvalidOperationException"));
            Assert.Same(logging, NetworkLoggingField.GetValue(null));
        }
        finally
        {
            UnityEngine.Object.Destroy(second);
        }
    }

    // Job 27
    [Fact]
    public void RemoteLogShipping_ConnectsSendsBacklogAndFetchesNewsAndRadio()
    {
        var logging = CreateNetworkLogging();
        // An event logged before connecting waits in the backlog, and no connect happens until
        // frames run.
        logging.LogEvent("queued before connect", LogType.Error);
        Assert.Empty(LoggingServer.Instance.ConnectAddresses);
        Frames();

        // After a single connect the server first gets a SystemInfo line and a patch line, and
        // only then the queued error.
        Assert.Single(LoggingServer.Instance.ConnectAddresses);
        Assert.EndsWith(":5057", LoggingServer.Instance.ConnectAddresses[0]);
        var logs = LoggingServer.Instance.Logs;
        Assert.StartsWith("SystemInfo, graphicsDeviceName=", logs[0].Message);
        Assert.Contains("Patch=plumpkin-pick4", logs[1].Message);
        Assert.Equal("Error", logs[2].Level);
        Assert.Equal("queued before connect", logs[2].Message);
        // News and radio URLs come from the server's replies during the first frames.
        Assert.Equal("Welcome.", logging.ServerMessages.GetValueAsJSONPropertyBag("m").GetValueAsString("text"));
        Assert.Equal("http://radio.invalid/stream", logging.InternetRadioURLs.GetValueAsString("Default"));
    }

    [Fact]
    public void LogEvent_DropsEmptyAndTruncatesPast900Characters()
    {
        var logging = CreateNetworkLogging();
        Frames();
        // Empty messages are dropped. Exactly 900 characters pass unchanged, while 1000 are cut to
        // the first 900 followed by " ...".
        string exact = new string('a', 900);
        string longer = new string('b', 900) + new string('c', 100);
        logging.LogEvent("", LogType.Warning);
        logging.LogEvent(exact, LogType.Warning);
        logging.LogEvent(longer, LogType.Warning);
        Frames(1);

        Assert.Equal(new[] { exact, new string('b', 900) + " ..." }, ServerLogs("Warning"));
    }

    [Fact]
    public void ConsoleCallback_ForwardsOnlyExceptionsWithoutLineBreaksOrRepeats()
    {
        CreateNetworkLogging();
        Frames();
        // A plain error is not forwarded, but exceptions are. Their CR LF or LF line breaks are
        // sent as tabs, and only a repeat of the previous exception is dropped. So the five calls
        // send first, second and first: three messages.
        var first = new Exception("first\r\nline");
        var second = new Exception("second\nline");
        Debug.LogError("plain error");
        Debug.LogException(first);
        Debug.LogException(first);
        Debug.LogException(second);
        Debug.LogException(first);
        Frames(1);

        var sent = ServerLogs("Exception");
        Assert.Equal(3, sent.Count);
        Assert.StartsWith("System.Exception: first\tline", sent[0]);
        Assert.StartsWith("System.Exception: second\tline", sent[1]);
        Assert.Equal(sent[0], sent[2]);
        Assert.DoesNotContain("plain error", LoggingServer.Instance.Logs.Select(l => l.Message));
    }

    [Fact]
    public void ConnectionError_BacksOffAndClearsTheBacklogUntil300SecondsPass()
    {
        var logging = CreateNetworkLogging();
        Frames();
        // The peer is stopped and a server disconnect is reported, which starts the backoff and
        // clears the backlog.
        logging.Peer.StopThread();
        logging.LogEvent("queued while down", LogType.Log);
        ((IPhotonPeerListener)logging).OnStatusChanged(StatusCode.DisconnectByServer);
        logging.LogEvent("during backoff", LogType.Log);
        // Three 50 s frames make 150 s, still under the 300 s wait, so there is no reconnect.
        Frames(3, 50f);
        Assert.Single(LoggingServer.Instance.ConnectAddresses);

        // One 301 s frame passes the wait; only messages logged after it are sent once the
        // component reconnects.
        Frames(1, 301f);
        logging.LogEvent("after backoff", LogType.Log);
        Frames();

        Assert.Equal(2, LoggingServer.Instance.ConnectAddresses.Count);
        var sent = ServerLogs("Log");
        Assert.Contains("after backoff", sent);
        Assert.DoesNotContain("queued while down", sent);
        Assert.DoesNotContain("during backoff", sent);
    }

    [Theory]
    [InlineData("10.0.0.7:6000", "10.0.0.7:6000")]
    [InlineData("10.0.0.7", "10.0.0.7:5057")]
    public void ConnectResponse_RedirectReconnectsOnceThenFetchesNews(string redirect, string expected)
    {
        // The first connect's reply redirects. A port in the redirect is kept and a missing one
        // gets the default port, giving exactly two connects.
        LoggingServer.Instance.RedirectAddress = redirect;
        var logging = CreateNetworkLogging();
        // After three frames only the redirected connect has run, so no news has arrived yet.
        Frames(3);
        Assert.Empty(logging.ServerMessages);
        Frames(5);

        var addresses = LoggingServer.Instance.ConnectAddresses;
        Assert.Equal(2, addresses.Count);
        Assert.Equal(expected, addresses[1]);
        Assert.True(logging.ServerMessages.ContainsKey("m"));
    }

    [Fact]
    public void News_KeepsOnlyNumericKeysAndMAndRaisesChangedPerMergedKey()
    {
        // Only numeric keys, including negative ones like "-3", and "m" are kept, so "title" is
        // dropped.
        LoggingServer.Instance.News = new JObject { { "m", Text("Hi") }, { "-3", Text("old") }, { "title", Text("x") } };
        var logging = CreateNetworkLogging();
        Frames();
        Assert.Equal(new[] { "-3", "m" }, logging.ServerMessages.Keys.OrderBy(k => k, StringComparer.Ordinal));

        int changed = 0;
        logging.NewsOfTheDayChanged += (oldMessages, newMessages) => changed++;
        // A pushed update is merged the same way: "12" is added, "headline" is dropped, and the
        // handler runs once for the one merged key.
        LoggingServer.Instance.RaiseNewsOfTheDayChanged(new JObject { { "12", Text("new") }, { "headline", Text("y") } });
        Frames(2);

        Assert.Equal(1, changed);
        Assert.Equal(new[] { "-3", "12", "m" }, logging.ServerMessages.Keys.OrderBy(k => k, StringComparer.Ordinal));
        Assert.Equal("new", logging.ServerMessages.GetValueAsJSONPropertyBag("12").GetValueAsString("text"));
    }

    [Fact]
    public void OfflineMode_SentOnConnectAndOnEachChangeOnly()
    {
        var logging = CreateNetworkLogging();
        // A mode set before connecting is sent on connect. After that a value is sent only when it
        // differs from the last one, so the four calls record true and then false.
        logging.SetOfflineLoggingMode(true);
        Frames();
        logging.SetOfflineLoggingMode(true);
        logging.SetOfflineLoggingMode(false);
        logging.SetOfflineLoggingMode(false);

        Assert.Equal(new[] { true, false }, LoggingServer.Instance.PlayModes);
    }

    [Fact]
    public void ErrorResponse_IsLoggedAsWarningAndNotDispatched()
    {
        var logging = CreateNetworkLogging();
        Frames();
        // A non-zero ReturnCode makes this an error reply. It is logged as a warning with its
        // debug message, and no handler sees it, so the news received earlier is unchanged.
        var response = new OperationResponse
        {
            OperationCode = 0,
            ReturnCode = 1,
            DebugMessage = "denied",
            Parameters = new Dictionary<byte, object> { { 0, 1932915598L } },
        };
        ((IPhotonPeerListener)logging).OnOperationResponse(response);
        Frames(1);

        Assert.True(logging.ServerMessages.ContainsKey("m"));
        Assert.Single(ServerLogs("Warning"), m => m.StartsWith("Received error response \"denied\""));
    }
}
