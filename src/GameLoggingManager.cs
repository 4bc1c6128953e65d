/*
 * Holds one network logger that can be assigned only once, because a second assignment throws, and
 * forwards events to it. Events logged before the assignment are dropped.
 */
using System;
using UnityEngine;
using LegacyDragonSpireAssembly;

internal static class GameLoggingManager
{
    private static NetworkLogging _networkLogging;

    public static NetworkLogging NetworkLogging
    {
        set
        {
            if (_networkLogging != null)
                throw new InvalidOperationException();
            _networkLogging = value;
        }
    }

    internal static void LogEvent(string message, LogType logType)
    {
        if (_networkLogging == null)
            return;
        _networkLogging.LogEvent(message, logType);
    }
}
