/*
 * Page that reloads the application's shared GWA data each time it is requested and shows in a
 * label whether the reload succeeded.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public class Reload : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected System.Web.UI.WebControls.Label labWynik;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    protected void Page_Load( object sender, EventArgs e )
    {
      // Every exception is caught and replaced by the failure text, so no error detail reaches the
      // response and none is rethrown.
      try
      {
        StaticFunctions.InitGWA( Application );
        labWynik.Text = "Słowniki oraz szablony XSLT zostały uaktualnione";
      }
      catch
      {
        labWynik.Text = "Uaktualnianie słowników oraz szablonów XSLT zakończyła się niepowodzeniem";
      }
    }
}
