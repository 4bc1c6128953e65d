// Stand-in for the NGUI plug-in: NGUIText, shared text layout state, colour codes and wrapping.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Text helpers working on a shared layout state that a label loads with UpdateNGUIText.
/// Layout is plain: every character advances fontSize / 2 pixels (at least 1) and a line is
/// fontSize pixels high.
/// </summary>
public static class NGUIText {
    public enum Alignment {
    }

    public static int fontSize = 16;
    public static int rectWidth;
    public static int rectHeight;
    public static int regionWidth;
    public static int regionHeight;

    /// <summary>Returns the colour as six hex digits, RRGGBB (alpha dropped).</summary>
    public static string EncodeColor(Color c) {
        Color32 c32 = c;
        return c32.r.ToString("X2") + c32.g.ToString("X2") + c32.b.ToString("X2");
    }

    /// <summary>Reads a colour from six (RRGGBB, opaque) or eight (RRGGBBAA) hex digits.</summary>
    public static Color ParseColor(string text) {
        if (text == null || (text.Length != 6 && text.Length != 8)) {
            throw new FormatException("Not an RRGGBB or RRGGBBAA colour: " + text);
        }
        float a = text.Length == 8 ? Channel(text, 6) : 1f;
        return new Color(Channel(text, 0), Channel(text, 2), Channel(text, 4), a);
    }

    private static float Channel(string text, int index) {
        return Convert.ToByte(text.Substring(index, 2), 16) / 255f;
    }

    /// <summary>
    /// Breaks text into lines at spaces so each line fits regionWidth, keeping at most
    /// regionHeight / fontSize lines. Existing line breaks are kept. With keepCharCount a break
    /// only replaces a space, so a word longer than a line stays whole (and the text does not
    /// fit); without it such a word is cut across lines. finalText gets the lines that fit.
    /// Returns false when the text does not fit the region.
    /// </summary>
    public static bool WrapText(string text, out string finalText, bool keepCharCount) {
        int perLine = regionWidth / Math.Max(1, fontSize / 2);
        int maxLines = fontSize < 1 ? 0 : regionHeight / fontSize;
        if (perLine < 1 || maxLines < 1) {
            finalText = "";
            return false;
        }

        bool fits = true;
        var lines = new List<string>();
        foreach (string paragraph in (text ?? "").Split('\n')) {
            string line = null;
            foreach (string word in paragraph.Split(' ')) {
                if (line == null) {
                    line = word;
                } else if (line.Length + 1 + word.Length <= perLine) {
                    line += " " + word;
                } else {
                    lines.Add(line);
                    line = word;
                }
                for (; line.Length > perLine; line = line.Substring(perLine)) {
                    if (keepCharCount) {
                        fits = false;
                        break;
                    }
                    lines.Add(line.Substring(0, perLine));
                }
            }
            lines.Add(line);
        }

        if (lines.Count > maxLines) {
            lines.RemoveRange(maxLines, lines.Count - maxLines);
            fits = false;
        }
        finalText = string.Join("\n", lines.ToArray());
        return fits;
    }
}
