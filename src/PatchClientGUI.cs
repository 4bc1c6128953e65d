using System;
using System.IO;

/// <summary>
/// What the client shares with the patcher that installs and updates it.
/// </summary>
public static class PatchClientGUI
{
    private const string kSharedFolderName = "PatchClient";

    /// <summary>
    /// The folder under the user's application data where the client and the patcher keep their
    /// shared files (Language.txt, Partner.txt); created when missing. It is read from static
    /// constructors, so it never throws: when the folder cannot be made, the temp folder is used.
    /// </summary>
    public static string GetSharedFileDirectory()
    {
        try
        {
            var directory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), kSharedFolderName);
            Directory.CreateDirectory(directory);
            return directory;
        }
        catch (Exception ex)
        {
            PortDebug.LogException(ex);
            return Path.GetTempPath();
        }
    }
}
