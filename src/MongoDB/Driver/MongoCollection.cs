/*
 * Keeps named collections of JSON documents in memory, mirrors them to Unity PlayerPrefs, and can
 * export and import the whole set as XML. MongoDatabase caches one MongoCollection per name. Each
 * collection loads itself when it is constructed: it reads a JSON array of ids from its index key,
 * then reads one content key per id. Writes update the in-memory dictionary and PlayerPrefs
 * together, and the index key is rewritten whenever the set of ids changes.
 * MongoCollection<TDocument> shares the base collection's dictionary and turns stored JSON into
 * typed documents through IDocument.FromJSON.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Quavolia.Common.Network;
using Quavolia.Common.Serialization;
using UnityEngine;
using MongoDB.Bson;

namespace MongoDB.Driver
{
    /// <summary>
    /// Simple generic implementation of a "database", which is a named
    /// collection of similar documents ("collections")
    /// </summary>
    public class MongoDatabase
    {
        /// <summary>
        /// Cache of collections by name. GetCollection adds an entry on first request, so each name
        /// is loaded from PlayerPrefs only once per database instance.
        /// </summary>
        private readonly Dictionary<string, MongoCollection> collections = new Dictionary<string, MongoCollection>();

        /// <summary>
        /// Each call builds a new typed wrapper, but the wrapper shares the cached collection's
        /// document dictionary, so saves made through either one are seen by both.
        /// </summary>
        public MongoCollection<TDocument> GetCollection<TDocument>(string CollectionName) where TDocument : IDocument, new()
        {
            var mongoCollection = GetCollection(CollectionName);
            return new MongoCollection<TDocument>(mongoCollection);
        }

        public MongoCollection GetCollection(string CollectionName)
        {
            MongoCollection mongoCollection;
            if (!collections.TryGetValue(CollectionName, out mongoCollection))
            {
                mongoCollection = new MongoCollection(this, CollectionName);
                collections.Add(CollectionName, mongoCollection);
            }
            return mongoCollection;
        }

        #region Serialization

        //------------------------------------------------------------------------------
        public System.Xml.XmlElement SerializeToXml(System.Xml.XmlElement outerElem)
        {
            System.Xml.XmlDocument doc = outerElem.OwnerDocument;

            System.Xml.XmlElement documentCollection = doc.CreateElement("collections");
            outerElem.AppendChild(documentCollection);

            // Collections that were requested but hold no documents are left out of the XML.
            foreach (var collection in collections)
            {
                if (collection.Value.Documents.Count > 0)
                {
                    System.Xml.XmlElement xDocumentCollection = doc.CreateElement("collection");
                    xDocumentCollection.Attributes.Append(doc.CreateAttribute("name").SerializeStringToXml(collection.Key));
                    documentCollection.AppendChild(xDocumentCollection);
                    collection.Value.SerializeToXml(xDocumentCollection);
                }
            }

            return outerElem;
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// Deserialize instance from xml
        /// </summary>
        /// <param name="outerNode"></param>
        public void DeserializeFromXml(System.Xml.XmlNode outerNode)
        {
            // Each collection element is merged into the collection of the same name, which is
            // created and loaded from PlayerPrefs first if it was not cached; existing documents
            // with other ids are kept.
            System.Xml.XmlNodeList xDocumentCollections = outerNode.SelectNodes("collections/collection");
            for (int i = 0; i < xDocumentCollections.Count; i++)
            {
                System.Xml.XmlNode node = xDocumentCollections[i];
                string collectionName = node.Attributes["name"].DeserializeStringFromXml();
                MongoCollection collection = GetCollection(collectionName);
                collection.DeserializeFromXml(node);
            }
        }
        #endregion
    }

    /// <summary>
    /// implementation of a database collection where documents are conversible to/from JSON
    /// </summary>
    public class MongoCollection
    {
        protected readonly MongoDatabase database;
        protected readonly string collectionName;
        /// <summary>
        /// In-memory copy of the stored documents, keyed by id. The copy constructor passes this
        /// same instance on, so it is shared across wrappers.
        /// </summary>
        protected readonly Dictionary<ObjectId, JSONPropertyBag> documents;

        public MongoCollection(MongoDatabase Database, string CollectionName)
        {
            database = Database;
            collectionName = CollectionName;
            // The index must be read first because LoadDocuments reads content keys only for the
            // ids the index lists.
            var hashIndex = ReadIndex(CollectionName);
            documents = LoadDocuments(CollectionName, hashIndex);
        }

        public MongoCollection(MongoCollection Value)
        {
            this.database = Value.database;
            this.collectionName = Value.collectionName;
            this.documents = Value.documents;
        }

        public Dictionary<ObjectId, JSONPropertyBag> Documents
        {
            get { return documents; }
        }

        /// <summary>
        /// Builds the dictionary from the listed ids. An id whose content key is missing or empty
        /// is skipped, and a failure while loading one document is logged and skipped so the others
        /// still load.
        /// </summary>
        private static Dictionary<ObjectId, JSONPropertyBag> LoadDocuments(string CollectionName,
                                                                           HashSet<ObjectId> HashIndex)
        {
            var documents = new Dictionary<ObjectId, JSONPropertyBag>(HashIndex.Count);
            foreach (var hash in HashIndex)
            {
                try
                {
                    var str = PlayerPrefs.GetString(GetContentStorageKey(CollectionName, hash));
                    if (!string.IsNullOrEmpty(str))
                    {
                        var doc = new JSONPropertyBag(str);
                        documents.Add(hash, doc);
                    }
                }
                catch (Exception e)
                {
                    PortDebug.LogException(e);
                }
            }
            return documents;
        }

        /// <summary>
        /// For collection Player and id abc the key is DbObject.Player/Content/abc;
        /// ObjectId.ToString supplies the id text.
        /// </summary>
        private static string GetContentStorageKey(string CollectionName, ObjectId Id)
        {
            return string.Format("DbObject.{0}/Content/{1}", CollectionName, Id);
        }

        private static string GetIndexStorageKey(string CollectionName)
        {
            return string.Format("DbObject.{0}/Index", CollectionName);
        }

        /// <summary>
        /// Returns an empty set, never null, when the index key is missing or empty, decodes to
        /// null, or fails to parse; a parse failure is logged.
        /// </summary>
        protected static HashSet<ObjectId> ReadIndex(string CollectionName)
        {
            HashSet<ObjectId> documentIndex = null;
            try
            {
                var str = PlayerPrefs.GetString(GetIndexStorageKey(CollectionName));
                if (!string.IsNullOrEmpty(str))
                {
                    // The index is expected to be a JSON array of strings; any other element makes
                    // Cast throw while the HashSet is filled, which the catch below logs.
                    var list = (IEnumerable) MiniJSON.jsonDecode(str);
                    if (list != null)
                    {
                        documentIndex = new HashSet<ObjectId>(
                            list.Cast<string>().Select(s => new ObjectId(s))
                            );
                    }
                }
            }
            catch (Exception e)
            {
                PortDebug.LogException(e);
            }
            finally
            {
                if (documentIndex == null)
                {
                    documentIndex = new HashSet<ObjectId>();
                }
            }
            return documentIndex;
        }

        /// <summary>
        /// An empty id gets a fresh one and counts as new. A non-empty id already in the dictionary
        /// is an update, so the index key is left as is. A non-empty id not yet present is also new
        /// and triggers an index rewrite. The content key is written in every case, and the result
        /// always reports one document.
        /// </summary>
        protected WriteConcernResult Save(IDocument doc)
        {
            var indexUpdated = true;
            if (doc.Id == ObjectId.Empty)
            {
                doc.Id = ObjectId.GenerateNewId();
            }
            else if (documents.ContainsKey(doc.Id))
            {
                indexUpdated = false;
            }
            var docObj = doc.ToJSON();
            documents[doc.Id] = docObj;
            PlayerPrefs.SetString(GetContentStorageKey(collectionName, doc.Id), docObj.ToString());

            if (indexUpdated)
            {
                // save index
                var hashIndexJson = MiniJSON.jsonEncode(documents.Keys);
                PlayerPrefs.SetString(GetIndexStorageKey(collectionName), hashIndexJson);
            }
            return new WriteConcernResult(1);
        }

        /// <summary>
        /// Removes the in-memory entry, deletes the content key and rewrites the index; an unknown
        /// id changes nothing and reports zero.
        /// </summary>
        public WriteConcernResult Remove(ObjectId Id)
        {
            var count = 0;
            if (documents.Remove(Id))
            {
                // rewrite index
                PlayerPrefs.DeleteKey(GetContentStorageKey(collectionName, Id));
                var hashIndexJson = MiniJSON.jsonEncode(documents.Keys);
                PlayerPrefs.SetString(GetIndexStorageKey(collectionName), hashIndexJson);
                count++;
            }
            return new WriteConcernResult(count);
        }

        public WriteConcernResult Remove(IEnumerable<ObjectId> Ids)
        {
            var indexUpdated = false;
            var count = 0;
            // The ids are copied first because RemoveAll passes the dictionary's own Keys
            // collection, and removing entries while enumerating it would throw.
            foreach (var id in Ids.ToArray())
            {
                if (documents.Remove(id))
                {
                    PlayerPrefs.DeleteKey(GetContentStorageKey(collectionName, id));
                    indexUpdated = true;
                    count++;
                }
            }
            // The index is rewritten once after the loop, and only if at least one id was found.
            if (indexUpdated)
            {
                // rewrite index
                var hashIndexJson = MiniJSON.jsonEncode(documents.Keys);
                PlayerPrefs.SetString(GetIndexStorageKey(collectionName), hashIndexJson);
            }
            return new WriteConcernResult(count);
        }

        public WriteConcernResult RemoveAll()
        {
            return Remove(documents.Keys);
        }

        #region Serialization

        //------------------------------------------------------------------------------
        public System.Xml.XmlElement SerializeToXml(System.Xml.XmlElement outerElem)
        {
            System.Xml.XmlDocument doc = outerElem.OwnerDocument;

            System.Xml.XmlElement records = doc.CreateElement("records");
            outerElem.AppendChild(records);
            // Each record holds the id as an attribute and the document's JSON text as element
            // text, the same text that is stored under the content key.
            foreach (var document in documents)
            {
                System.Xml.XmlElement record = doc.CreateElement("record");
                records.AppendChild(record);
                record.Attributes.Append(doc.CreateAttribute("Id").SerializeStringToXml(document.Key.Id));
                record.InnerText = document.Value.ToString();
            }
            return outerElem;
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// Deserialize instance from xml
        /// </summary>
        /// <param name="outerNode"></param>
        public void DeserializeFromXml(System.Xml.XmlNode outerNode)
        {
            System.Xml.XmlNodeList records = outerNode.SelectNodes("records/record");
            for (var i = 0; i < records.Count; i++)
            {
                System.Xml.XmlNode node = records[i];
                var Id = new ObjectId(node.Attributes["Id"].DeserializeStringFromXml());
                var data = new JSONPropertyBag(node.InnerText);
                // A record whose id already exists overwrites the stored document both in memory
                // and in PlayerPrefs.
                documents[Id] = data;
                PlayerPrefs.SetString(GetContentStorageKey(collectionName, Id), node.InnerText);
            }
            // The index is rewritten even when the element had no records.
            var hashIndexJson = MiniJSON.jsonEncode(documents.Keys);
            PlayerPrefs.SetString(GetIndexStorageKey(collectionName), hashIndexJson);
        }
        #endregion

        internal IEnumerable<object> FindAllAs(Type shroudObjType)
        {
            // Only a type whose simple name equals the collection name is accepted.
            if (shroudObjType.Name != collectionName)
            {
                throw new ArgumentException(
                    string.Format("ShroudObjType({0}) doesn't match collectionType({1})",
                        shroudObjType.Name,
                        collectionName),
                    "nominalType");
            }
            // The values are copied to an array so that this lazy enumeration does not see, or
            // fail on, changes made to the dictionary between yields.
            var documents = this.documents.Values.ToArray();
            foreach (var json in documents)
            {
                // A new instance of the requested type is created for each document, so the type
                // needs a public parameterless constructor; the yielded value is whatever FromJSON
                // returns.
                var obj = (IDocument) Activator.CreateInstance(shroudObjType);
                yield return obj.FromJSON(json);
            }
        }
        /// <summary>
        /// Entry point for callers that know only a runtime type. It checks the type name against
        /// the collection name and checks that the object is an IDocument before handing it to the
        /// protected Save.
        /// </summary>
        internal WriteConcernResult Save(Type nominalType, object document)
        {
            if (nominalType.Name != collectionName)
            {
                throw new ArgumentException(
                    string.Format("NominalType({0}) doesn't match collectionType({1})",
                        nominalType.Name,
                        collectionName),
                    "nominalType");
            }
            var doc = document as IDocument;
            if (doc == null)
            {
                throw new ArgumentException("document doesn't implement IDocument", "document");
            }
            return Save(doc);
        }
    }

    /// <summary>
    /// strongly typed version of MongoCollection (documents are specific to the generic class)
    /// </summary>
    /// <typeparam name="TDocument">the document type</typeparam>
    public class MongoCollection<TDocument> : MongoCollection where TDocument : IDocument, new()
    {

        public MongoCollection(MongoDatabase Database, string CollectionName) : base(Database, CollectionName) {}

        public MongoCollection(MongoCollection Value) : base(Value) { }

        public WriteConcernResult Save(TDocument doc)
        {
            return base.Save(doc);
        }

        /// <summary>
        /// Returns default(TDocument) both when the id is absent and when FromJSON throws; in the
        /// second case the exception is only logged.
        /// </summary>
        public TDocument FindOneById(ObjectId Id)
        {
            JSONPropertyBag doc;
            if (documents.TryGetValue(Id, out doc))
            {
                try
                {
                    return (TDocument) new TDocument().FromJSON(doc);
                }
                catch (Exception e)
                {
                    PortDebug.LogException(e);
                }
            }
            return default(TDocument);
        }

        /// <summary>
        /// Unlike FindOneById, this method does not catch a FromJSON failure, so the exception ends
        /// the enumeration for the caller.
        /// </summary>
        public IEnumerable<TDocument> FindAllAs<T>()
        {
            var documents = this.documents.Values.ToArray();
            foreach (var json in documents)
            {
                yield return (TDocument) new TDocument().FromJSON(json);
            }
        }

    }

    internal class CommandResult
    {
        public CommandResult()
        {
        }
    }

    /// <summary>
    /// Carries the number of documents a write or remove touched: 1 for each Save, and the number
    /// actually removed for Remove.
    /// </summary>
    public class WriteConcernResult
    {
        public readonly int DocumentsAffected;

        public WriteConcernResult(int DocumentsAffected)
        {
            this.DocumentsAffected = DocumentsAffected;
        }

    }
}
