/*
 * Builds version strings from a fixed major and build number, the pointer width of the running
 * process and a date.
 */
using System;

public class GameVersion
{
    private const int MAJOR = 0;
    private const int BUILD = 121;
    private const string DATE = "00.00.00";

    public static int Build
    {
        get
        {
            return BUILD;
        }
    }

    public static string Description
    {
        get
        {
            return string.Format("{0}.{1}", MAJOR, BUILD);
        }
    }

    public static string GetFullVersionString()
    {
        // With build 121 in a 64-bit process this reads "SotA.EarlyAccess.Linux.64.121.Date."
        // followed by Date. A build of 0 gives an empty string instead.
        string versionString = "SotA.EarlyAccess." + GameVersion.Platform + "." +
            GameVersion.Bit + "." +
            GameVersion.Build + ".Date." +
            GameVersion.Date;

        if (Build.ToString() == "0")
        {
            versionString = string.Empty;
        }

        return versionString;
    }

    public static string Date
    {
        get
        {
            // While DATE holds the placeholder "00.00.00", the current local date is returned in
            // MM.dd.yy form instead.
            if (GameVersion.DATE.Equals("00.00.00"))
                return DateTime.Now.ToString("MM.dd.yy");
            return GameVersion.DATE;
        }
    }

    public static string Platform
    {
        get
        {
            return "Linux";
        }
    }

    public static int Bit
    {
        get
        {
            // IntPtr.Size is 4 or 8 bytes, which gives 32 or 64.
            return IntPtr.Size * 8;
        }
    }
}
