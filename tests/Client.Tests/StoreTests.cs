/*
 * Tests MongoDatabase as a document store kept in PlayerPrefs, where each collection has an index
 * key holding a JSON array of ids and each document a content key under its id. Tests save through
 * one MongoDatabase and read through fresh ones to show the data comes back from PlayerPrefs,
 * export and import XML, and plant unreadable index and content strings by hand. NewName gives
 * each test its own collection, and Dispose empties those collections and deletes their index
 * keys. Every log message is recorded so tests can count what a load logs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using MongoDB.Bson;
using MongoDB.Driver;
using Quavolia.Common.Network;
using UnityEngine;
using Xunit;

// Job 33: the offline document store kept in PlayerPrefs.
public class StoreTests : IDisposable
{
    /// <summary>
    /// Test document stored as JSON with Text under "text" and Count under "n"; FromJSON fills this
    /// instance and returns it.
    /// </summary>
    public class Note : IDocument
    {
        public ObjectId Id { get; set; }
        public string Text;
        public int Count;

        public JSONPropertyBag ToJSON() { return new JSONPropertyBag { { "text", Text }, { "n", Count } }; }

        public IDocument FromJSON(JSONPropertyBag Bag)
        {
            Text = Bag.GetValueAsString("text");
            // When "n" holds something else, such as a nested bag, this read fails, and the store
            // then reports the document as not found.
            Count = Bag.GetValueAsInt32("n");
            return this;
        }
    }

    /// <summary>
    /// All log messages of any LogType; tests clear it just before the step they measure.
    /// </summary>
    private readonly List<string> m_logs = new List<string>();
    private readonly List<string> m_collections = new List<string>();

    public StoreTests()
    {
        Application.logMessageReceived += OnLog;
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        foreach (var name in m_collections)
        {
            new MongoDatabase().GetCollection(name).RemoveAll();
            // The index key is deleted separately because RemoveAll leaves it holding "[]".
            PlayerPrefs.DeleteKey(IndexKey(name));
        }
    }

    private void OnLog(string condition, string stackTrace, LogType type) { m_logs.Add(condition); }

    private string NewName()
    {
        // The "N" format gives the Guid without dashes, so each test's collection and keys are its
        // own.
        var name = "Note" + Guid.NewGuid().ToString("N");
        m_collections.Add(name);
        return name;
    }

    private static string IndexKey(string name) { return "DbObject." + name + "/Index"; }

    private static string ContentKey(string name, string id) { return "DbObject." + name + "/Content/" + id; }

    [Fact]
    public void OfflineDocumentStoreOverPlayerPrefs()
    {
        var name = NewName();
        var notes = new MongoDatabase().GetCollection<Note>(name);
        var first = new Note { Text = "first" };
        notes.Save(first);
        notes.Save(new Note { Text = "second" });
        // Save gives a new id to a document whose Id is empty.
        Assert.NotEqual(ObjectId.Empty, first.Id);

        // A fresh database has none of the first one's memory, so these reads come from
        // PlayerPrefs.
        var reopened = new MongoDatabase();
        Assert.Equal(new[] { "first", "second" }, reopened.GetCollection<Note>(name).FindAllAs<Note>().Select(n => n.Text).OrderBy(t => t));

        var xml = new XmlDocument();
        // The export is taken before removal so the documents can be restored from it below.
        reopened.SerializeToXml((XmlElement)xml.AppendChild(xml.CreateElement("db")));
        Assert.Equal(2, reopened.GetCollection(name).RemoveAll().DocumentsAffected);
        Assert.Empty(new MongoDatabase().GetCollection(name).Documents);

        new MongoDatabase().DeserializeFromXml(xml.DocumentElement);
        // A third instance finds "first" under its original id, so the import wrote it back to
        // PlayerPrefs.
        Assert.Equal("first", new MongoDatabase().GetCollection<Note>(name).FindOneById(first.Id).Text);
    }

    [Fact]
    public void IndexIsRewrittenOnEveryChangeOfTheKeySet()
    {
        var name = NewName();
        var notes = new MongoDatabase().GetCollection<Note>(name);
        var a = new Note { Text = "a" };
        // b arrives with its own id, which Save keeps; a and c get ids when saved.
        var b = new Note { Id = ObjectId.GenerateNewId(), Text = "b" };
        var c = new Note { Text = "c" };
        notes.Save(a);
        notes.Save(b);
        notes.Save(c);
        Assert.Equal(3, new MongoDatabase().GetCollection(name).Documents.Count);

        b.Text = "b2";
        // Saving an existing id replaces its content without adding an index entry.
        notes.Save(b);
        Assert.Equal("b2", new MongoDatabase().GetCollection<Note>(name).FindOneById(b.Id).Text);

        // Removing the same id twice yields 1 then 0; afterwards the content key reads as "", the
        // PlayerPrefs default for a missing key.
        Assert.Equal(1, notes.Remove(a.Id).DocumentsAffected + notes.Remove(a.Id).DocumentsAffected);
        Assert.Equal("", PlayerPrefs.GetString(ContentKey(name, a.Id.Id)));
        Assert.Equal(new[] { b.Id, c.Id }.OrderBy(i => i.Id), new MongoDatabase().GetCollection(name).Documents.Keys.OrderBy(i => i.Id));

        // Of the three ids only c is still stored: a is already gone and the new id was never
        // saved, so 1 is affected.
        Assert.Equal(1, notes.Remove(new[] { c.Id, a.Id, ObjectId.GenerateNewId() }).DocumentsAffected);
        Assert.Equal(new[] { b.Id }, new MongoDatabase().GetCollection(name).Documents.Keys);

        // An import overwrites an existing id and rewrites the index even with no records.
        var xml = new XmlDocument();
        xml.LoadXml("<c><records><record Id=\"" + b.Id + "\">{\"text\":\"imported\"}</record></records></c>");
        notes.DeserializeFromXml(xml.DocumentElement);
        Assert.Equal("imported", new MongoDatabase().GetCollection<Note>(name).FindOneById(b.Id).Text);
        notes.RemoveAll();
        Assert.Equal("[]", PlayerPrefs.GetString(IndexKey(name)));
        // After the index is set to junk, importing an element without records still rewrites it
        // as "[]".
        PlayerPrefs.SetString(IndexKey(name), "junk");
        xml.LoadXml("<c/>");
        notes.DeserializeFromXml(xml.DocumentElement);
        Assert.Equal("[]", PlayerPrefs.GetString(IndexKey(name)));
    }

    [Theory]
    [InlineData("junk", 0)]
    [InlineData("{\"a\":1}", 1)]
    [InlineData("[1]", 1)]
    [InlineData("", 0)]
    public void UnreadableIndexGivesAnEmptyCollection(string index, int exceptionsLogged)
    {
        // Unreadable indexes give an empty collection even though a content key exists; "junk" and
        // "" log nothing, while valid JSON of the wrong shape logs one message.
        var name = NewName();
        var id = ObjectId.GenerateNewId();
        PlayerPrefs.SetString(ContentKey(name, id.Id), "{\"text\":\"orphan\"}");
        PlayerPrefs.SetString(IndexKey(name), index);
        // Cleared after setup so only messages from the load are counted.
        m_logs.Clear();
        Assert.Empty(new MongoDatabase().GetCollection(name).Documents);
        Assert.Equal(exceptionsLogged, m_logs.Count);
        PlayerPrefs.DeleteKey(ContentKey(name, id.Id));
    }

    [Fact]
    public void UnreadableDocumentsAreSkipped()
    {
        var name = NewName();
        string good = ObjectId.GenerateNewId().Id, bad = ObjectId.GenerateNewId().Id, empty = ObjectId.GenerateNewId().Id;
        // Three ids are indexed: good holds a JSON object, bad a JSON array, and empty has no
        // content key.
        PlayerPrefs.SetString(IndexKey(name), MiniJSON.jsonEncode(new[] { good, bad, empty }));
        PlayerPrefs.SetString(ContentKey(name, good), "{\"text\":\"ok\"}");
        PlayerPrefs.SetString(ContentKey(name, bad), "[1,2]");
        m_logs.Clear();
        var collection = new MongoDatabase().GetCollection<Note>(name);
        Assert.Equal(new[] { new ObjectId(good) }, collection.Documents.Keys);
        // Only good loads, and one message is logged for the two skipped ids.
        Assert.Single(m_logs);

        // A document whose JSON the type cannot read is reported as not found.
        collection.Documents[new ObjectId(bad)] = new JSONPropertyBag { { "n", new JSONPropertyBag() } };
        m_logs.Clear();
        Assert.Null(collection.FindOneById(new ObjectId(bad)));
        Assert.Single(m_logs);
        PlayerPrefs.DeleteKey(ContentKey(name, bad));
    }

    [Fact]
    public void TypedAccessChecksTheCollectionName()
    {
        var name = NewName();
        var database = new MongoDatabase();
        // This collection's name is not "Note", so typed reads and saves for Note throw
        // ArgumentException.
        var untyped = database.GetCollection(name);
        var found = untyped.FindAllAs(typeof(Note));
        // The exception comes when the result is enumerated, not when FindAllAs is called.
        Assert.Throws<ArgumentException>(() => found.ToList());
        Assert.Throws<ArgumentException>(() => untyped.Save(typeof(Note), new Note()));

        var notes = database.GetCollection("Note");
        // The fixed name "Note" is registered for cleanup like the generated ones.
        m_collections.Add("Note");
        // Even under the matching name, a value that is not an IDocument is rejected.
        Assert.Throws<ArgumentException>(() => notes.Save(typeof(Note), "not a document"));
        notes.Save(typeof(Note), new Note { Text = "x" });
        Assert.Equal("x", ((Note)database.GetCollection("Note").FindAllAs(typeof(Note)).Single()).Text);
        Assert.Single(database.GetCollection<Note>("Note").Documents);

        // Empty collections are left out of the export.
        var xml = new XmlDocument();
        database.SerializeToXml((XmlElement)xml.AppendChild(xml.CreateElement("db")));
        // Only "Note" is exported, because the generated collection was never filled.
        Assert.Equal(1, xml.SelectNodes("db/collections/collection").Count);
    }
}
