using System;
using System.Collections;
using System.Globalization;
using System.Threading;
using System.Xml;
using MongoDB.Bson;
using Quavolia.Common.Network;
using Quavolia.Common.Serialization;
using Quavolia.SotA.Operations;
using ShroudDatabase;
using Xunit;

// Jobs 30-32: the JSON property bag with its domain readers, the id and record types, the XML helpers.
public class DataTests
{
    const string Hex24 = "0123456789abcdef01234567";

    [Fact]
    public void JsonPropertyBagAndDomainReaders()
    {
        var user = MongoObjectId.GenerateNewId();
        var seller = new CharName { CharacterId = user, FirstName = "Ann", LastName = "Lee", Gender = CharacterGender.Female };
        var plot = new PlotRef(new SceneId("Town", "Night"), new PlotId("p7"), user);
        var bag = new JSONPropertyBag
        {
            { "name", "Ann \"A\"" }, { "count", 3 }, { "on", true }, { "initial", 'Z' },
            { "plot", plot },
            { "inv", new InventoryId(Hex24) },
            { "shelf", new VendorShelfItem { Id = user, Item = new JSONPropertyBag { { "n", 2 } }, Price = 90, ListingCharName = seller, TimeRemaining = new TimeSpan(1, 2, 3) } },
            { "sold", new VendorSoldItem { VendorId = 4, SceneId = new SceneId("Town"), Proceeds = 80, BuyerName = "Bo", Kind = VendorSoldItem.eKind.Refund } },
            { "stat", new UserStat { Id = UserStatId.NpcKills, Value = 12 } },
            { "wares", new[] { new MerchantShelfItem { Id = 12, Archetype = "sword", PurchasePrice = 100, BasePurchasePrice = 120, Quantity = 3, HitPoints = 50 } } },
            { "buy", new MerchantTransactionItem { TransactionType = MerchantTransactionType.Purchase, MerchantItemId = 42, Price = 100, Quantity = 2 } },
        };

        var back = (JSONPropertyBag)MiniJSON.jsonDecode(MiniJSON.jsonEncode(bag));

        Assert.Equal("Ann \"A\"", back.GetValueAsString("name"));
        Assert.Equal(3, back.GetValueAsInt32("count"));
        Assert.True(back.GetValueAsBoolean("on"));
        Assert.Equal('Z', back.GetValueAsChar("initial"));
        Assert.True(back.GetValueAsPlotRef("plot") == plot);
        Assert.Equal(new InventoryId(Hex24), back.GetValueAsInventoryId("inv"));
        var shelf = back.GetValueAsVendorShelfItem("shelf");
        Assert.Equal(seller, shelf.ListingCharName);
        Assert.Equal(new TimeSpan(1, 2, 3), shelf.TimeRemaining);
        Assert.Equal(2, shelf.Item.GetValueAsInt32("n"));
        var sold = back.GetValueAsVendorSoldItem("sold");
        Assert.Equal(VendorSoldItem.eKind.Refund, sold.Kind);
        Assert.True(sold.SceneId == new SceneId("Town"));
        Assert.Equal(new UserStat { Id = UserStatId.NpcKills, Value = 12 }, back.GetValueAsUserStat("stat"));
        Assert.Equal(50, back.GetValueAsMerchantShelfItemArray("wares")[0].HitPoints);
        Assert.Equal(42, back.GetValueAsMerchantTransactionItem("buy").MerchantItemId);
    }

    [Theory]
    [InlineData("")]
    [InlineData("   ")]
    [InlineData("[1,]")]
    [InlineData("{\"a\":1,}")]
    [InlineData("{\"a\" 1}")]
    [InlineData("{a:1}")]
    [InlineData("\"abc")]
    [InlineData("\"\\u12\"")]
    [InlineData("\"\\q\"")]
    [InlineData("tru")]
    [InlineData("[truex]")]
    [InlineData("1-2")]
    [InlineData("e")]
    [InlineData("[1] x")]
    public void MiniJsonGivesNullForMalformedText(string text)
    {
        Assert.Null(MiniJSON.jsonDecode(text));
    }

    [Fact]
    public void MiniJsonNumbersStringsAndBuffer()
    {
        var list = (ArrayList)MiniJSON.jsonDecode(" [ -1.5e2 , 0, 12345678901, \"\\u00e9\\n\", null, {\"k\":1,\"k\":2} ] ");
        Assert.Equal(-150.0, list[0]);
        Assert.IsType<double>(list[1]);
        Assert.Equal(12345678901.0, list[2]);
        Assert.Equal("\u00e9\n", list[3]);
        Assert.Null(list[4]);
        Assert.Equal(2, ((JSONPropertyBag)list[5]).GetValueAsInt32("k"));

        WithCulture("de-DE", () =>
        {
            Assert.Equal("[9223372036854775807,0.1,1.5,1,\"\\u0001\",120]",
                MiniJSON.jsonEncode(new object[] { long.MaxValue, 0.1f, 1.5, MerchantTransactionType.Purchase, "\u0001", 'x' }));
            Assert.Equal(0.1f, new JSONPropertyBag("{\"f\":0.1}").GetValueAsSingle("f"));
            Assert.Equal(2.5, new JSONPropertyBag { { "s", "2.5" } }.GetValueAsNumber("s"));
        });

        var buffer = new char[4];
        int length;
        Assert.False(MiniJSON.jsonEncode("long text", buffer, out length));
        Assert.Equal(0, length);
        Assert.True(MiniJSON.jsonEncode(12, buffer, out length));
        Assert.Equal("12", new string(buffer, 0, length));
    }

    [Fact]
    public void BagTellsNullFromMissing()
    {
        var bag = new JSONPropertyBag("{\"n\":null}");
        string s; double d; IList l; int? i; JSONPropertyBag b; DataBuffer db; PlotRef p;
        Assert.True(bag.TryGetValueAsString("n", out s) && !bag.TryGetValueAsString("m", out s));
        Assert.False(bag.TryGetValueAsNumber("n", out d));
        Assert.Equal(0, bag.GetValueAsNumber("n"));
        Assert.True(bag.TryGetValueAsList("n", out l) && !bag.TryGetValueAsList("m", out l));
        Assert.True(bag.TryGetValueAsNullableInt32("n", out i) && i == null && !bag.TryGetValueAsNullableInt32("m", out i));
        Assert.True(bag.TryGetValueAsJSONPropertyBag("n", out b));
        Assert.True(bag.TryGetValueAsDataBuffer("n", out db) && !bag.TryGetValueAsDataBuffer("m", out db));
        Assert.False(bag.TryGetValueAsPlotRef("n", out p));
    }

    [Fact]
    public void BagConversionsFollowTheirRules()
    {
        var bag = new JSONPropertyBag
        {
            { "s42", "42" }, { "s42.9", "42.9" }, { "d42.9", 42.9 }, { "f3.5", 3.5f }, { "i", 7 }, { "A", "A" }, { "d65", 65.0 },
            { "True", "True" }, { "one", 1.0 },
            { "date", "2020-01-01T10:00:00+02:00" }, { "baddate", "no date" },
            { "enum1.7", 1.7 }, { "enumBad", "Bogus" },
            { "bytes", new ArrayList { 1.0, 7.9, null } }, { "bag", "{\"x\":1}" },
        };
        int n; byte by; char c; bool flag; DateTime t;
        Assert.True(bag.TryGetValueAsInt32("s42", out n) && n == 42);
        Assert.False(bag.TryGetValueAsInt32("s42.9", out n));
        Assert.Equal(42, bag.GetValueAsInt32("d42.9"));
        Assert.Equal(4, bag.GetValueAsInt32("f3.5"));
        Assert.False(bag.TryGetValueAsByte("i", out by));
        Assert.False(bag.TryGetValueAsChar("A", out c));
        Assert.Equal('A', bag.GetValueAsChar("d65"));
        Assert.True(bag.TryGetValueAsBoolean("True", out flag) && flag);
        Assert.False(bag.TryGetValueAsBoolean("one", out flag));
        t = bag.GetValueAsDateTime("date");
        Assert.True(t == new DateTime(2020, 1, 1, 8, 0, 0) && t.Kind == DateTimeKind.Utc);
        Assert.True(bag.TryGetValueAsDateTime("baddate", out t) && t == default(DateTime));
        Assert.Equal(MerchantTransactionType.Purchase, bag.GetValueAsEnum<MerchantTransactionType>("enum1.7"));
        Assert.Equal(MerchantTransactionType.Refund, bag.GetValueAsEnum<MerchantTransactionType>("enumBad"));
        Assert.Equal(new byte[] { 1, 7, 0 }, bag.GetValueAsByteArray("bytes"));
        Assert.Equal(1, bag.GetValueAsJSONPropertyBag("bag").GetValueAsInt32("x"));
        Assert.ThrowsAny<SystemException>(() => bag.GetValueAsArray<int>("bytes"));
    }

    [Fact]
    public void BagCopiesMergesAndShares()
    {
        var bag = new JSONPropertyBag("{\"a\":{\"x\":1,\"y\":2,\"deep\":{\"p\":1,\"q\":2}},\"b\":5}");
        var inner = bag.GetValueAsJSONPropertyBag("a");
        inner["x"] = 99;
        Assert.Equal(1, ((JSONPropertyBag)bag["a"]).GetValueAsInt32("x"));

        var deep = JSONPropertyBag.DeepClone(bag);
        var shallow = bag.Clone();
        bag.SetPropertiesWithDepth2(new JSONPropertyBag("{\"a\":{\"y\":null,\"z\":3,\"deep\":{\"q\":4}},\"b\":null,\"c\":6}"));
        var a = (JSONPropertyBag)bag["a"];
        Assert.True(a.Count == 3 && !a.ContainsKey("y") && !((JSONPropertyBag)a["deep"]).ContainsKey("p"));
        Assert.True(!bag.ContainsKey("b") && bag.ContainsKey("c"));
        Assert.Equal(3, ((JSONPropertyBag)shallow["a"]).GetValueAsInt32("z"));
        Assert.True(((JSONPropertyBag)deep["a"]).ContainsKey("y"));
        Assert.Throws<ArgumentException>(() => bag.SetPropertiesWithDepth2(bag));

        bag.UnsetProperty("a.deep.q");
        bag.UnsetProperty("missing.x");
        Assert.Empty((JSONPropertyBag)a["deep"]);

        System.Collections.Generic.Dictionary<string, object> dict = bag;
        dict["d"] = 1;
        Assert.True(bag.ContainsKey("d"));
        Assert.Empty((JSONPropertyBag)(string)null);
        Assert.Throws<ArgumentNullException>(() => new JSONPropertyBag((string)null));

        var buffer = new DataBuffer(new System.Collections.Generic.List<byte> { 1, 2, 3 });
        var holder = new JSONPropertyBag { { "buf", buffer } };
        Assert.NotSame(buffer, holder.GetValueAsDataBuffer("buf"));
        holder.OPT_NoCopyDataBuffer = true;
        Assert.Same(buffer, holder.GetValueAsDataBuffer("buf"));
        Assert.Equal(new byte[] { 1, 2, 3 }, new JSONPropertyBag(holder.ToString()).GetValueAsByteArray("buf"));
    }

    [Fact]
    public void DomainReadersBranches()
    {
        var bag = new JSONPropertyBag
        {
            { "cn3", Hex24 + ",Ann,Lee" }, { "cn2", "a,b" }, { "cnc", new CharNameClass(Hex24 + ",Bo,Wu,1") },
            { "emptyPlot", "" }, { "plots", new ArrayList { "", "p1", 5 } },
            { "scene", "a/b/c" }, { "sceneTrail", "a/" }, { "sceneLead", "/b" },
            { "ids", new ArrayList { Hex24, null, 5 } },
            { "refund", "0,bad,5,1" }, { "purchaseBad", "1,x,5,1" }, { "shelfBad", "12,sword,100,120,3,x" }, { "statBad", "{oops" },
        };
        CharName cn;
        Assert.True(bag.TryGetValueAsCharName("cn3", out cn) && cn.Gender == CharacterGender.Male && cn.LastName == "Lee");
        Assert.False(bag.TryGetValueAsCharName("cn2", out cn));
        Assert.Equal(CharacterGender.Female, bag.GetValueAsCharName("cnc").Gender);

        Assert.True(bag.GetValueAsPlotId("emptyPlot") == PlotId.Empty);
        Assert.Equal(new[] { PlotId.Empty, new PlotId("p1"), PlotId.Empty }, bag.GetValueAsPlotIdArray("plots"));
        Assert.Equal(PlotId.Empty, bag.GetValueAsNullablePlotId("emptyPlot").Value);

        Assert.Equal("b/c", bag.GetValueAsSceneId("scene").Scenario);
        Assert.True(bag.GetValueAsSceneId("sceneTrail") == new SceneId("a"));
        Assert.Throws<ArgumentNullException>(() => bag.GetValueAsSceneId("sceneLead"));

        Assert.Equal(new MongoObjectId?[] { new MongoObjectId(Hex24), null, null }, bag.GetValueAsNullableMongoObjectIdArray("ids"));

        MerchantTransactionItem item;
        Assert.True(bag.TryGetValueAsMerchantTransactionItem("refund", out item) && item.PlayerItem == null && item.Price == 5);
        Assert.False(bag.TryGetValueAsMerchantTransactionItem("purchaseBad", out item));
        Assert.Equal(0, item.Price);
        MerchantShelfItem shelf;
        Assert.False(bag.TryGetValueAsMerchantShelfItem("shelfBad", out shelf));
        Assert.Null(shelf.Archetype);
        UserStat stat;
        Assert.True(bag.TryGetValueAsUserStat("statBad", out stat) && stat.Equals(default(UserStat)));
    }

    [Fact]
    public void IdAndRecordTypesWithTheirTextForms()
    {
        var id = MongoObjectId.GenerateNewId();
        Assert.Matches("^[0-9a-f]{24}$", id.Id);
        Assert.InRange(DateTimeOffset.UtcNow.ToUnixTimeSeconds() - Convert.ToInt64(id.Id.Substring(0, 8), 16), 0, 5);
        Assert.Equal(id.Id, ((ObjectId)id).Id);
        Assert.False(((ObjectId)id).Equals(null) || ((ObjectId)id).Equals(id.Id));

        var plot = new PlotRef(SceneId.Parse("Town/Night"), PlotId.Parse("p7"), id);
        Assert.Equal(plot, PlotRefExt.Parse(plot.ToString()));

        var name = new CharName { CharacterId = id, FirstName = "Ann", LastName = "Lee", Gender = CharacterGender.Female };
        Assert.Equal(id + ",Ann,Lee,1", ((CharNameClass)name).Id);
        Assert.Equal(name, (CharName)(CharNameClass)name);
        Assert.True(name.FullName == "Ann Lee");

        var refund = new MerchantTransactionItem
        {
            TransactionType = MerchantTransactionType.Refund, Price = 100, Quantity = 1,
            PlayerItem = new MerchantTransactionItem.RefundItem { ItemId = new InventoryId(Hex24), BagId = id },
        };
        Assert.Equal("0," + Hex24 + "/" + id + ",100,1", MiniJSON.jsonDecode(MiniJSON.jsonEncode(refund)));
        Assert.Equal("\"12,sword,0,0,3,0\"", MiniJSON.jsonEncode(new MerchantShelfItem { Id = 12, Archetype = "sword", Quantity = 3 }));
        Assert.True(GuildUserPermissions.Officer.IsOfficer() && CharacterTitle.BaronFounder.IsFounder() && !CharacterTitle.Knight.IsFounder());
    }

    [Fact]
    public void GeneratedIdsCountUpOnOneMachine()
    {
        foreach (var next in new Func<string>[] { () => MongoObjectId.GenerateNewId().Id, () => InventoryId.GenerateNewId().Id })
        {
            string a = next(), b = next();
            Assert.Equal(a.Substring(8, 8), b.Substring(8, 8));
            Assert.Equal(Convert.ToUInt32(a.Substring(16), 16) + 1, Convert.ToUInt32(b.Substring(16), 16));
        }
        Assert.True(default(MongoObjectId) == MongoObjectId.Empty && default(ObjectId) == ObjectId.Empty);

        // Two threads at once still get distinct, whole ids.
        var ids = new System.Collections.Concurrent.ConcurrentBag<string>();
        ThreadStart many = () => { for (int i = 0; i < 20000; i++) ids.Add(InventoryId.GenerateNewId().Id); };
        var other = new Thread(many);
        other.Start();
        many();
        other.Join();
        Assert.Equal(40000, new System.Collections.Generic.HashSet<string>(ids).Count);
    }

    [Theory]
    [InlineData("  Ann   Lee Smith ", "Ann", "Lee Smith", "Ann Lee Smith")]
    [InlineData("Ann", "Ann", "", "Ann")]
    [InlineData(null, null, null, "")]
    public void FullNameSplitsAtTheFirstSpace(string text, string first, string last, string shown)
    {
        var name = new FullName(text);
        Assert.Equal(first, name.FirstName);
        Assert.Equal(last, name.LastName);
        Assert.Equal(shown, name.ToString());
    }

    [Fact]
    public void ClassFormsMapEmptyToNull()
    {
        Assert.Null((SceneIdClass)SceneId.Empty);
        Assert.True((SceneId)new SceneIdClass("") == SceneId.Empty);
        Assert.Equal("a/b", ((SceneIdClass)new SceneId("a", "b")).Id);
        Assert.Null((PlotIdClass)PlotId.Empty);
        Assert.True((PlotId)(PlotIdClass)null == PlotId.Empty);
        Assert.Equal(CharName.Empty, (CharName)new CharNameClass(null));
        Assert.True(new CharNameClass(null) == null);
        Assert.Null(PlotRefExt.Parse(""));
        Assert.Equal("", SceneId.Empty.ToString());
        var plot = new PlotRef(new SceneId("a"), new PlotId("p"), new MongoObjectId(Hex24));
        Assert.False(plot == new PlotRef(plot.SceneId, plot.PlotId, MongoObjectId.Empty) || plot == null);
    }

    [Theory]
    [InlineData(MerchantTransactionType.Purchase, "1,42,100,2")]
    [InlineData(MerchantTransactionType.Refund, "0,000000000000000000000000/000000000000000000000000,100,2")]
    [InlineData((MerchantTransactionType)7, "7,,100,2")]
    public void MerchantTransactionItemText(MerchantTransactionType type, string text)
    {
        IJSONSerializeHelper item = new MerchantTransactionItem { TransactionType = type, MerchantItemId = 42, Price = 100, Quantity = 2 };
        Assert.Equal(text, item.CreateJSONSerializableObject());
    }

    [Theory]
    [InlineData(GuildUserPermissions.None, false, false, false)]
    [InlineData(GuildUserPermissions.Officer, true, false, true)]
    [InlineData(GuildUserPermissions.Leader, false, true, true)]
    [InlineData(GuildUserPermissions.InitiateWar, false, true, true)]
    public void GuildPermissions(GuildUserPermissions permissions, bool officer, bool leader, bool officerOrLeader)
    {
        Assert.Equal(officer, permissions.IsOfficer());
        Assert.Equal(leader, permissions.IsLeader());
        Assert.Equal(officerOrLeader, permissions.IsOfficerOrLeader());
    }

    [Fact]
    public void XmlSerializationHelpers()
    {
        var doc = new XmlDocument();
        var root = doc.AppendChild(doc.CreateElement("root"));
        var ints = (XmlElement)root.AppendChild(doc.CreateElement("ints"));
        ints.SerializeInt32ArrayToXml(new[] { 3, 1, 2 }, null);
        var dates = (XmlElement)root.AppendChild(doc.CreateElement("dates"));
        var when = new DateTime(2020, 5, 6, 7, 8, 9, DateTimeKind.Utc);
        dates.SerializeDateTimeArrayToXml(new[] { when }, "d");
        var scene = (XmlElement)root.AppendChild(doc.CreateElement("scene"));
        scene.SerializeSceneIdToXml(new SceneId("Town", "Night"));

        var read = new XmlDocument();
        read.LoadXml(doc.OuterXml);
        var r = read.DocumentElement;
        Assert.Equal(new[] { 3, 1, 2 }, r["ints"].DeserializeInt32ArrayFromXml(null));
        var readWhen = r["dates"].DeserializeDateTimeArrayFromXml("d")[0];
        Assert.True(readWhen == when && readWhen.Kind == DateTimeKind.Utc);
        Assert.True(r["scene"].DeserializeSceneIdFromXml() == new SceneId("Town", "Night"));
    }

    [Fact]
    public void XmlArraysKeepTheirGaps()
    {
        var doc = new XmlDocument();
        var strings = doc.CreateElement("s");
        strings.SerializeStringArrayToXml(new[] { "a", null, "c" }, null);
        Assert.Equal(new[] { "a", null, "c" }, strings.DeserializeStringArrayFromXml(null));

        var nullable = doc.CreateElement("n");
        nullable.SerializeNullableInt32ArrayToXml(new int?[] { null, 5 }, null);
        Assert.Equal(new int?[] { null, 5 }, nullable.DeserializeNullableInt32ArrayFromXml(null));

        // Trailing gaps are trimmed.
        var trailing = doc.CreateElement("t");
        trailing.SerializeStringArrayToXml(new[] { "a", null, null }, null);
        Assert.Equal(new[] { "a" }, trailing.DeserializeStringArrayFromXml(null));

        // Unordered mode reads in document order and ignores the index.
        var unordered = doc.CreateElement("u");
        unordered.InnerXml = "<val _index_=\"1\">2</val><val _index_=\"0\">1</val>";
        Assert.Equal(new[] { 2, 1 }, unordered.DeserializeArrayFromXml<int>(null, XmlSerializationExt.DeserializeInt32FromXml, false));
        Assert.Equal(new[] { 1, 2 }, unordered.DeserializeInt32ArrayFromXml(null));
        Assert.Null(((XmlNode)null).DeserializeInt32ArrayFromXml(null));
    }

    [Fact]
    public void XmlReadersFallBackToDefaults()
    {
        var doc = new XmlDocument();
        var e = doc.CreateElement("e");
        e.InnerText = "junk";
        Assert.Equal(0, e.DeserializeInt32FromXml());
        Assert.Equal(Guid.Empty, e.DeserializeGuidFromXml());
        Assert.Equal(MerchantTransactionType.Refund, e.DeserializeEnumFromXml<MerchantTransactionType>());
        Assert.True(((XmlNode)null).DeserializeSceneIdFromXml() == SceneId.Empty);
        e.SerializeSceneIdToXml(SceneId.Empty);
        Assert.Equal("", e.InnerText);
        Assert.True(e.DeserializeSceneIdFromXml() == SceneId.Empty);

        WithCulture("de-DE", () =>
        {
            e.SerializeSingleToXml(1.5f);
            Assert.Equal("1.5", e.InnerText);
            Assert.Equal(1.5f, e.DeserializeSingleFromXml());
        });
    }

    private static void WithCulture(string name, Action action)
    {
        var culture = Thread.CurrentThread.CurrentCulture;
        Thread.CurrentThread.CurrentCulture = new CultureInfo(name);
        try { action(); }
        finally { Thread.CurrentThread.CurrentCulture = culture; }
    }
}
