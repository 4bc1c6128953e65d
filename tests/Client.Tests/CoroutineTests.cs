using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Quavolia;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Job 21: TrackedCoroutine, CooperativeThread and ExecutionFrame on a stand-in MonoBehaviour host.</summary>
public class CoroutineTests : IDisposable
{
    private class Host : MonoBehaviour { }

    /// <summary>A frame that writes its hooks to the shared log.</summary>
    private class Recording : ExecutionFrame
    {
        public List<string> Log;
        public string Name;
        public bool Consume, Terminate;

        public override bool ShouldTerminate() { return Terminate; }
        public override bool OnEvent(CooperativeThread.EventType Kind, object Context) { Log.Add(Name + ":" + Kind + ":" + Context); return Consume; }
        public override void OnComplete() { Log.Add(Name + ":complete"); }
        public override void OnDestroy() { Log.Add(Name + ":destroy"); }
    }

    private readonly GameObject root;
    private readonly Host host;
    private readonly List<string> log = new List<string>();
    private readonly List<string> console = new List<string>();

    public CoroutineTests()
    {
        root = new GameObject("host");
        host = root.AddComponent<Host>();
        Application.logMessageReceived += OnLog;
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        Object.Destroy(root);
    }

    private void OnLog(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Error || type == LogType.Exception)
            console.Add(condition);
    }

    private Recording Frame(string name)
    {
        return new Recording { Log = log, Name = name };
    }

    private IEnumerator Steps(string name, int count)
    {
        for (int i = 1; i <= count; i++) {
            log.Add(name + i);
            yield return null;
        }
        log.Add(name + " end");
    }

    private IEnumerator Outer()
    {
        log.Add("outer begin");
        yield return Steps("inner", 1);
        log.Add("outer end");
    }

    [Fact]
    public void CooperativeCoroutines()
    {
        var routine = new TrackedCoroutine(host);
        routine.Start(Outer());

        // The first pass runs at once and steps into the nested routine without waiting a frame.
        Assert.Equal(new[] { "outer begin", "inner1" }, log);
        Assert.True(routine.IsRunning);

        EngineHost.Step(0.1f);
        Assert.Equal(new[] { "outer begin", "inner1", "inner end", "outer end" }, log);
        Assert.False(routine.IsRunning);
        Assert.Empty(console);
    }

    [Fact]
    public void TrackedCoroutineStartsOneRoutineAtATime()
    {
        var routine = new TrackedCoroutine(host);
        routine.Start(Steps("a", 3));
        Assert.Throws<InvalidOperationException>(() => routine.Start(Steps("b", 1)));

        routine.Stop();
        Assert.False(routine.IsRunning);
        EngineHost.Step(0.1f);
        Assert.Equal(new[] { "a1" }, log);

        // Restart after Stop, and again after the routine ran out without Stop.
        routine.Start(Steps("c", 1));
        EngineHost.Step(0.1f);
        routine.Start(Steps("d", 1));
        EngineHost.Step(0.1f);
        Assert.Equal(new[] { "a1", "c1", "c end", "d1", "d end" }, log);
        Assert.False(routine.IsRunning);
    }

    private IEnumerable Enumerable()
    {
        log.Add("enumerable");
        yield return 5;
        log.Add("enumerable end");
    }

    private IEnumerator Mixed(Recording frame)
    {
        yield return new WaitForSeconds(1f);
        log.Add("waited");
        yield return Enumerable();
        yield return frame.Start(Steps("frame", 1));
        log.Add("after frame");
    }

    [Fact]
    public void YieldedValuesNestOrWaitForTheEngine()
    {
        var frame = Frame("f");
        new TrackedCoroutine(host).Start(Mixed(frame));

        EngineHost.Step(0.6f);
        Assert.Empty(log);
        EngineHost.Step(0.6f);
        Assert.Equal(new[] { "waited", "enumerable" }, log);

        // A plain value waits one frame; a yielded frame is pushed as it is and completes with its hook.
        EngineHost.Step(0.1f);
        Assert.Equal(new[] { "waited", "enumerable", "enumerable end", "frame1" }, log);
        EngineHost.Step(0.1f);
        Assert.Equal(new[] { "waited", "enumerable", "enumerable end", "frame1", "frame end", "f:complete", "after frame" }, log);
    }

    private IEnumerator Waiting()
    {
        yield return host.StartCoroutine(Steps("engine", 1));
        log.Add("resumed");
    }

    [Fact]
    public void YieldedCoroutineIsWaitedForAndReported()
    {
        new TrackedCoroutine(host).Start(Waiting());
        Assert.Contains(console, c => c.Contains("StartCoroutine was called on a CooperativeThread") && c.Contains("GameObjectPath=/host"));

        EngineHost.Step(0.1f);
        EngineHost.Step(0.1f);
        Assert.Equal(new[] { "engine1", "engine end", "resumed" }, log);
    }

    private IEnumerator Nest(Recording inner, IEnumerator innerRoutine, string after)
    {
        yield return inner.Start(innerRoutine);
        log.Add(after);
    }

    private IEnumerator Forever()
    {
        while (true)
            yield return null;
    }

    [Theory]
    [InlineData(true, "inner:Interrupt:x")]
    [InlineData(false, "inner:Interrupt:x,outer:Interrupt:x")]
    public void EventsGoFromTheTopFrameDownUntilConsumed(bool consume, string expected)
    {
        var thread = new CooperativeThread(host);
        var outer = Frame("outer");
        var inner = Frame("inner");
        inner.Consume = consume;
        thread.SetStartingFrame(outer.Start(Nest(inner, Forever(), "never")));
        Assert.Same(inner, thread.FindFrameOfType<Recording>());

        thread.SendEvent(CooperativeThread.EventType.Interrupt, "x");
        Assert.Equal(expected, string.Join(",", log));
    }

    [Fact]
    public void DestroyTearsDownTopFirstAndDisposes()
    {
        var thread = new CooperativeThread(host);
        thread.SetStartingFrame(Frame("outer").Start(Nest(Frame("inner"), Forever(), "never")));

        thread.Destroy();
        Assert.Equal(new[] { "inner:destroy", "outer:destroy" }, log);
        Assert.True(thread.IsDisposed);
        Assert.Null(thread.TopFrame);
        EngineHost.Step(0.1f);
        Assert.Equal(2, log.Count);
        Assert.Throws<InvalidOperationException>(() => thread.SendEvent(CooperativeThread.EventType.Unknown, null));
        Assert.Throws<InvalidOperationException>(() => thread.Destroy());
        Assert.Throws<InvalidOperationException>(() => thread.SetStartingFrame(Frame("again").Start(Forever())));
    }

    private IEnumerator Throwing()
    {
        yield return null;
        throw new InvalidOperationException("boom");
    }

    [Fact]
    public void ExceptionTerminatesTheWholeThread()
    {
        var thread = new CooperativeThread(host);
        thread.SetStartingFrame(Frame("outer").Start(Nest(Frame("inner"), Throwing(), "outer resumed")));

        EngineHost.Step(0.1f);
        Assert.Equal(new[] { "inner:complete", "outer:complete" }, log);
        Assert.Null(thread.TopFrame);

        // One report: the exception, the call stack with the failing frame first, the build and the host path.
        var report = Assert.Single(console);
        Assert.StartsWith("InvalidOperationException: boom\n", report);
        Assert.True(report.IndexOf("<Throwing>") < report.IndexOf("<Nest>"), report);
        Assert.Contains("Build=" + BuildLabelUI.LabelText + " Path=/host/" + typeof(Host), report);
        Assert.Throws<InvalidOperationException>(() => thread.SetStartingFrame(Frame("again").Start(Forever())));
    }

    [Fact]
    public void ShouldTerminatePopsOnlyThatFrame()
    {
        var thread = new CooperativeThread(host);
        var inner = Frame("inner");
        thread.SetStartingFrame(Frame("outer").Start(Nest(inner, Steps("inner", 5), "outer resumed")));

        inner.Terminate = true;
        EngineHost.Step(0.1f);
        Assert.Equal(new[] { "inner1", "inner:complete", "outer resumed", "outer:complete" }, log);
        Assert.Empty(console);
    }

    [Fact]
    public void ThreadStartsAgainAfterAStartingFrameThatEndedAtOnce()
    {
        var thread = new CooperativeThread(host);
        thread.SetStartingFrame(Frame("first").Start(Steps("first", 0)));
        thread.SetStartingFrame(Frame("second").Start(Steps("second", 1)));
        EngineHost.Step(0.1f);
        Assert.Equal(new[] { "first end", "first:complete", "second1", "second end", "second:complete" }, log);
    }

    private IEnumerator StopsItself(TrackedCoroutine routine)
    {
        log.Add("a");
        yield return null;
        routine.Stop();
        log.Add("b");
        log.Add("c");
    }

    [Fact]
    public void RoutineMayStopItsOwnCoroutine()
    {
        var routine = new TrackedCoroutine(host);
        routine.Start(StopsItself(routine));
        EngineHost.Step(0.1f);
        EngineHost.Step(0.1f);

        Assert.Equal("a,b,c", string.Join(",", log));
        Assert.False(routine.IsRunning);
        Assert.Empty(console);
    }
}
