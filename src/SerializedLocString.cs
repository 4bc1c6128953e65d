using System;
using UnityEngine;
using Quavolia.Common.Network;

/*
    This file provides support for a string that is serializable in a Unity object, 
    can be localized as needed (using LocID), and has access to BOTH the localized
    string and the untranslated string.
*/

[Serializable]
public class SerializedLocString : ISerializationCallbackReceiver
{
    const string kTextFieldName     = "text";
    const string kIdFieldName       = "serializedLocStringId";
    const string kCommentFieldName  = "comment";
    const string kModeFieldName     = "mode";

    public enum Mode
    {
        Localized,
        FieldNotUsed,
        DoNotLocalize,
    }

    private string          id;
    private string          text;
    private string          comment;
    private Mode            mode;
    /// <summary>
    /// The only field Unity serializes. id, text, comment and mode are rebuilt from this JSON after
    /// loading.
    /// </summary>
    [SerializeField] protected string        data;

    public SerializedLocString()
    {
    }

    public SerializedLocString(string text)
    {
        this.text = text;
    }

    public SerializedLocString(string text, string comment)
    {
        this.text = text;
        this.comment = comment;
    }

    public SerializedLocString(LocId id, string text, string comment, Mode mode)
    {
        this.id = id.Id;
        this.text = text;
        this.comment = comment;
        this.mode = mode;
    }

    public LocId Id
    {
        // An empty id is treated the same as no id.
        get { return new LocId(!string.IsNullOrEmpty(id) ? id : null); }
    }

    public string UnlocalizedText
    {
        get { return text; }
    }

    public string Comment
    {
        get { return comment; }
    }

    //  Note that we now use the LocId instead of mode; mode is now a vestigial...
    public Mode LocMode
    {
        get { return mode; }
    }

    // All locs are equivalent solely based on their IDs.  Explicitly
    //  ignore text, which should be defined as part of the ID.
    public override bool Equals(object obj)
    {
        // Two strings with the same non-null id are equal even if their text differs. Only strings
        // without an id fall back to comparing text.
        SerializedLocString locString = obj as SerializedLocString;
        if (locString == null)
            return false;

        if (id != locString.id)
            return false;

        if (id != null)
            return true;

        return text == locString.text;
    }

    public override int GetHashCode()
    {
        // Hashes on the same field that Equals uses, so equal instances hash alike.
        if (id != null)
            return id.GetHashCode();

        return (text ?? string.Empty).GetHashCode();
    }

    public override string ToString()
    {
        return LocalizedText;
    }

    // This and its more limited accessors are all legacy; we have better accessors through ILocText
    public string LocalizedText
    {
        get
        {
            // Check if we have entries in the language tables, and if so, use them instead.
            if (Application.isPlaying)
            {
                // Try the runtime approach.
                var localizedManager = LanguageManager.Instance;
                // In play mode the LanguageManager decides the text, so the unlocalized text is
                // not used directly here.
                return localizedManager.GetLocalizedText(this);
            }
            else
            {
                // Outside of play mode, show the unlocalized text.
                return UnlocalizedText ?? "<null>";
            }
        }
    }

    public string DebugText
    {
        get { return string.Format("Serialized:{0}/{1}", Id, UnlocalizedText); }
    }

    public static implicit operator string (SerializedLocString locString)
    {
        return locString.LocalizedText;
    }

    public static bool IsNullOrEmpty(SerializedLocString locString)
    {
        return (locString == null || string.IsNullOrEmpty(locString.UnlocalizedText));
    }

    public static JSONPropertyBag ToJSON(SerializedLocString locString)
    {
        if (locString == null)
            return null;

        // Empty fields are written as null, so an empty string and null serialize the same way.
        JSONPropertyBag propertyBag = new JSONPropertyBag(4)
        {
            { kTextFieldName, !string.IsNullOrEmpty(locString.text) ? locString.text : null },
            { kIdFieldName, !string.IsNullOrEmpty(locString.id) ? locString.id : null },
            { kCommentFieldName, !string.IsNullOrEmpty(locString.comment) ? locString.comment : null },
        };

        // Mode is written only when it differs from Localized.
        if (locString.mode != Mode.Localized)
        {
            //  We keep outputting it for legacy reasons, even though this is now deprecated.
            propertyBag.Add(kModeFieldName, locString.mode.ToString());
        }

        return propertyBag;
    }

    public static SerializedLocString FromJSON(SerializedLocString locString, JSONPropertyBag bag)
    {
        if (bag == null)
            throw new ArgumentNullException("bag");

        string text    = bag.GetValueAsString(kTextFieldName);
        string id      = bag.GetValueAsString(kIdFieldName);
        string comment = bag.GetValueAsString(kCommentFieldName);
        Mode mode      = bag.GetValueAsEnum<Mode>(kModeFieldName);

        // When an instance is given, it is filled in place, which is how OnAfterDeserialize
        // restores itself.
        if (locString == null)
        {
            locString = new SerializedLocString(new LocId(id), text, comment, mode);
        }
        else
        {
            locString.id = id;
            locString.text = text;
            locString.comment = comment;
            locString.mode = mode;
        }
        return locString;
    }

    #region ISerializationCallbackReceiver implementation
    /// <summary>
    /// A decode failure is only logged. The fields then keep whatever values they had before.
    /// </summary>
    void ISerializationCallbackReceiver.OnAfterDeserialize()
    {
        if (!string.IsNullOrEmpty(data))
        {
            try
            {
                FromJSON(this, (JSONPropertyBag)Quavolia.Common.Network.MiniJSON.jsonDecode(data));
            }
            catch (Exception ex)
            {
                PortDebug.LogErrorFormat("ISerializationCallbackReceiver.OnAfterDeserialize:Exception({0}) data=\"{1}\", Message={2}, Callstack=\n{3}",
                    ex.GetType(), data, ex.Message, ex.StackTrace);
            }
        }
    }
    void ISerializationCallbackReceiver.OnBeforeSerialize()
    {
        // The whole state is packed into data before Unity saves the object.
        data = ToJSON(this).ToString();
    }
    #endregion

    internal class _LocString : ILocString
    {
        private readonly SerializedLocString parent;

        public _LocString(SerializedLocString Parent)
        {
            parent = Parent;
        }

        public override string ToString() { return parent.ToString(); }

        string ILocString.DebugText
        {
            get { return parent.DebugText; }
        }

        string ILocString.LocalizedText
        {
            get { return parent.LocalizedText; }
        }
    }

};

public static class SerializedLocStringExt
{
    public static bool IsNullOrEmpty(this SerializedLocString locString)
    {
        return (locString == null || string.IsNullOrEmpty(locString.UnlocalizedText));
    }

    public static ILocString ToLocString(this SerializedLocString locString)
    {
        // Null, or an empty unlocalized text, gives null rather than an empty ILocString.
        if (IsNullOrEmpty(locString))
            return null;

        // Early serialization may not be a game.
        if (!Application.isPlaying)
        {
            // Outside play mode the raw text is wrapped directly, because LanguageManager is used
            // only while playing.
            return new NameWithGenderString(locString.UnlocalizedText, ShroudDatabase.CharacterGender.Male);
        }

        return new SerializedLocString._LocString(locString);
    }
}
