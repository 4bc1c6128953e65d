/*
 * Defines the ILocString kinds that carry text to display. LocString holds an id plus source text
 * and localizes on demand through LanguageManager. The other types hold text that is already final
 * and return it unchanged: character names, user input, unlocalized or placeholder text, and text
 * read from assets. Each type exposes LocalizedText, a DebugText label and an implicit conversion
 * to string.
 */
using System;
using System.Text;

public struct LocString : ILocString
{
  public readonly LocId LocId;
  public readonly string Text;
  public readonly string Comment;

  public LocString(string Text) : this()
  {
    this.LocId = LocId.Empty;
    this.Text = Text;
    this.Comment = null;
  }

  public LocString(string Text, string Comment) : this()
  {
    this.LocId = LocId.Empty;
    this.Text = Text;
    this.Comment = Comment;
  }

  public LocString(LocId LocId, string Text)
  {
    this.LocId = LocId;
    this.Text = Text;
    this.Comment = null;
  }

  public LocString(LocId LocId, string Text, string Comment)
  {
    this.LocId = LocId;
    this.Text = Text;
    this.Comment = Comment;
  }

  public override bool Equals(object obj)
  {
    if (!(obj is LocString))
    {
      return false;
    }
    var other = (LocString)obj;
    return this == other;
  }

  /// <summary>
  /// Kept consistent with ==: strings with an id hash by id alone, and strings without one hash by
  /// Text.
  /// </summary>
  public override int GetHashCode()
  {
    if (LocId != LocId.Empty)
    {
      return LocId.GetHashCode();
    }
    return (Text ?? String.Empty).GetHashCode();
  }

  /// <summary>
  /// Outside play mode the source Text is returned without touching LanguageManager. In play mode
  /// the lookup goes through Instance, which creates and loads the manager on first use.
  /// </summary>
  public string LocalizedText
  {
    get
    {
      if (!UnityEngine.Application.isPlaying)
        return Text;
      return LanguageManager.Instance.GetLocalizedText(this);
    }
  }

  public string DebugText
  {
    get
    {
      return string.Format("{0}/{1}", LocId, Text);
    }
  }

  /// <summary>
  /// When both strings have the same non-empty id, the id alone decides: LocString(id "a", "Hi")
  /// equals LocString(id "a", "Hello"). Text is compared only when both ids are Empty, and a string
  /// without an id never equals one with an id.
  /// </summary>
  public static bool operator ==(LocString lhs, LocString rhs)
  {
    if (lhs.LocId != rhs.LocId)
      return false;
    if (lhs.LocId != LocId.Empty)
      return true;
    return lhs.Text == rhs.Text;
  }

  public static bool operator !=(LocString lhs, LocString rhs)
  {
    if (lhs.LocId != rhs.LocId)
      return true;
    if (lhs.LocId != LocId.Empty)
      return false;
    return lhs.Text != rhs.Text;
  }

  /// <summary>
  /// The conversion localizes, so assigning a LocString to a string performs a lookup in play mode.
  /// </summary>
  public static implicit operator string(LocString locString) { return locString.LocalizedText; }

  public override string ToString()
  {
    return LocalizedText;
  }
}

/// <summary>
/// Holds a name already resolved to display text, plus a grammatical gender. Constructors taking
/// ILocString, LocString or FormattedLocString localize at construction, so Name keeps the text of
/// the language active at that moment.
/// </summary>
public class NameWithGenderString : ILocString, Quavolia.Common.LocStringFormatting.IGender
{
  public readonly string Name;
  public readonly ShroudDatabase.CharacterGender Gender;
  public readonly bool Plural;

  public NameWithGenderString(string Name, ShroudDatabase.CharacterGender Gender)
  {
    if (Name == null)
      throw new ArgumentNullException("Name");
    this.Name = Name;
    this.Gender = Gender;
  }

  public NameWithGenderString(string Name, ShroudDatabase.CharacterGender Gender, bool Plural)
  {
    if (Name == null)
      throw new ArgumentNullException("Name");
    this.Name = Name;
    this.Gender = Gender;
    this.Plural = Plural;
  }

  /// <summary>
  /// The IGender's int value is cast straight to CharacterGender and its Plural is copied.
  /// Constructors without a plural argument leave Plural false.
  /// </summary>
  public NameWithGenderString(string Name, Quavolia.Common.LocStringFormatting.IGender Gender)
  {
    if (Name == null)
      throw new ArgumentNullException("Name");
    if (Gender == null)
      throw new ArgumentNullException("Gender");
    this.Name = Name;
    this.Gender = (ShroudDatabase.CharacterGender)Gender.Gender;
    this.Plural = Gender.Plural;
  }

  public NameWithGenderString(ILocString Name, ShroudDatabase.CharacterGender Gender)
  {
    if (Name == null)
      throw new ArgumentNullException("Name");
    this.Name = LocStringExt.GetLocalizedText(Name);
    this.Gender = Gender;
  }

  public NameWithGenderString(LocString Name, ShroudDatabase.CharacterGender Gender)
  {
    this.Name = LocStringExt.GetLocalizedText(Name);
    this.Gender = Gender;
  }

  public NameWithGenderString(FormattedLocString Name, ShroudDatabase.CharacterGender Gender)
  {
    this.Name = LocStringExt.GetLocalizedText(Name);
    this.Gender = Gender;
  }

  public NameWithGenderString(FormattedLocString Name, Quavolia.Common.LocStringFormatting.IGender Gender)
  {
    if (Gender == null)
      throw new ArgumentNullException("Gender");
    this.Name = LocStringExt.GetLocalizedText(Name);
    this.Gender = (ShroudDatabase.CharacterGender)Gender.Gender;
    this.Plural = Gender.Plural;
  }

  public NameWithGenderString(ShroudDatabase.CharName Name)
  {
    if (Name == ShroudDatabase.CharName.Empty)
      throw new ArgumentException("Name is empty");
    this.Name = Name.ToString();
    this.Gender = Name.Gender;
  }

  public string LocalizedText
  {
    get { return Name; }
  }

  public string DebugText { get { return "Character Name"; } }

  public override bool Equals(object obj)
  {
    // null and values of other types are not equal. Plural is left out of equality.
    if (!(obj is NameWithGenderString))
    {
      return false;
    }
    var other = (NameWithGenderString)obj;
    return Name == other.Name && Gender == other.Gender;
  }

  /// <summary>
  /// Hashes only Name, which stays consistent with Equals because equal objects always share Name.
  /// </summary>
  public override int GetHashCode()
  {
    return (Name ?? String.Empty).GetHashCode();
  }

  /// <summary>
  /// Returns null for a null reference instead of throwing.
  /// </summary>
  public static implicit operator string(NameWithGenderString locString) { return locString != null ? locString.Name : null; }

  public override string ToString()
  {
    return Name;
  }

  /// <summary>
  /// Explicit IGender members expose the stored enum as its underlying int, along with the Plural
  /// flag.
  /// </summary>
  int Quavolia.Common.LocStringFormatting.IGender.Gender
  {
    get { return (int)this.Gender; }
  }

  bool Quavolia.Common.LocStringFormatting.IGender.Plural
  {
    get { return this.Plural; }
  }
}

/// <summary>
/// Wraps text entered by users so it is shown verbatim. The constructor rejects null, but a
/// default-constructed value still has a null Text.
/// </summary>
public struct UserContentString : ILocString
{
  public readonly string Text;

  public UserContentString(string Text)
  {
    if (Text == null)
      throw new ArgumentNullException("Text");
    this.Text = Text;
  }

  public string LocalizedText
  {
    get { return Text; }
  }

  public string DebugText { get { return "User Content"; } }

  public override bool Equals(object obj)
  {
    if (!(obj is UserContentString))
    {
      return false;
    }
    var other = (UserContentString)obj;
    return Text == other.Text;
  }

  public override int GetHashCode()
  {
    return (Text ?? String.Empty).GetHashCode();
  }

  public static implicit operator string(UserContentString locString) { return locString.Text; }

  public override string ToString()
  {
    return Text;
  }

  /// <summary>
  /// Also covers default values, whose Text is null.
  /// </summary>
  public static bool IsNullOrEmpty(UserContentString locString)
  {
    return String.IsNullOrEmpty(locString.Text);
  }
}

public struct NotLocalizedString : ILocString
{
  public readonly string Text;

  public NotLocalizedString(string Text)
  {
    if (Text == null)
      throw new ArgumentNullException("Text");
    this.Text = Text;
  }

  /// <summary>
  /// Takes the builder's contents at this moment; later appends do not change Text.
  /// </summary>
  public NotLocalizedString(StringBuilder Builder)
  {
    if (Builder == null)
      throw new ArgumentNullException("Builder");
    this.Text = Builder.ToString();
  }

  public string LocalizedText
  {
    get { return Text; }
  }

  public string DebugText { get { return "Non-localized content"; } }

  public override bool Equals(object obj)
  {
    if (!(obj is NotLocalizedString))
    {
      return false;
    }
    var other = (NotLocalizedString)obj;
    return Text == other.Text;
  }

  public override int GetHashCode()
  {
    return (Text ?? String.Empty).GetHashCode();
  }

  public static implicit operator string(NotLocalizedString locString) { return locString.Text; }

  public override string ToString()
  {
    return Text;
  }
}

public struct NeedsLocalizationString : ILocString
{
  public readonly string Text;
  public readonly string StackTrace;
  public readonly string Debug;

  public NeedsLocalizationString(string Text, string DebugMessage)
  {
    if (Text == null)
      throw new ArgumentNullException("Text");
    if (DebugMessage == null)
      throw new ArgumentNullException("DebugMessage");
    // Wraps the text in question marks, e.g. "Gold" becomes "?Gold?", the same marker
    // LanguageManager uses for unlocalized asset fields.
    this.Text = string.Format("?{0}?", Text);
    this.Debug = DebugMessage;
    // Throwing and catching here captures the stack trace of the construction site. The trace is
    // stored in StackTrace and logged without interrupting the caller.
    try
    {
      throw new Exception(String.Format("NeedsLocalization: text:\"{0}\", debug:\"{1}\")", Text, DebugMessage));
    }
    catch (Exception ex)
    {
      StackTrace = ex.StackTrace;
      PortDebug.LogException(ex);
    }
  }

  public string LocalizedText
  {
    get { return Text; }
  }

  public string DebugText { get { return Debug; } }

  /// <summary>
  /// Equality and hashing use only the marked Text; Debug and StackTrace are ignored.
  /// </summary>
  public override bool Equals(object obj)
  {
    if (!(obj is NeedsLocalizationString))
    {
      return false;
    }
    var other = (NeedsLocalizationString)obj;
    return Text == other.Text;
  }

  public override int GetHashCode()
  {
    return (Text ?? String.Empty).GetHashCode();
  }

  public static implicit operator string(NeedsLocalizationString locString) { return locString.Text; }

  public override string ToString()
  {
    return Text;
  }
}

public class LoadedFromAssetString : ILocString
{
  public readonly string Text;
  public readonly string AssetFile;

  /// <summary>
  /// Rejects empty text as well as null. AssetFile may be empty but not null, and it serves as the
  /// DebugText.
  /// </summary>
  public LoadedFromAssetString(string Text, string AssetFile)
  {
    if (String.IsNullOrEmpty(Text))
      throw new ArgumentException("Cannot be null or empty", "Text");
    if (AssetFile == null)
      throw new ArgumentNullException("AssetFile");
    this.Text = Text;
    this.AssetFile = AssetFile;
  }

  public string LocalizedText
  {
    get { return Text; }
  }

  public string DebugText { get { return AssetFile; } }

  /// <summary>
  /// Equality ignores AssetFile, so identical text loaded from two assets compares equal.
  /// </summary>
  public override bool Equals(object obj)
  {
    if (!(obj is LoadedFromAssetString))
    {
      return false;
    }
    var other = (LoadedFromAssetString)obj;
    return Text == other.Text;
  }

  public override int GetHashCode()
  {
    return (Text ?? String.Empty).GetHashCode();
  }

  public static implicit operator string(LoadedFromAssetString locString) { return locString != null ? locString.LocalizedText : null; }

  public override string ToString()
  {
    return LocalizedText;
  }
}
