/*
 * Empty web form page holding one form; Page_Load does nothing.
 */
namespace SyriRen.Mobile
{
  using System;
  using System.Web.UI.HtmlControls;

  public class Example : System.Web.UI.Page
  {
    protected HtmlForm form1;

    protected void Page_Load(object sender, EventArgs e)
    {

    }
  }
}
