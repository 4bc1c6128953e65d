/*
 * Identifies a localizable string by its Id text; Empty is the default value, with a null Id.
 * Equality compares Id ordinally, and hashing treats a null Id like the empty string.
 */
using System;

[Serializable]
public struct LocId
{
  public static LocId Empty;
  public readonly string Id;

  public LocId(string Id)
  {
    this.Id = Id;
  }

  public static LocId GenerateNewId()
  {
    return new LocId(ShroudDatabase.MongoObjectId.GenerateNewId().Id);
  }

  public override string ToString()
  {
    return Id;
  }

  public override bool Equals(object obj)
  {
    if (!(obj is LocId))
    {
      return false;
    }
    var other = (LocId)obj;
    return Id == other.Id;
  }

  public override int GetHashCode()
  {
    return (Id ?? String.Empty).GetHashCode();
  }

  public static bool operator ==(LocId lhs, LocId rhs) { return lhs.Id == rhs.Id; }
  public static bool operator !=(LocId lhs, LocId rhs) { return lhs.Id != rhs.Id; }
}
