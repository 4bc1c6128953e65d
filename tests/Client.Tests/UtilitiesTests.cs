/*
 * Exercises the Utilities helpers, GameVersion and BuildLabelUI against the engine: transform and
 * collider geometry, particle, renderer and scene wrappers, radix ids, random picks, path and
 * folder helpers, half floats and the build label. Each test instance subscribes OnLog to
 * Application.logMessageReceived, so errors and exceptions logged during that test collect in
 * errors. Dispose unsubscribes and destroys every root object created through Make, which takes
 * the children with it. Tests that change global state such as the thread culture, the scene list
 * or the Pictures folder restore it in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Jobs 22-25: Utilities geometry, engine wrappers, ids, strings, paths, half floats; GameVersion and BuildLabelUI.</summary>
public class UtilitiesTests : IDisposable
{
    /// <summary>
    /// Alphabet of the largest radix: a digit's value is its index, so 'A' is 10, 'a' is 36 and '_'
    /// is 62, giving base 63.
    /// </summary>
    private const string Digits = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz_";
    /// <summary>
    /// A 90 degree turn about y: y and w are sin 45° and cos 45°, both √0.5.
    /// </summary>
    private static readonly Quaternion Yaw90 = new Quaternion(0f, (float)Math.Sqrt(0.5), 0f, (float)Math.Sqrt(0.5));

    /// <summary>
    /// Holds roots only; destroying a root in Dispose also destroys its children.
    /// </summary>
    private readonly List<GameObject> made = new List<GameObject>();
    /// <summary>
    /// Messages of logged errors and exceptions; BuildAndVersionString asserts that this list stays
    /// empty.
    /// </summary>
    private readonly List<string> errors = new List<string>();

    public UtilitiesTests()
    {
        // Subscribed per test instance and removed in Dispose, so only logs from this test's run
        // reach this list.
        Application.logMessageReceived += OnLog;
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        foreach (var go in made)
            Object.Destroy(go);
    }

    private void OnLog(string condition, string stackTrace, LogType type)
    {
        // Warnings and plain log messages are ignored.
        if (type == LogType.Error || type == LogType.Exception)
            errors.Add(condition);
    }

    private GameObject Make(string name, GameObject parent = null)
    {
        var go = new GameObject(name);
        // Children are not tracked because destroying their root removes them.
        if (parent != null)
            go.transform.SetParent(parent.transform);
        else
            made.Add(go);
        return go;
    }

    private static void Near(Vector3 expected, Vector3 actual)
    {
        // For vectors the tolerance is a squared distance (see ApproximatelyTolerances), so 1e-6
        // allows 0.001 units.
        Assert.True(Utilities.Approximately(expected, actual, 1e-6f), expected + " != " + actual);
    }

    // Job 22

    [Fact]
    public void TransformAndColliderGeometry()
    {
        // Hierarchy: World holds Tree, whose children are Trunk with a solid box and Leaves with a
        // trigger box over Leaf; World also holds a lowercase "trunk" one level higher.
        var world = Make("World");
        var tree = Make("Tree", world);
        var trunk = Make("Trunk", tree);
        trunk.AddComponent<BoxCollider>();
        var leaves = Make("Leaves", tree);
        leaves.AddComponent<BoxCollider>().isTrigger = true;
        var leaf = Make("Leaf", leaves);
        var shallow = Make("trunk", world);

        // Depth first, parent before children: the earlier branch wins over a shallower later match.
        Assert.Same(trunk.transform, world.transform.FindChildByName("TRUNK"));
        // No match anywhere returns null.
        Assert.Null(world.transform.FindChildByName("Root"));
        // GetPath joins the names from the root down, each after a slash.
        Assert.Equal("/World/Tree/Trunk", trunk.transform.GetPath());
        // A component's path is its owner's path plus the component's full type name.
        Assert.Equal("/World/Tree/Trunk/UnityEngine.BoxCollider", trunk.GetComponent<BoxCollider>().GetPath());

        // A trigger child is skipped with its whole subtree.
        Utilities.SetObjectLayer(world.transform, 5);
        // World, Tree, Trunk and the shallow trunk get layer 5, while the trigger Leaves and its
        // child Leaf keep 0.
        Assert.Equal(new[] { 5, 5, 5, 0, 0, 5 }, new[] { world, tree, trunk, leaves, leaf, shallow }.Select(g => g.layer));

        // Moving the transform moves the default 1 × 1 × 1 box, so (10.2, 0.1, 0) lies within its
        // half-size of 0.5 while x 13 is 3 units off.
        trunk.transform.position = new Vector3(10f, 0f, 0f);
        var box = trunk.GetComponent<BoxCollider>();
        Assert.True(box.IsInside(new Vector3(10.2f, 0.1f, 0f)));
        Assert.False(box.IsInside(new Vector3(13f, 0f, 0f)));
    }

    [Fact]
    public void FindChildrenContainingTextWantsLowercaseAndAppends()
    {
        var world = Make("World");
        var tree = Make("Tree", world);
        var trunk = Make("Trunk", tree);
        var results = new List<Transform> { world.transform };

        // Names are lowercased but the query isn't, so "Tr" matches nothing while "tr" finds Tree
        // and Trunk; results are appended after the World entry already in the list.
        world.transform.FindChildrenContainingText("Tr", ref results);
        Assert.Single(results);
        world.transform.FindChildrenContainingText("tr", ref results);
        Assert.Equal(new[] { world.transform, tree.transform, trunk.transform }, results);
    }

    [Fact]
    public void SetVisibilityReachesActiveChildrenOnly()
    {
        // Root carries a renderer, a child carries a particle system and a renderer, and a second
        // child is made inactive.
        var root = Make("Root");
        var own = root.AddComponent<Renderer>();
        var sparks = Make("Sparks", root);
        var system = sparks.AddComponent<ParticleSystem>();
        var sparkRenderer = sparks.AddComponent<Renderer>();
        var hidden = Make("Hidden", root);
        var hiddenRenderer = hidden.AddComponent<Renderer>();
        hidden.SetActive(false);

        // Hiding turns off the renderers on the root and on active children and stops particle
        // emission; the inactive child's renderer stays enabled.
        root.SetVisibility(false);
        Assert.False(own.enabled);
        Assert.False(sparkRenderer.enabled);
        Assert.False(Utilities.GetParticleEmissionEnabled(system));
        Assert.True(hiddenRenderer.enabled);

        // Called through a component, it acts on the hierarchy of that component's GameObject,
        // turning the child's renderer and emission back on.
        own.SetVisibility(true);
        Assert.True(sparkRenderer.enabled);
        Assert.True(Utilities.GetParticleEmissionEnabled(system));
    }

    /// <summary>
    /// The default box at the origin spans -0.5..0.5: 0.2 is inside and 3 outside. From 0.8 a
    /// buffer of 0.5 carries the ray end to 0.3, inside, while 0.1 leaves it at 0.7.
    /// </summary>
    [Theory]
    [InlineData(0.2f, 0.5f, true)]
    [InlineData(0.8f, 0.5f, true)]   // the ray ends buffer units past the point, inside the box
    [InlineData(0.8f, 0.1f, false)]
    [InlineData(3f, 0.5f, false)]
    [InlineData(0f, 0.5f, true)]     // at the center: no direction, counts as inside
    public void IsInsideRaysInFromOutside(float x, float buffer, bool inside)
    {
        var box = Make("Box").AddComponent<BoxCollider>();
        Assert.Equal(inside, box.IsInside(new Vector3(x, 0f, 0f), buffer));
    }

    [Fact]
    public void TerrainCollidersAreNeverTriggers()
    {
        // The terrain's trigger flag is set, yet IsTrigger reports false, while a box on the same
        // object with the flag reports true.
        var go = Make("Ground");
        var terrain = go.AddComponent<TerrainCollider>();
        terrain.isTrigger = true;
        var box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;

        Assert.False(terrain.IsTrigger());
        Assert.True(box.IsTrigger());
    }

    [Fact]
    public void ColliderVertexPositionsFollowTheComment()
    {
        // Size 4 × 2 × 4 gives half-sizes 2, 1, 2: points[0] is the top corner (2,1,2) and
        // points[7] the bottom corner (-2,-1,-2).
        var box = Make("Box").AddComponent<BoxCollider>();
        box.size = new Vector3(4f, 2f, 4f);

        var points = Utilities.GetColliderVertexPositions(box);
        Near(new Vector3(2f, 1f, 2f), points[0]);
        // The second corner is pulled 0.1 inward on x and z, giving -1.9 and 1.9 rather than -2
        // and 2.
        Near(new Vector3(-1.9f, 1f, 1.9f), points[1]);
        Near(new Vector3(-2f, -1f, -2f), points[7]);

        // Bottom positions are four points at y equal to minus the half-height.
        var bottom = Utilities.GetColliderBottomPositions(box);
        Assert.Equal(4, bottom.Length);
        Assert.All(bottom, p => Assert.Equal(-1f, p.y));

        // Scale 2 moves the corner to (4,2,4) and the bottom to y -2, so the transform's scale is
        // applied.
        box.transform.localScale = new Vector3(2f, 2f, 2f);
        Near(new Vector3(4f, 2f, 4f), Utilities.GetColliderVertexPositions(box)[0]);
        Assert.All(Utilities.GetColliderBottomPositions(box), p => Assert.Equal(-2f, p.y));
    }

    [Fact]
    public void ColliderVertexPositionsUseUnrotatedExtentsAndRestoreTheRotation()
    {
        var box = Make("Box").AddComponent<BoxCollider>();
        box.size = new Vector3(4f, 2f, 2f);
        box.transform.position = new Vector3(10f, 0f, 0f);
        box.transform.rotation = Yaw90;

        // The unrotated corner (2,1,1) turned 90° about y becomes (1,1,-2); adding the position
        // (10,0,0) gives (11,1,-2).
        var points = Utilities.GetColliderVertexPositions(box);
        Near(new Vector3(11f, 1f, -2f), points[0]);
        // Both helpers must leave the transform's rotation as it was after computing the points.
        Assert.True(Utilities.Approximately(Yaw90, box.transform.rotation));
        Utilities.GetColliderBottomPositions(box);
        Assert.True(Utilities.Approximately(Yaw90, box.transform.rotation));
    }

    [Fact]
    public void BoundsCornersAndBottom()
    {
        // A cube of size 2 centred on (1,1,1): min is (0,0,0) and max is (2,2,2).
        var bounds = new Bounds(new Vector3(1f, 1f, 1f), new Vector3(2f, 2f, 2f));
        var corners = Utilities.GetBoundsVertexPositions(bounds);
        Near(bounds.min, corners[0]);
        Near(bounds.max, corners[1]);
        Assert.Equal(8, corners.Distinct().Count());

        // The bottom corners are the even-indexed ones.
        Assert.Equal(new[] { corners[0], corners[2], corners[4], corners[6] }, Utilities.GetBoundsBottomPositions(bounds));
        // A bounds with zero height yields no bottom points.
        Assert.Empty(Utilities.GetBoundsBottomPositions(new Bounds(Vector3.zero, new Vector3(2f, 0f, 2f))));
    }

    [Theory]
    [InlineData(false, 1f, 2f, 4f, 6f, 1f, 0f, 0f)]
    [InlineData(true, 1f, 6f, 4f, 2f, 0f, 0f, 1f)]
    [InlineData(false, 2f, 1f, 2f, 3f, 0.5f, 0f, 0f)]
    public void TransferBoundsMapsSourceAxesOntoDest(bool destTurned, float destScale, float sx, float sy, float sz, float cx, float cy, float cz)
    {
        // The source sits at x 1 with a 2 × 4 × 6 box centred on its origin. An unturned dest of
        // scale 1 keeps the size and puts the centre at (1,0,0). Turning dest 90° about y swaps x
        // and z, giving size (6,4,2) and the offset on z. Scale 2 halves both size and centre.
        var source = Make("Source").transform;
        source.position = new Vector3(1f, 0f, 0f);
        var dest = Make("Dest").transform;
        if (destTurned)
            dest.rotation = Yaw90;
        dest.localScale = new Vector3(destScale, destScale, destScale);

        var result = Utilities.TransferBounds(source, dest, Vector3.zero, new Vector3(2f, 4f, 6f));
        Near(new Vector3(sx, sy, sz), result.size);
        Near(new Vector3(cx, cy, cz), result.center);
    }

    [Fact]
    public void BezierIsCubicBernsteinAndExtrapolates()
    {
        var p0 = new Vector3(8f, 0f, 0f);
        var p1 = new Vector3(0f, 8f, 0f);
        var p2 = new Vector3(0f, 0f, 8f);
        var p3 = new Vector3(8f, 8f, 8f);
        Near(p0, Utilities.CalculateBezierPoint(0f, p0, p1, p2, p3));
        Near(p3, Utilities.CalculateBezierPoint(1f, p0, p1, p2, p3));
        // Weights at t 0.5 are 1/8, 3/8, 3/8, 1/8: x is (8 + 8) / 8 = 2, y is (24 + 8) / 8 = 4 and
        // z is (24 + 8) / 8 = 4.
        Near(new Vector3(2f, 4f, 4f), Utilities.CalculateBezierPoint(0.5f, p0, p1, p2, p3));
        // t is not clamped: at 2 the weights are -1, 6, -12 and 8, so x is -8 + 64 = 56, y is 48 +
        // 64 = 112 and z is -96 + 64 = -32.
        Near(new Vector3(56f, 112f, -32f), Utilities.CalculateBezierPoint(2f, p0, p1, p2, p3));
    }

    [Fact]
    public void ApproximatelyTolerances()
    {
        // The float tolerance is absolute: 0.00009 passes, 0.0002 fails, and near 10000 a
        // difference of about 0.001 fails too.
        Assert.True(Utilities.Approximately(1f, 1.00009f));
        Assert.False(Utilities.Approximately(1f, 1.0002f));
        Assert.False(Utilities.Approximately(10000f, 10000.001f));
        // Vectors compare squared distance: 0.0001 is 0.01 units.
        Assert.True(Utilities.Approximately(Vector3.zero, new Vector3(0.009f, 0f, 0f)));
        Assert.False(Utilities.Approximately(Vector3.zero, new Vector3(0.011f, 0f, 0f)));
        // A custom threshold of 0.25 accepts 0.4 units, since 0.4² is 0.16.
        Assert.True(Utilities.Approximately(Vector3.zero, new Vector3(0.4f, 0f, 0f), 0.25f));
        // q and -q are the same rotation; 0.9999 allows about 1.6 degrees.
        Assert.True(Utilities.Approximately(Yaw90, new Quaternion(0f, -Yaw90.y, 0f, -Yaw90.w)));
        Assert.True(Utilities.Approximately(Quaternion.identity, YawDegrees(1f)));
        Assert.False(Utilities.Approximately(Quaternion.identity, YawDegrees(2f)));
    }

    /// <summary>
    /// Builds a rotation about y from the half-angle's sine and cosine; for 1° w is about 0.99996,
    /// above 0.9999, and for 2° about 0.99985, below it.
    /// </summary>
    private static Quaternion YawDegrees(float degrees)
    {
        double half = degrees * Math.PI / 360.0;
        return new Quaternion(0f, (float)Math.Sin(half), 0f, (float)Math.Cos(half));
    }

    [Fact]
    public void PreciseStringsUseInvariantCultureAndRestoreIt()
    {
        var previous = Thread.CurrentThread.CurrentCulture;
        try {
            var german = CultureInfo.GetCultureInfo("de-DE");
            // German culture writes decimals with a comma, so the points in the expected text show
            // that invariant formatting is used.
            Thread.CurrentThread.CurrentCulture = german;
            // 0.12345 is rounded to three decimals, and whole values are written without trailing
            // zeros.
            Assert.Equal("(1.5, 2, 0.123)", new Vector3(1.5f, 2f, 0.12345f).ToPreciseVector3String());
            Assert.Equal("(0, 0, 0, 1)", Quaternion.identity.ToPreciseQuaternionString());
            // The helper must leave the thread's culture exactly as it found it.
            Assert.Same(german, Thread.CurrentThread.CurrentCulture);
        } finally {
            Thread.CurrentThread.CurrentCulture = previous;
        }
    }

    // Job 23

    [Fact]
    public void EngineWrappers()
    {
        var go = Make("Fx");
        var ps = go.AddComponent<ParticleSystem>();
        // Each setter is read back through its getter or the engine property; duration is compared
        // with the system's own main module.
        Utilities.SetParticleEmissionRate(ps, 25f);
        Utilities.SetParticleEmissionEnabled(ps, false);
        Utilities.SetParticleStartColor(ps, Color.red);
        Utilities.SetParticleStartSpeed(ps, 3f);
        Utilities.SetParticleStartSize(ps, 0.5f);
        Utilities.SetParticleStartRotation(ps, 90f);
        Utilities.SetParticleGravityModifier(ps, -1f);
        Assert.Equal(25f, Utilities.GetParticleEmissionRate(ps));
        Assert.False(Utilities.GetParticleEmissionEnabled(ps));
        Assert.Equal(Color.red, ps.main.startColor.color);
        Assert.Equal(3f, Utilities.GetParticleStartSpeed(ps));
        Assert.Equal(0.5f, Utilities.GetParticleStartSize(ps));
        Assert.Equal(90f, ps.main.startRotation.constant);
        Assert.Equal(-1f, Utilities.GetParticleGravityModifier(ps));
        Assert.Equal(ps.main.duration, Utilities.GetParticleDuration(ps));
        Assert.Equal(2f, Utilities.GetParticleLifetime(new ParticleSystem.Particle { remainingLifetime = 2f }));

        var texture = new RenderTexture(4, 4, 0);
        Utilities.SetGenerateMipMaps(texture, true);
        Assert.True(texture.autoGenerateMips);

        var block = new MaterialPropertyBlock();
        Utilities.SetMaterialPropertyBlockColor(block, "_Tint", Color.green);
        // The colour is checked by reading the block's private colors dictionary through
        // reflection.
        var colors = (Dictionary<string, Color>)typeof(MaterialPropertyBlock).GetField("colors", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(block);
        Assert.Equal(Color.green, colors["_Tint"]);

        var editor = new TextEditor();
        Utilities.SetTextEditorContent(editor, "copied");
        Assert.Equal("copied", editor.text);

        var a = go.AddComponent<Renderer>();
        var b = go.AddComponent<Renderer>();
        Utilities.SetLightProbeUsage(b, true);
        // The copy takes b's usage into a once; b's later change to Off does not follow.
        Utilities.CopyLightProbeUsage(a, b);
        Assert.Equal(LightProbeUsage.BlendProbes, a.lightProbeUsage);
        Utilities.SetLightProbeUsage(b, false);
        Assert.Equal(LightProbeUsage.Off, b.lightProbeUsage);
        Assert.Equal(LightProbeUsage.BlendProbes, a.lightProbeUsage);

        var line = go.AddComponent<LineRenderer>();
        Utilities.SetLineVertexCount(line, 3);
        Utilities.SetLineColors(line, Color.red, Color.blue);
        // Boxing into object arrays compares the vertex count and both colours in one assertion.
        Assert.Equal(new object[] { 3, Color.red, Color.blue }, new object[] { line.positionCount, line.startColor, line.endColor });

        // Reseeding with the same value must repeat the same random string.
        Utilities.InitRandomSeed(7);
        var first = Utilities.RandomString(12);
        Utilities.InitRandomSeed(7);
        Assert.Equal(first, Utilities.RandomString(12));

        // The private active-scene field and the build scene list are global, so both are saved
        // here and put back in finally.
        var activeField = typeof(SceneManager).GetField("active", BindingFlags.Static | BindingFlags.NonPublic);
        var activeBefore = activeField.GetValue(null);
        var scenesBefore = SceneManager.scenesInBuildSettings.ToList();
        try {
            SceneManager.scenesInBuildSettings.Clear();
            SceneManager.scenesInBuildSettings.AddRange(new[] { "Boot", "Town" });
            // Loading by name makes the active index the name's position in the build list, so
            // Town is 1 of 2; loading index 0 gives Boot.
            Utilities.LoadLevel("Town");
            Assert.Equal(new object[] { 1, "Town", 2 }, new object[] { Utilities.LoadedLevel, Utilities.LoadedLevelName, Utilities.LevelCount });
            Utilities.LoadLevel(0);
            Assert.Equal("Boot", Utilities.LoadedLevelName);
        } finally {
            SceneManager.scenesInBuildSettings.Clear();
            SceneManager.scenesInBuildSettings.AddRange(scenesBefore);
            activeField.SetValue(null, activeBefore);
        }
    }

    [Fact]
    public void ParticleWrappersTolerateNoSystem()
    {
        // Null systems are accepted: the setter does nothing and the getters return 0 or false.
        Utilities.SetParticleEmissionRate(null, 1f);
        Assert.Equal(0f, Utilities.GetParticleEmissionRate(null) + Utilities.GetParticleStartSpeed(null) + Utilities.GetParticleDuration(null));
        Assert.False(Utilities.GetParticleEmissionEnabled(null));
    }

    // Job 24

    [Fact]
    public void IdsStringsPathsAndHalfFloats()
    {
        var epoch = new DateTime(2016, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        // The id's time is counted in milliseconds from the epoch above, so readings taken just
        // before and after the call bound the decoded value.
        long before = (long)(DateTime.UtcNow - epoch).TotalMilliseconds;
        string guid = Utilities.GetGuid();
        long after = (long)(DateTime.UtcNow - epoch).TotalMilliseconds;

        // Time in base 63 plus two random digits: the time comes back from all but the last two.
        Assert.All(guid, c => Assert.Contains(c, Digits));
        long millis = Utilities.LargestRadixToLong(guid.Substring(0, guid.Length - 2));
        // The upper bound has one millisecond of slack.
        Assert.InRange(millis, before, after + 1);

        // 1000.2 can't be held in half precision and comes back as 1000, -0.5 is exact, and z is
        // compared with Mathf's own half conversion rather than a literal.
        var half = new Vector3(1000.2f, -0.5f, 0.1f).ToHalfVector3();
        Assert.Equal(new Vector3(1000f, -0.5f, Mathf.HalfToFloat(half.z)), half.ToFullVector3());
    }

    /// <summary>
    /// 3969 is 63², so it reads "100" in base 63, and 62 is the last digit '_'. Negatives get a
    /// leading minus, and long.MaxValue in base 2 is 63 ones.
    /// </summary>
    [Theory]
    [InlineData(255L, 16, "FF")]
    [InlineData(3969L, 63, "100")]
    [InlineData(62L, 63, "_")]
    [InlineData(-255L, 16, "-FF")]
    [InlineData(0L, 2, "0")]
    [InlineData(long.MaxValue, 2, "111111111111111111111111111111111111111111111111111111111111111")]
    public void RadixConversionRoundTrips(long number, int radix, string text)
    {
        Assert.Equal(text, number.LongToArbitrarySystem(radix));
        Assert.Equal(number, Utilities.ArbitrarySystemToLong(text, radix));
    }

    [Fact]
    public void RadixConversionRejectsBadInput()
    {
        // A radix of 1 or 64 is rejected, as are a minus sign that isn't leading and a character
        // outside the alphabet such as '.'.
        Assert.Throws<ArgumentException>(() => 5L.LongToArbitrarySystem(1));
        Assert.Throws<ArgumentException>(() => 5L.LongToArbitrarySystem(64));
        Assert.Throws<ArgumentException>(() => Utilities.ArbitrarySystemToLong("5", 64));
        Assert.Throws<ArgumentException>(() => Utilities.ArbitrarySystemToLong("1-2", 10));
        Assert.Throws<ArgumentException>(() => Utilities.ArbitrarySystemToLong("1.2", 10));
        Assert.Throws<OverflowException>(() => long.MinValue.LongToLargestRadixSystem());
        Assert.Equal(0L, Utilities.LargestRadixToLong(null));
        // Case matters: 'a' is 36 and 'A' is 10.
        Assert.Equal(new[] { 36L, 10L }, new[] { Utilities.LargestRadixToLong("a"), Utilities.LargestRadixToLong("A") });
    }

    [Fact]
    public void RandomStringDrawsEveryDigit()
    {
        // With seed 1, 5000 draws must cover the whole alphabet: the sorted distinct characters
        // equal the sorted 63 digits.
        Utilities.InitRandomSeed(1);
        var text = Utilities.RandomString(5000);
        Assert.Equal(5000, text.Length);
        Assert.Equal(Digits.OrderBy(c => c), text.Distinct().OrderBy(c => c));
        // Length 0 gives an empty string and a negative length throws.
        Assert.Equal("", Utilities.RandomString(0));
        Assert.Throws<ArgumentOutOfRangeException>(() => Utilities.RandomString(-1));
    }

    /// <summary>
    /// Parsing ignores case and accepts numeric text even for values with no named member; on
    /// failure, including empty or null text, the out value is TextColor.Default.
    /// </summary>
    [Theory]
    [InlineData("gold", true, TextColor.Gold)]
    [InlineData("99", true, (TextColor)99)]
    [InlineData("Nope", false, TextColor.Default)]
    [InlineData("", false, TextColor.Default)]
    [InlineData(null, false, TextColor.Default)]
    public void TryParseEnumIgnoresCase(string text, bool ok, TextColor expected)
    {
        TextColor result;
        Assert.Equal(ok, Utilities.TryParse(text, out result));
        Assert.Equal(expected, result);
    }

    [Fact]
    public void GetRandomItemFollowsWeights()
    {
        // Weight 0 is never picked; "a" has weight 1 of 4, so about 1000 of the 4000 picks,
        // checked within 850..1150. All-zero weights or an empty list give null.
        Utilities.InitRandomSeed(3);
        var weights = new Dictionary<string, int> { { "a", 1 }, { "zero", 0 }, { "b", 3 } };
        var picks = Enumerable.Range(0, 4000).Select(i => Utilities.GetRandomItem(weights.Keys, k => weights[k])).ToList();

        Assert.DoesNotContain("zero", picks);
        Assert.InRange(picks.Count(p => p == "a"), 850, 1150);
        Assert.Null(Utilities.GetRandomItem(new[] { "x", "y" }, k => 0));
        Assert.Null(Utilities.GetRandomItem(new string[0], k => 1));
    }

    /// <summary>
    /// The split is at the last dot anywhere in the path, even before a separator, so "a.b/c" gives
    /// "a" and ".b/c"; a trailing dot is the extension, no dot gives an empty one, and null gives
    /// two empty strings.
    /// </summary>
    [Theory]
    [InlineData("file.tar.gz", "file.tar", ".gz")]
    [InlineData("a.b/c", "a", ".b/c")]
    [InlineData("name.", "name", ".")]
    [InlineData("noext", "noext", "")]
    [InlineData(null, "", "")]
    public void ExtensionHelpersUseTheLastDot(string path, string withoutExtension, string extension)
    {
        Assert.Equal(withoutExtension, path.RemoveExtension());
        Assert.Equal(extension, path.FileExtension());
    }

    /// <summary>
    /// What follows "/district/" is returned; "districts" doesn't match as that folder, so the path
    /// comes back unchanged, and null gives an empty string.
    /// </summary>
    [Theory]
    [InlineData("/assets/district/studios/x.png", "district", "studios/x.png")]
    [InlineData("/assets/districts/x.png", "district", "/assets/districts/x.png")]
    [InlineData(null, "district", "")]
    public void ExtractRelativePathStartsAfterTheFolder(string path, string folder, string expected)
    {
        Assert.Equal(expected, path.ExtractRelativePath(folder));
    }

    [Fact]
    public void DataFolders()
    {
        // The root is the ApplicationData folder; the data folder is a base ending in a separator
        // with the name appended, so an empty name gives the base itself.
        char sep = Path.DirectorySeparatorChar;
        string root = Utilities.GetDefaultApplicationRootDataFolder();
        Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), root);
#pragma warning disable 618
        string logs = Utilities.GetApplicationDataFolder("Logs");
        string bare = Utilities.GetApplicationDataFolder("");
#pragma warning restore 618
        Assert.StartsWith(root + sep, logs);
        Assert.Equal(bare + "Logs", logs);
        Assert.Equal(sep, bare[bare.Length - 1]);

        string pictures = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
        // GetScreenshotFolder creates a folder under Pictures, which can create Pictures too; if
        // Pictures was missing before, finally deletes it again. A second call must return the
        // same path.
        bool hadPictures = Directory.Exists(pictures);
        string shots = Utilities.GetScreenshotFolder();
        try {
            Assert.Equal(pictures, Path.GetDirectoryName(shots));
            Assert.True(Directory.Exists(shots));
            Assert.Equal(shots, Utilities.GetScreenshotFolder());
        } finally {
            if (!hadPictures)
                Directory.Delete(pictures, true);
        }
    }

    /// <summary>
    /// Bits follow IEEE 754 half precision: 0x3C00 is 1, 0xC000 is -2, 0.1 rounds to 0x2E66, which
    /// is 0.0999755859375, and 70000 exceeds the half maximum 65504 and becomes infinity, 0x7C00.
    /// </summary>
    [Theory]
    [InlineData(1f, (ushort)0x3C00, 1f)]
    [InlineData(-2f, (ushort)0xC000, -2f)]
    [InlineData(0.1f, (ushort)0x2E66, 0.0999755859375f)]
    [InlineData(1000.2f, (ushort)0x63D0, 1000f)]
    [InlineData(70000f, (ushort)0x7C00, float.PositiveInfinity)]
    public void HalfFloatsRoundTrip(float number, ushort bits, float back)
    {
        Assert.Equal(bits, number.ToHalfFloat());
        // ToFullFloat takes the bit pattern converted to a float value, for example 15360 for 1.
        Assert.Equal(back, ((float)number.ToHalfFloat()).ToFullFloat());
    }

    // Job 25

    [Fact]
    public void BuildAndVersionString()
    {
        var go = Make("Build");
        var label = Make("Label", go).AddComponent<UILabel>();
        // Only the first BuildLabelUI gets a label; the second has none, and the empty errors list
        // shows that running it after the engine step logs no error.
        go.AddComponent<BuildLabelUI>().buildLabel = label;
        go.AddComponent<BuildLabelUI>();
        EngineHost.Step(0.1f);

        // Expected tail: platform, pointer width in bits (8 bytes give 64), the version number
        // matching Description "0.121", and today's date as MM.dd.yy.
        string expected = "." + GameVersion.Platform + "." + (IntPtr.Size * 8) + ".121.Date." + DateTime.Now.ToString("MM.dd.yy");
        // The label must equal both the static LabelText and the full version string.
        Assert.Equal(BuildLabelUI.LabelText, label.text);
        Assert.EndsWith(expected, label.text);
        Assert.Equal(GameVersion.GetFullVersionString(), label.text);
        Assert.Equal("0.121", GameVersion.Description);
        Assert.Empty(errors);
    }
}
