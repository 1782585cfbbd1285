// Stand-in for Bugly (the crash-report service is not rebuilt): it accepts its configuration and reports nothing.
public static class BuglyAgent
{
    public static void ConfigDefault(string channel, string version, string user, long delay) { }

    public static void ConfigDebugMode(bool enable) { }

    public static void InitWithAppId(string appId) { }

    public static void EnableExceptionHandler() { }
}
