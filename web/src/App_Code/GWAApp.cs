using System;

/// <summary>
/// Settings of the running site, read once from appSettings by Application_Start and shared by
/// every page through the single Instance.
/// </summary>
public class GWAApp
{
    private static readonly GWAApp instance = new GWAApp();

    public static GWAApp Instance
    {
        get { return instance; }
    }

    private GWAApp()
    {
    }

    public string appDir;
    public string workDir;
    public string workDirUrl;
    public string htmlDocDir;
    public string versionNo;
    public string timeout;
    public bool isOfflineVersion;
    public bool schemaValidation;

    /// <summary>
    /// Notice from the version server written at the top of every editor page; empty when there is
    /// none.
    /// </summary>
    public string HtmlMessage = "";
}
