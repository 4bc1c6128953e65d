using UnityEngine;

/// <summary>
/// This enum is used to help with text coloring.
///
/// A enum is just a list of possible values that a variable can aquire.
/// For example, if we have a TextColor variable, it can only be assigned
/// one of the possible values inside the definition below:
///
/// Ex.
///    TextColor color = TextColor.Default; // valid
///    TextColor color = TextColor.White; // valid
///    TextColor color = TextColor.TenGallonHat; // not valid, not part of the definition.
/// </summary>
public enum TextColor
{
    Default,
    White,
    Black,
    Cream,
    Gold,
    Gray,
    LightGray,
    Green,
    LightGreen,
    Blue,
    LightBlue,
    Cyan,
    Purple,
    Red,
    RedOrange,
    /// <summary>
    /// Orange and Yellow are numbered out of declaration order: RedOrange is 14, Yellow 15, Orange
    /// 16.
    /// </summary>
    Orange = 16,
    Yellow = 15,
    Peach = 17,
    /// <summary>
    /// Brown becomes 18, one past Peach. Inserting members earlier renumbers unnumbered ones.
    /// </summary>
    Brown
}
