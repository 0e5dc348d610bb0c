/*
 * Code-behind base for the site master page. The generated subclass builds the script manager,
 * content placeholder and form, and stores them in these protected fields.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public class MasterPage : System.Web.UI.MasterPage
{
    protected System.Web.UI.ScriptManager ScriptManager1;
    protected System.Web.UI.WebControls.ContentPlaceHolder ContentPlaceHolder1;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    /// <summary>
    /// Empty: the whole layout comes from the generated control tree.
    /// </summary>
    protected void Page_Load( object sender, EventArgs e )
    {

    }
}
