/*
 * Resolves display text for the current language. The language and external partner are read from
 * small text files in a shared directory. Two lookup tables are then built from per-language XML
 * resources: one for script strings and one for serialized asset strings. English builds no
 * tables, so every lookup returns the string's own text. Lookups go through the lazily created
 * Instance, which loads resources once in both play and edit mode. SetLanguage and
 * SetExternalPartner persist choices to the files, but a new language takes effect only when a
 * manager is next constructed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using Quavolia;
using Quavolia.Common;
using UnityEngine;
using Object = UnityEngine.Object;

public class LanguageManager
{
    public const string kResourceOverrideDirectory = "LocOverrides";

    private static LanguageManager m_instance = null;
    private const string kResourceDirectory = "Localization";

    public const Language kDefaultLanguage = Language.English;
    public const ShroudDatabase.ExternalPartner kDefaultPartner = ShroudDatabase.ExternalPartner.None;

    private ScriptLocalizationDatabase m_scriptsDatabase;
    private SerializedAssetLocalizationDatabase m_assetsDatabase;

    private ShroudDatabase.ExternalPartner m_externalPartner;

    private readonly Dictionary<ShroudDatabase.ExternalPartner, Dictionary<PartnerConfigurableLinks, string>> m_configurableURLs =
        new Dictionary<ShroudDatabase.ExternalPartner, Dictionary<PartnerConfigurableLinks, string>>();

    private Language m_language = Language.English;
    private CultureInfo m_cultureForLocalizedText;

    public LanguageManager()
      : this(LanguageFile.ReadLanguageFromFile(), PartnerFile.ReadPartnerFromFile())
    {
    }

    /// <summary>
    /// Language.None, which the file reader returns when nothing usable is found, becomes English.
    /// In play mode the tables are not built here. LoadResources must run before any
    /// GetLocalizedText call, because both lookups use the databases without a null check; Instance
    /// takes care of this.
    /// </summary>
    public LanguageManager(Language StartingLanguage, ShroudDatabase.ExternalPartner StartingPartner)
    {
      m_language = StartingLanguage;
      if (m_language == Language.None)
        m_language = Language.English;
      m_externalPartner = StartingPartner;
      PortDebug.LogFormat("LanguageManager: Setting Language={0}, Partner={1}", m_language, m_externalPartner);
      // Test shares the "en" culture with English; only its resource directory differs (see
      // GetLanguageDirectory).
      m_cultureForLocalizedText = CultureInfo.GetCultureInfo(GetLanguageCode(m_language));
      if (Application.isPlaying)
        return;
      LoadResources();
    }

	public static LanguageManager Instance
	{
	  get
	  {
	    if (m_instance == null)
	    {
	      m_instance = new LanguageManager();
	      // Outside play mode the constructor has already loaded them.
	      if (Application.isPlaying)
	        m_instance.LoadResources();
	    }
	    return m_instance;
	  }
	}

	public CultureInfo CultureForLocalizedText
	{
	  get
	  {
	    return m_cultureForLocalizedText;
	  }
	}

	public Language Language
	{
	  get
	  {
	    return m_language;
	  }
	}

	/// <summary>
	/// Maps a language to the two-letter code used for its culture. Any value without its own case,
	/// including None, falls back to "en".
	/// </summary>
	public static string GetLanguageCode(Language language)
	{
	  switch (language)
	  {
        case Language.Test:
          return "en";

        case Language.English:
	      return "en";
	    case Language.German:
	      return "de";
	    case Language.French:
	      return "fr";
	    case Language.Spanish:
	      return "es";
	    case Language.Italian:
	      return "it";
	    case Language.Portuguese:
	      return "pt";
	    case Language.Russian:
	      return "ru";
	    default:
	      return "en";
	  }
	}

	/// <summary>
	/// Chooses the folder under Localization that holds a language's XML. Only Test differs from
	/// its culture code, so Test text is read from "test" while number and date formatting still
	/// use the English culture.
	/// </summary>
	private static string GetLanguageDirectory(Language language)
	{
	  switch (language)
	  {
	    case Language.Test:
	      return "test";
	    default:
	      return GetLanguageCode(language);
	  }
	}

	/// <summary>
	/// Builds both databases for m_language. A second call throws, since m_scriptsDatabase is null
	/// only before the first. A missing root element or malformed XML in either document propagates
	/// out of here.
	/// </summary>
	public void LoadResources()
	{
	  if (m_scriptsDatabase != null)
	  {
	    throw new InvalidOperationException("Already loaded resources!");
	  }

	  m_scriptsDatabase = new ScriptLocalizationDatabase(m_language);
	  m_assetsDatabase = new SerializedAssetLocalizationDatabase(m_language);
	}

	/// <summary>
	/// Falls back to the LocString's own Text when the language is English, when the id is empty,
	/// or when the id has no translated record.
	/// </summary>
	public string GetLocalizedText(LocString locString)
	{
	  return m_scriptsDatabase.GetLocalizedText(locString);
	}

	/// <summary>
	/// Decides in order. Null or empty source text yields null. An empty id or FieldNotUsed yields
	/// the text wrapped in question marks, e.g. "Sword" becomes "?Sword?", so unhandled fields
	/// stand out. DoNotLocalize yields the source unchanged. Otherwise the asset table is
	/// consulted, falling back to the source text on a miss.
	/// </summary>
	public string GetLocalizedText(SerializedLocString locString)
	{
	  if (locString == null || locString.UnlocalizedText == null || locString.UnlocalizedText.Length == 0)
	  {
	    return null;
	  }
	  if (locString.Id == LocId.Empty || locString.LocMode == SerializedLocString.Mode.FieldNotUsed)
	  {
	    return string.Format("?{0}?", locString.UnlocalizedText);
	  }
	  if (locString.LocMode == SerializedLocString.Mode.DoNotLocalize)
	  {
	    return locString.UnlocalizedText;
	  }
	  SerializedAssetLocalizationDatabase.LocValue locValue;
	  if (!m_assetsDatabase.GetLocalizedText(locString, out locValue))
	  {
	    return locString.UnlocalizedText ?? string.Empty;
	  }
	  return locValue.Text ?? string.Empty;
	}

	/// <summary>
	/// Only persists the choice: m_language, the culture and the loaded tables stay as they are
	/// until a new manager reads the file. Passing None deletes the file, so the next read uses the
	/// system language.
	/// </summary>
	public void SetLanguage(Language language)
	{
	  LanguageFile.WriteLanguageToFile(language);
	}

	/// <summary>
	/// Unlike SetLanguage, this updates the in-memory partner at once. The file write is skipped
	/// when the value is unchanged.
	/// </summary>
	public void SetExternalPartner(ShroudDatabase.ExternalPartner partner)
	{
	  if (partner == m_externalPartner)
	    return;
	  m_externalPartner = partner;
	  PartnerFile.WritePartnerToFile(partner);
	}

    #region File Manager

    /// <summary>
    /// Language.txt holds the enum member name as written by ToString, so stored content must match
    /// a Language member name for Enum.Parse to accept it.
    /// </summary>
    private static class LanguageFile
    {
      private const string kFileName = "Language.txt";

      private static readonly string kFilePath;

      static LanguageFile()
      {
        kFilePath = Path.Combine(PatchClientGUI.GetSharedFileDirectory(), kFileName);
      }

      public static Language ReadLanguageFromFile()
      {
        try
        {
          // The system language is used only when its enum name also exists in Language; a saved
          // file always overrides it.
          var language = Language.None;
          if (Enum.IsDefined(typeof(Language), Application.systemLanguage.ToString()))
            language = (Language)Enum.Parse(typeof(Language), Application.systemLanguage.ToString());

          if (File.Exists(kFilePath))
            return (Language) Enum.Parse(typeof (Language), File.ReadAllText(kFilePath));

          return language;
        }
        catch (Exception ex)
        {
          PortDebug.LogException(ex);
        }
        // Unreadable or unparsable file content ends up here and yields None, which the
        // constructor turns into English rather than the system language.
        return Language.None;
      }

      public static void WriteLanguageToFile(Language language)
      {
        try
        {
          // None means no saved choice, so the file is removed rather than written.
          if (language == Language.None)
          {
            if (File.Exists(kFilePath))
              File.Delete(kFilePath);
          }
          else
            File.WriteAllText(kFilePath, language.ToString());
        }
        catch (Exception ex)
        {
          PortDebug.LogException(ex);
        }
      }
    }

    private static class PartnerFile
    {
      private const string kFileName = "Partner.txt";

      private static readonly string kFilePath;

      static PartnerFile()
      {
        kFilePath = Path.Combine(PatchClientGUI.GetSharedFileDirectory(), kFileName);
      }

      public static ShroudDatabase.ExternalPartner ReadPartnerFromFile()
      {
        try
        {
          // Same storage scheme as LanguageFile; a missing file and a parse failure both yield
          // None.
          return File.Exists(kFilePath) ? (ShroudDatabase.ExternalPartner)Enum.Parse(typeof(ShroudDatabase.ExternalPartner), File.ReadAllText(kFilePath)) : ShroudDatabase.ExternalPartner.None;
        }
        catch (Exception ex)
        {
          PortDebug.LogException(ex);
        }
        return ShroudDatabase.ExternalPartner.None;
      }

      public static void WritePartnerToFile(ShroudDatabase.ExternalPartner externalPartner)
      {
        try
        {
          if (externalPartner == ShroudDatabase.ExternalPartner.None)
          {
            if (File.Exists(kFilePath))
              File.Delete(kFilePath);
          }
          else
            File.WriteAllText(kFilePath, externalPartner.ToString());
        }
        catch (Exception ex)
        {
          PortDebug.LogException(ex);
        }
      }
    }

    #endregion // File Manager


    #region XML Resources

    /// <summary>
    /// Translations for LocString values, keyed by LocId. For English, m_localizedText stays null
    /// and every lookup returns the caller's text. For other languages, a missing document leaves
    /// an empty table with the same effect.
    /// </summary>
    private class ScriptLocalizationDatabase
    {
      private const string kDocumentName = "Scripts";

      private readonly Dictionary<LocId, string> m_localizedText;

      public ScriptLocalizationDatabase(Language language)
      {
        if (language == Language.English)
          return;

        m_localizedText = new Dictionary<LocId, string>();
        var document = LoadDocument(language, kDocumentName);
        if (document == null)
          return;

        ReadXmlDocument(document.text, "loc", "record", node =>
        {
          var id = new LocId(GetAttributeValue(node.Attributes["Id"]));
          var text = GetElementValue(node.SelectSingleNode("Text"));
          // On a duplicate id the first record wins; later ones are only logged.
          if (m_localizedText.ContainsKey(id))
          {
            PortDebug.LogErrorFormat("Duplicate Id in Scripts document {0}: {1}", language, id);
            return;
          }
          // Records with empty or missing Text are not stored, so those ids fall back to the
          // source text. A record without an Id attribute yields a LocId with a null Id, which
          // equals LocId.Empty and is never looked up.
          if (!string.IsNullOrEmpty(text))
            m_localizedText.Add(id, text);
        });
      }

      public string GetLocalizedText(LocString locString)
      {
        if (m_localizedText == null || locString.LocId == LocId.Empty)
        {
          return locString.Text;
        }
        string result;
        if (m_localizedText.TryGetValue(locString.LocId, out result))
        {
          return result;
        }
        return locString.Text;
      }
    }

    /// <summary>
    /// Same loading rules as ScriptLocalizationDatabase, but values are wrapped in LocValue. Lookup
    /// reports success through a bool, so the caller can choose its own fallback.
    /// </summary>
    private class SerializedAssetLocalizationDatabase
    {
      private const string kDocumentName = "Assets";
      private readonly Dictionary<LocId, LocValue> m_localizedText;

      public struct LocValue
      {
        public string Text;
      }

      public SerializedAssetLocalizationDatabase(Language language)
      {
        if (language == Language.English)
          return;

        m_localizedText = new Dictionary<LocId, LocValue>();
        var document = LoadDocument(language, kDocumentName);
        if (document == null)
          return;

        ReadXmlDocument(document.text, "loc", "record", node =>
        {
          var id = new LocId(GetAttributeValue(node.Attributes["Id"]));
          var text = GetElementValue(node.SelectSingleNode("Text"));
          if (m_localizedText.ContainsKey(id))
          {
            PortDebug.LogErrorFormat("Duplicate Id in Assets document {0}: {1}", language, id);
            return;
          }
          if (!string.IsNullOrEmpty(text))
            m_localizedText.Add(id, new LocValue {Text = text});
        });
      }

      /// <summary>
      /// Returns false with a default LocValue for null input, for a null table (English) or for an
      /// empty id; otherwise returns the dictionary lookup result.
      /// </summary>
      public bool GetLocalizedText(SerializedLocString locString, out LocValue Value)
      {
        if (locString == null)
        {
          Value = default(LocValue);
          return false;
        }
        if (m_localizedText == null || locString.Id == LocId.Empty)
        {
          Value = default(LocValue);
          return false;
        }
        return m_localizedText.TryGetValue(locString.Id, out Value);
      }
    }

    /// <summary>
    /// Builds the resource path from the language folder and document name; for German Scripts this
    /// gives "Localization/de/Scripts.xml". Callers treat a null result as a missing document.
    /// </summary>
    private static TextAsset LoadDocument(Language language, string documentName)
    {
      var path = String.Format("{0}/{1}/{2}{3}", kResourceDirectory, GetLanguageDirectory(language),
        documentName, (language == Language.English) ? string.Empty : ".xml");
      
      //path is relative to Resource folder of assets
      return Resources.Load<TextAsset>(path);
    }

    /// <exception cref="System.InvalidOperationException" />
    private static void ReadXmlDocument(string document, string rootNodeName, string elemName, Action<XmlNode> nodeHandler)
    {
      var xmlDocument = new XmlDocument();
      xmlDocument.LoadXml(document);
      // XPath matches the document element only if it is named rootNodeName. A mismatch throws,
      // and that exception, like one from LoadXml, is outside the try below and reaches the
      // caller.
      var root = xmlDocument.SelectSingleNode(rootNodeName);
      if (root == null)
      {
        throw new InvalidOperationException("Xml root element not found: " + rootNodeName);
      }
      var nodes = root.SelectNodes(elemName);
      // An exception from any handler is logged and ends the loop, so records after the failing
      // one are not read.
      try
      {
        for (int i = 0; i < nodes.Count; i++)
        {
          var node = nodes[i];
          nodeHandler(node);
        }
      }
      catch (Exception ex)
      {
        PortDebug.LogErrorFormat("ReadXmlDocument({0}/{1}) encountered an exception: {2}\n{3}", rootNodeName, elemName, ex.Message, ex.StackTrace);
      }
    }

    private static string GetAttributeValue(XmlAttribute attrib)
    {
      return attrib != null ? attrib.Value : null;
    }

    private static string GetElementValue(XmlNode node)
    {
      return node != null ? node.InnerText : null;
    }

    #endregion

    /// <summary>
    /// IGender with fixed values: gender 0 and singular.
    /// </summary>
    private class UniSexGender : Quavolia.Common.LocStringFormatting.IGender
    {
      public int Gender
      {
        get { return 0; }
      }

      public bool Plural
      {
        get { return false; }
      }
    }

    public struct JournalEntry
    {
      public ILocString Text;
      public ILocString Output;
      public ILocString TaskTitle;
      public ILocString TaskTooltip;
      public string Image;
      public string TaskID;
      public bool Obsolete;
    }
}
