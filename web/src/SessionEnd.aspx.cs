/*
 * Code-behind for the page shown after a session has expired. Its message and its link back to
 * Generator.aspx are set in the generated markup class.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public class SessionEnd : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState 
{
    protected System.Web.UI.HtmlControls.HtmlHead Head1;
    protected System.Web.UI.WebControls.Label labSessionEnd;
    protected System.Web.UI.WebControls.HyperLink HyperLink1;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    /// <summary>
    /// Empty, so nothing is computed per request.
    /// </summary>
    protected void Page_Load( object sender, EventArgs e )
    {
    }
}
