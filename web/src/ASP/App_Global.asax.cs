/*
 * Sets up application-wide state in the GWAApp singleton from configuration at startup, logs
 * unhandled errors, and names and clears per-session work folders. When the configured timeout
 * marks an offline install, startup also downloads a version XML file, and an offline entry
 * matching versionNo supplies an HTML message. Session_Start builds the DirName that the error log
 * and ClearDirectory rely on.
 */
using System;
using System.Configuration;
using System.IO;
using System.Xml;
using System.Net;
using System.Web;
using System.Web.Profile;
using System.Runtime.CompilerServices;

namespace ASP
{
    [CompilerGlobalScopeAttribute()]
public class global_asax : HttpApplication
{
    /// <summary>
    /// Any download or XML failure is swallowed, so startup continues and HtmlMessage keeps
    /// whatever value it already had.
    /// </summary>
    private void GetVersionInfoFromServer()
    {
        try
        {
            string url = "http://www.generator.example/version.xml";


            WebClient client = new WebClient();
            Stream stream = client.OpenRead(url);
            StreamReader reader = new StreamReader(stream);



            string infoString = reader.ReadToEnd();
            stream.Close();

            XmlDocument xmlInfo = new XmlDocument();
            xmlInfo.LoadXml(infoString);

            // Cleared before the lookup so that a version with no offline entry ends with an empty
            // message.
            GWAApp.Instance.HtmlMessage = "";

            // Selects the first offline element with a version child equal to versionNo; the value
            // is inserted without quotes, so the XPath compares it as a number.
            XmlNode offlineNode = xmlInfo.DocumentElement.SelectSingleNode("offline[version[.=" + GWAApp.Instance.versionNo + "][1]]");

            if (offlineNode != null)
            {
                GWAApp.Instance.HtmlMessage = offlineNode.SelectSingleNode("messageHtml[1]").InnerText;
            }
        }
        catch
        {

        }
    }

    void Application_Start(object sender, EventArgs e)
    {
        // Each "$" becomes the physical path returned by Server.MapPath("."), so "$\work" resolves
        // under the application root.
        GWAApp.Instance.appDir = ConfigurationManager.AppSettings["appDir"].Replace("$", Server.MapPath("."));
        GWAApp.Instance.workDir = ConfigurationManager.AppSettings["workDir"].Replace("$", Server.MapPath("."));
        GWAApp.Instance.workDirUrl = ConfigurationManager.AppSettings["workDirUrl"].Replace("$", Server.MapPath("."));
        GWAApp.Instance.htmlDocDir = ConfigurationManager.AppSettings["htmlDocDir"].Replace("$", Server.MapPath("."));
        GWAApp.Instance.versionNo = ConfigurationManager.AppSettings["versionNo"].Replace("$", Server.MapPath("."));
        GWAApp.Instance.timeout = ConfigurationManager.AppSettings["timeout"];
        // A timeout of 600 marks the offline version and 300 does not; a non-numeric value throws
        // here.
        GWAApp.Instance.isOfflineVersion = int.Parse(GWAApp.Instance.timeout) > 300;
        GWAApp.Instance.schemaValidation = ConfigurationManager.AppSettings["schemaValidation"]=="1";

        if (GWAApp.Instance.isOfflineVersion)
        {
            GetVersionInfoFromServer();
        }

        StaticFunctions.InitGWA(Application);
    }

    void Application_End(object sender, EventArgs e)
    {
    }

    void Application_Error(object sender, EventArgs e)
    {
        try
        {
            // Unwraps to the innermost exception, the one that started the failure.
            Exception inner = Server.GetLastError().GetBaseException();

            string info = inner.ToString();

            String path = (string)Application["workDir"];
            string date = DateTime.Now.ToString("yyyy-MM-dd");
            // One log file per day, opened for appending.
            using (StreamWriter sw = new StreamWriter(path + "\\logTest-" + date + ".txt", true))
            {
                // Checking Context.Session first keeps errors raised without session state from
                // throwing inside this handler.
                if (Context.Session != null && Session["DirName"] != null)
                {
                    sw.Write(Session["DirName"].ToString() + "\n" + info + "\n\n");
                }
                else
                {
                    sw.Write(info + "\n\n");
                }

                sw.Close();
            }
        }
        catch (Exception)
        {
        }
    }
    
    void Session_Start(object sender, EventArgs e)
    {  
        // Date plus session ID names this session's folder under workDir.
        Session["DirName"] = DateTime.Now.ToString("yyyy_MM_dd") + "_" + Session.SessionID;
        Session["ActivateTest"] = 1;
    }

    void Session_End(object sender, EventArgs e)
    {
        Session.Clear();
    }

    void ClearDirectory()
    {
        String path = (string)Application["workDir"];
        // The folder name is appended with no separator, so workDir must end with one.
        if (Directory.Exists(path + (string)Session["DirName"]))
        {
            string[] files = Directory.GetFiles(path + (string)Session["DirName"]);
            foreach (string file in files)
            {
                // Files go first because Directory.Delete without recursion needs an empty folder.
                File.Delete(file);
            }
            Directory.Delete(path + (string)Session["DirName"]);
        }
    }

    void ClearDirectoryAll()
    {
        String path = (string)Application["workDir"];
        // Only immediate subfolders and their direct files are removed; files directly in workDir
        // remain.
        string[] dirs = Directory.GetDirectories(path);
        foreach (string dir in dirs)
        {
            if (Directory.Exists(dir))
            {
                string[] files = Directory.GetFiles(dir);
                foreach (string file in files)
                {
                    File.Delete(file);
                }
                Directory.Delete(dir);
            }
        }
    }
}
}
