// Stand-in for Bugly (the crash-report service is not rebuilt): keeps the configuration it is given.
public static class BuglyAgent
{
    public static string Channel { get; private set; }
    public static string Version { get; private set; }
    public static string User { get; private set; }
    public static long Delay { get; private set; }
    public static bool DebugMode { get; private set; }
    public static string AppId { get; private set; }
    public static bool ExceptionHandlerEnabled { get; private set; }

    public static void ConfigDefault(string channel, string version, string user, long delay)
    {
        Channel = channel;
        Version = version;
        User = user;
        Delay = delay;
    }

    public static void ConfigDebugMode(bool enable) => DebugMode = enable;

    public static void InitWithAppId(string appId) => AppId = appId;

    /// <summary>
    /// Only sets the flag; unlike Bugly, it registers no exception handler and nothing is reported.
    /// </summary>
    public static void EnableExceptionHandler() => ExceptionHandlerEnabled = true;
}
