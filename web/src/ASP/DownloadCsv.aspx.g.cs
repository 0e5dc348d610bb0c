namespace ASP {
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
    
    
    [global::System.Runtime.CompilerServices.CompilerGlobalScopeAttribute()]
    public class downloadcsv_aspx : global::DownloadCsv, System.Web.SessionState.IRequiresSessionState, System.Web.IHttpHandler {
        
        private static bool @__initialized;
        
        private static object @__fileDependencies;
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public downloadcsv_aspx() {
            string[] dependencies;
            this.AppRelativeVirtualPath = "~/DownloadCsv.aspx";
            if ((ASP.downloadcsv_aspx.@__initialized == false)) {
                dependencies = new string[2];
                dependencies[0] = "~/DownloadCsv.aspx";
                dependencies[1] = "~/DownloadCsv.aspx.cs";
                ASP.downloadcsv_aspx.@__fileDependencies = this.GetWrappedFileDependencies(dependencies);
                ASP.downloadcsv_aspx.@__initialized = true;
            }
            this.Server.ScriptTimeout = 30000000;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void @__BuildControlTree(ASP.downloadcsv_aspx @__ctrl) {
            this.InitializeCulture();
            @__ctrl.EnableEventValidation = false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();
            this.@__BuildControlTree(this);
            this.AddWrappedFileDependencies(ASP.downloadcsv_aspx.@__fileDependencies);
            this.Request.ValidateInput();
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override int GetTypeHashCode() {
            return 1742193811;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override void ProcessRequest(global::System.Web.HttpContext context) {
            base.ProcessRequest(context);
        }
    }
}
