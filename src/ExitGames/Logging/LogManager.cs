/*
 * Returns a new UnityLogger on each call, so no two callers share one logger.
 */
namespace ExitGames.Logging
{
    public static class LogManager
    {
        public static ILogger GetCurrentClassLogger()
        {
            return new UnityLogger();
        }
    }
}
