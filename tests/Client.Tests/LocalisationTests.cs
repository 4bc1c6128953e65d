/*
 * Tests language choice, translation of strings by id, asset-string serialization and the text
 * wrappers against the "test" language tables. Tests that need a particular language build a
 * loaded LanguageManager and write it straight into the private static singleton field. Each test
 * instance saves that field when it is created and restores it in Dispose, so a swapped manager
 * does not leak into other tests. Tests of the saved Language.txt and Partner.txt files run their
 * body in a child AppDomain pointed at a temporary home folder. The body hands results back
 * through AppDomain data, and the test asserts on them after the domain is unloaded.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Quavolia.Common.Network;
using UnityEngine;
using Xunit;
using Partner = ShroudDatabase.ExternalPartner;

/// <summary>
/// Jobs 1-4: language choice, code and asset strings by id, text wrappers. The "test" language's
/// tables (Resources/Localization/test) translate "0ac55270" (Escape's abbreviation) in both the
/// Scripts and Assets tables, and "bc8cd760" only in Scripts.
/// </summary>
public class LocalisationTests : IDisposable
{
    /// <summary>
    /// Reflection handle to the private static singleton field, read and written directly so tests
    /// decide which manager LocString lookups go through.
    /// </summary>
    private static readonly FieldInfo InstanceField =
        typeof(LanguageManager).GetField("m_instance", BindingFlags.NonPublic | BindingFlags.Static);
    /// <summary>
    /// xUnit builds a fresh instance for each test, so this captures the singleton before every
    /// test and Dispose puts it back.
    /// </summary>
    private readonly object savedInstance = InstanceField.GetValue(null);

    public void Dispose()
    {
        InstanceField.SetValue(null, savedInstance);
    }

    /// <summary>Makes a loaded manager the singleton, as LanguageManager.Instance would.</summary>
    internal static void UseLanguage(Language language)
    {
        // The tables are loaded before the manager becomes the singleton, so lookups through it
        // see the loaded tables.
        var manager = new LanguageManager(language, Partner.None);
        manager.LoadResources();
        InstanceField.SetValue(null, manager);
    }

    /// <summary>
    /// The file paths are read once by static constructors, so the language files are exercised in
    /// a fresh AppDomain of this process whose config folder (XDG_CONFIG_HOME, HOME) is a temp dir.
    /// </summary>
    private static Dictionary<string, object> RunInTempHome(CrossAppDomainDelegate body)
    {
        // A GUID in "N" format (32 hex digits, no dashes) gives each call its own folder, so runs
        // never share saved language files.
        string home = Path.Combine(Path.GetTempPath(), "loc-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(home);
        // Both old values are kept for the finally block; setting a variable back to null removes
        // it, so a variable that was unset stays unset.
        string oldXdg = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        string oldHome = Environment.GetEnvironmentVariable("HOME");
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
        Environment.SetEnvironmentVariable("HOME", home);
        // Statics are per AppDomain, so cached paths and the singleton start empty in the new
        // domain while it loads the same assemblies.
        AppDomain domain = AppDomain.CreateDomain("temp-home", null, AppDomain.CurrentDomain.SetupInformation);
        try
        {
            // The body runs inside the child domain and can return data only through SetData,
            // which is why it reports through Put.
            domain.DoCallBack(body);
            var results = new Dictionary<string, object>();
            // The "keys" array names every value the body stored, so each one is copied back by
            // name; the values cross domains, so they are strings, enums or null.
            foreach (string key in (string[])domain.GetData("keys"))
                results[key] = domain.GetData(key);
            // Every body must Put "dir" first; this check proves the shared-file directory
            // resolved under the temporary home rather than the real config folder.
            Assert.StartsWith(home, (string)results["dir"]);
            return results;
        }
        finally
        {
            // The domain is unloaded before the environment is restored and the folder is deleted
            // recursively.
            AppDomain.Unload(domain);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldXdg);
            Environment.SetEnvironmentVariable("HOME", oldHome);
            Directory.Delete(home, true);
        }
    }

    /// <summary>
    /// Only used inside child domains, where this static starts empty, so each RunInTempHome body
    /// begins with no keys.
    /// </summary>
    private static readonly List<string> keys = new List<string>();

    private static void Put(string key, object value)
    {
        keys.Add(key);
        AppDomain.CurrentDomain.SetData(key, value);
        // The key list is republished after every Put so that the final "keys" value names
        // everything stored.
        AppDomain.CurrentDomain.SetData("keys", keys.ToArray());
    }

    /// <summary>
    /// Gives null when the file is absent, so tests can assert with Assert.Null that a choice of
    /// None deleted its file.
    /// </summary>
    private static string SharedFile(string name)
    {
        string path = Path.Combine(PatchClientGUI.GetSharedFileDirectory(), name);
        return File.Exists(path) ? File.ReadAllText(path) : null;
    }

    // Job 1
    [Fact]
    public void ChoosesAndRemembersLanguageAndPartner()
    {
        // Choosing a language writes its enum name to Language.txt but leaves the running
        // manager's language unchanged. Clearing the singleton then makes the next Instance read
        // the saved choice and load that language's tables.
        var r = RunInTempHome(() =>
        {
            Put("dir", PatchClientGUI.GetSharedFileDirectory());
            var manager = LanguageManager.Instance;
            manager.SetLanguage(Language.Test);
            manager.SetExternalPartner(Partner.BlackSun);
            Put("language", SharedFile("Language.txt"));
            Put("partner", SharedFile("Partner.txt"));
            Put("unchanged", manager.Language);

            // The next start reads the saved choice and its tables.
            InstanceField.SetValue(null, null);
            Put("next", LanguageManager.Instance.Language);
            // Resolved through the newly created singleton, so "[ES]" shows that the reloaded
            // manager loaded the test tables.
            Put("text", new LocString(new LocId("0ac55270"), "Es").LocalizedText);
        });
        Assert.Equal("Test", r["language"]);
        Assert.Equal("BlackSun", r["partner"]);
        Assert.NotEqual(Language.Test, r["unchanged"]);
        Assert.Equal(Language.Test, r["next"]);
        Assert.Equal("[ES]", r["text"]);
    }

    [Fact]
    public void SavedFileBeatsSystemLanguageAndNoneRemovesTheFiles()
    {
        var r = RunInTempHome(() =>
        {
            Put("dir", PatchClientGUI.GetSharedFileDirectory());
            // The culture change affects only this thread in the child domain, and no Language.txt
            // exists yet, so the constructor falls back to the system language, German.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-DE");
            Put("system", new LanguageManager().Language);
            // Once the file holds a language name, a new manager uses it instead of the system
            // language.
            string languageFile = Path.Combine(PatchClientGUI.GetSharedFileDirectory(), "Language.txt");
            File.WriteAllText(languageFile, "French");
            Put("saved", new LanguageManager().Language);
            // Unparsable text gives None, shown as English, not the system language.
            File.WriteAllText(languageFile, "Klingon");
            var manager = new LanguageManager();
            Put("bad", manager.Language);
            // With an unparsable file the language is English and the text culture name is "en".
            Put("culture", manager.CultureForLocalizedText.Name);
            manager.SetLanguage(Language.None);
            Put("languageAfterNone", SharedFile("Language.txt"));

            // Writes Partner.txt; the second manager then reads the partner from that file.
            manager.SetExternalPartner(Partner.Travian);
            var second = new LanguageManager();
            // The file is deleted so the next step can detect any rewrite.
            File.Delete(Path.Combine(PatchClientGUI.GetSharedFileDirectory(), "Partner.txt"));
            // The partner was read from the file, so choosing it again writes nothing.
            second.SetExternalPartner(Partner.Travian);
            Put("partnerUnchanged", SharedFile("Partner.txt"));
            // Switching to a different partner writes the file again and None then deletes it, so
            // the final read finds nothing.
            second.SetExternalPartner(Partner.BlackSun);
            second.SetExternalPartner(Partner.None);
            Put("partnerAfterNone", SharedFile("Partner.txt"));
        });
        Assert.Equal(Language.German, r["system"]);
        Assert.Equal(Language.French, r["saved"]);
        Assert.Equal(Language.English, r["bad"]);
        Assert.Equal("en", r["culture"]);
        Assert.Null(r["languageAfterNone"]);
        Assert.Null(r["partnerUnchanged"]);
        Assert.Null(r["partnerAfterNone"]);
    }

    // Job 2
    [Fact]
    public void TranslatesCodeStringsById()
    {
        // "bc8cd760" is in the test Scripts table, so a LocString with that id gets the
        // translation.
        UseLanguage(Language.Test);
        Assert.Equal("[ESCAPE]", new LocString(new LocId("bc8cd760"), "Escape").LocalizedText);
        // Unknown id, or no id at all, falls back to the source text.
        Assert.Equal("Bs", new LocString(new LocId("d1884c11"), "Bs").LocalizedText);
        Assert.Equal("Escape", new LocString("Escape").LocalizedText);

        UseLanguage(Language.English);
        // Under English the explicit string conversion gives "Escape", the source text.
        Assert.Equal("Escape", (string)new LocString(new LocId("bc8cd760"), "Escape"));
    }

    [Fact]
    public void LocStringsWithIdsCompareByIdAlone()
    {
        // When both strings have ids, equality and hash codes use the id alone, so differing text
        // still compares equal. Without ids the text decides, and a string with an id never equals
        // one without an id even when their texts match.
        var a = new LocString(new LocId("x1"), "one");
        var b = new LocString(new LocId("x1"), "two");
        Assert.True(a == b);
        Assert.False(a != b);
        Assert.Equal(a.GetHashCode(), b.GetHashCode());
        Assert.True(new LocString("one") != new LocString("two"));
        Assert.True(new LocString("one") != new LocString(new LocId("x1"), "one"));
        Assert.Equal(LocId.Empty, new LocId(null));
    }

    /// <summary>
    /// Mimics loading by Unity: the private "data" field is set first, then OnAfterDeserialize
    /// parses it into the object's fields.
    /// </summary>
    private static SerializedLocString FromData(string data)
    {
        var text = new SerializedLocString();
        typeof(SerializedLocString).GetField("data", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(text, data);
        ((ISerializationCallbackReceiver)text).OnAfterDeserialize();
        return text;
    }

    /// <summary>
    /// The reverse: OnBeforeSerialize fills "data" from the fields, and that JSON text is returned.
    /// </summary>
    private static string DataOf(SerializedLocString text)
    {
        ((ISerializationCallbackReceiver)text).OnBeforeSerialize();
        return (string)typeof(SerializedLocString).GetField("data", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(text);
    }

    // Job 3
    [Fact]
    public void SerializesAssetStrings()
    {
        UseLanguage(Language.Test);
        // A round trip through DataOf and FromData keeps the id, text, comment and mode, so the
        // loaded copy translates as the original would.
        var original = new SerializedLocString(new LocId("0ac55270"), "Es", "abbrev", SerializedLocString.Mode.Localized);
        var loaded = FromData(DataOf(original));
        Assert.Equal("0ac55270", loaded.Id.Id);
        Assert.Equal("Es", loaded.UnlocalizedText);
        Assert.Equal("abbrev", loaded.Comment);
        Assert.Equal("[ES]", loaded.LocalizedText);
        Assert.Equal("[ES]", loaded.ToLocString().LocalizedText);
    }

    [Fact]
    public void SerializedJsonWritesEmptyAsNullAndModeOnlyWhenNotLocalized()
    {
        // Empty id and text are written as JSON nulls under their keys, and the mode key is left
        // out for Localized.
        var bag = SerializedLocString.ToJSON(new SerializedLocString(new LocId(""), "", null, SerializedLocString.Mode.Localized));
        Assert.Null(bag["text"]);
        Assert.Null(bag["serializedLocStringId"]);
        Assert.False(bag.ContainsKey("mode"));

        // Non-Localized modes are written, so DoNotLocalize survives the round trip.
        var loaded = FromData(DataOf(new SerializedLocString(new LocId("id"), "Sword", null, SerializedLocString.Mode.DoNotLocalize)));
        Assert.Equal(SerializedLocString.Mode.DoNotLocalize, loaded.LocMode);

        // Bad data is logged and leaves the fields as they were.
        var kept = new SerializedLocString(new LocId("id"), "Sword", null, SerializedLocString.Mode.Localized);
        // The data is a JSON array rather than an object, which the loader treats as bad data.
        typeof(SerializedLocString).GetField("data", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(kept, "[1,2]");
        ((ISerializationCallbackReceiver)kept).OnAfterDeserialize();
        Assert.Equal("Sword", kept.UnlocalizedText);
    }

    [Theory]
    [InlineData("0ac55270", "Es", SerializedLocString.Mode.Localized, "[ES]")]
    [InlineData("bc8cd760", "Escape", SerializedLocString.Mode.Localized, "Escape")] // only in Scripts
    [InlineData("0ac55270", "Es", SerializedLocString.Mode.DoNotLocalize, "Es")]
    [InlineData("0ac55270", "Es", SerializedLocString.Mode.FieldNotUsed, "?Es?")]
    [InlineData("", "Sword", SerializedLocString.Mode.Localized, "?Sword?")]
    [InlineData("0ac55270", "", SerializedLocString.Mode.Localized, null)]
    public void AssetStringsTranslateMarkOrPassThrough(string id, string text, SerializedLocString.Mode mode, string expected)
    {
        UseLanguage(Language.Test);
        var value = new SerializedLocString(new LocId(id), text, null, mode);
        Assert.Equal(expected, value.LocalizedText);
        Assert.Equal(text.Length == 0, value.ToLocString() == null);
    }

    [Fact]
    public void SerializedStringsAreEqualByIdAlone()
    {
        var a = new SerializedLocString(new LocId("id"), "one", null, SerializedLocString.Mode.Localized);
        var b = new SerializedLocString(new LocId("id"), "two", null, SerializedLocString.Mode.Localized);
        Assert.True(a.Equals(b));
        Assert.Equal(a.GetHashCode(), b.GetHashCode());
        // Without ids, serialized strings compare by text, so different texts are unequal.
        Assert.False(new SerializedLocString("one").Equals(new SerializedLocString("two")));
    }

    // Job 4
    [Fact]
    public void WrapsComparesAndOrdersText()
    {
        // The comparer works on LocalizedText, so the translated "[ES]" equals a plain "[ES]" and
        // hashes like a user-content "[ES]", while plain "Es" differs from it.
        UseLanguage(Language.Test);
        var comparer = new LocStringComparer();
        ILocString code = new LocString(new LocId("0ac55270"), "Es");
        ILocString plain = new NotLocalizedString("[ES]");
        ILocString user = new UserContentString("[ES]");
        Assert.True(comparer.Equals(code, plain));
        Assert.Equal(comparer.GetHashCode(code), comparer.GetHashCode(user));
        Assert.False(comparer.Equals(new NotLocalizedString("Es"), code));

        // Ordinal: upper case sorts before lower case.
        var sorted = new List<ILocString> { new UserContentString("b"), new NotLocalizedString("a"), new LoadedFromAssetString("B", "file") };
        sorted.Sort(comparer);
        Assert.Equal(new[] { "B", "a", "b" }, sorted.Select(s => s.LocalizedText));

        // A string still awaiting translation is shown wrapped in "?".
        Assert.Equal("?Es?", new NeedsLocalizationString("Es", "debug").LocalizedText);

        // A gendered name takes its text when built and ignores Plural in equality.
        var name = new NameWithGenderString(new LocString(new LocId("0ac55270"), "Es"), ShroudDatabase.CharacterGender.Female);
        // The language is switched after the name was built under Test, and it still reads "[ES]".
        UseLanguage(Language.English);
        Assert.Equal("[ES]", name.LocalizedText);
        // The third argument does not affect equality, but a different gender does.
        Assert.Equal(name, new NameWithGenderString("[ES]", ShroudDatabase.CharacterGender.Female, true));
        Assert.NotEqual(name, new NameWithGenderString("[ES]", ShroudDatabase.CharacterGender.Male));
    }
}
