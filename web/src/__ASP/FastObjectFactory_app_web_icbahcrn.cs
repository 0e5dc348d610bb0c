/*
 * Holds one static method for each compiled page and for the master page. Each method creates a
 * new instance with a direct constructor call.
 */
namespace __ASP {
    using System.Web;
    using System.Web.Caching;
    using System.Web.Profile;
    using System.Web.Query.Dynamic;
    using System.Web.Security;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    
    
    internal class FastObjectFactory_app_web_icbahcrn {
        
        /// <summary>
        /// The private constructor and the all-static members mean this class is only a holder for
        /// its factory methods.
        /// </summary>
        private FastObjectFactory_app_web_icbahcrn() {
        }
        
        /// <summary>
        /// Every factory returns object, so all of them share one parameterless signature.
        /// </summary>
        private static object Create_ASP_download_aspx() {
            return new ASP.download_aspx();
        }
        
        private static object Create_ASP_monitor_aspx() {
            return new ASP.monitor_aspx();
        }
        
        private static object Create_ASP_downloadcsv_aspx() {
            return new ASP.downloadcsv_aspx();
        }
        
        private static object Create_ASP_podglad_aspx() {
            return new ASP.podglad_aspx();
        }
        
        private static object Create_ASP_sessionend_aspx() {
            return new ASP.sessionend_aspx();
        }
        
        /// <summary>
        /// The master page is built through its generated subclass, which assembles the control
        /// tree, rather than through the code-behind MasterPage.
        /// </summary>
        private static object Create_ASP_masterpage_master() {
            return new ASP.masterpage_master();
        }
        
        private static object Create_ASP_reload_aspx() {
            return new ASP.reload_aspx();
        }
    }
}
