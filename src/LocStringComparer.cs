/*
 * Compares and hashes ILocString values for collections, delegating equality and ordering to
 * LocStringExt.
 */
using System.Collections.Generic;

class LocStringComparer : IEqualityComparer<ILocString>, IComparer<ILocString> {

  public bool Equals(ILocString x, ILocString y)
  {
    return LocStringExt.TextEquals(x, y);
  }

  /// <summary>
  /// Hashes by LocalizedText; obj must be non-null.
  /// </summary>
  public int GetHashCode(ILocString obj)
  {
    return obj.LocalizedText.GetHashCode();
  }

  public int Compare(ILocString x, ILocString y)
  {
    return LocStringExt.CompareTo(x, y);
  }
}
