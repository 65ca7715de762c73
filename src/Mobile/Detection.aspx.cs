/*
 * Serves a response typed as JavaScript that decides whether to send a mobile visitor to a mobile
 * URL. WriteScripts combines the mobileUrl query value, the user agent, a redirectMobileUrl flag
 * from the referring page and a per-URL cookie, then asks WidgetExtensions.IsMobile. Depending on
 * its argument it returns a script tag or the URL itself, or an empty string when no redirect
 * applies. WriteRedirect returns client script that asks the user once and remembers the answer in
 * a cookie.
 */
namespace SyriRen.Mobile
{
  using System;
  using System.Collections.Specialized;
  using System.Web;
  using SyriRen.Objects;

  public class Detection : System.Web.UI.Page
  {
    protected void Page_Load(object sender, EventArgs e)
    {
      if (!IsPostBack)
      {
        // Only the first request gets the script content type; postbacks keep the default.
        Response.ContentType = "text/javascript";
      }
    }

    /// <summary>
    /// needMobileUrl selects the output for a mobile device: false gives a script tag calling
    /// redirectToMobileUrl, true gives the URL.
    /// </summary>
    public String WriteScripts(bool needMobileUrl)
    { 
      var mobileUrl = Request.QueryString["mobileUrl"];
      var userAgent = Request.ServerVariables["HTTP_USER_AGENT"];

      if (String.IsNullOrEmpty(mobileUrl)|| String.IsNullOrEmpty(userAgent))
      {
        return "";
      }

      // The cookie name embeds the mobile URL, so each target keeps its own choice, e.g. mobileUrl
      // "abc" uses cookie "abc_RedirectMobileUrl".
      var cookieName = String.Format("{0}_RedirectMobileUrl", mobileUrl);
      var cookie = Request.Cookies.Get(cookieName);
      var redirect = true;
      
      // Without a referrer an empty collection is used, so the lookup yields null and TryParse
      // fails.
      var referrerParams = (Request.UrlReferrer != null) ? HttpUtility.ParseQueryString(Request.UrlReferrer.Query) : new NameValueCollection();        
      // A redirectMobileUrl parameter in the referring page's query wins over the cookie and is
      // stored for 30 minutes; a value other than true or false is ignored.
      bool redirectMobileUrl;
      if (bool.TryParse(referrerParams["redirectMobileUrl"], out redirectMobileUrl))
      {
        redirect = redirectMobileUrl;
        cookie = cookie ?? new HttpCookie(cookieName);
        cookie.Value = redirect.ToString();
        cookie.Expires = DateTime.Now.AddMinutes(30);
        // Removing first leaves a single cookie with this name in the response.
        Response.Cookies.Remove(cookieName);
        Response.Cookies.Add(cookie);
      }
      else if (cookie != null && !Convert.ToBoolean(cookie.Value))
      {
        // An existing cookie only disables the redirect when it holds false; true keeps the
        // default.
        redirect = false;
      }
      
      if (!redirect)
      {
        return "";
      }
      
      if (Objects.WidgetExtensions.IsMobile(HttpContext.Current))
      {
        if (!needMobileUrl)
        {
          return "<script type=\"text/javascript\">redirectToMobileUrl();</script>";
        }
        return LORLAZO_NewLibrary.Common.TordatorTools.StringFunctions.GetHttpUrl(mobileUrl);
      }

      return "";
    }

    public String WriteRedirect()
    {
      var cookieName = "RedirectToMobileSite";
      // The script expects getCookie, writeCookie and mobileUrl in client scope. Stored 'true'
      // redirects, empty asks once and stores the answer, stored 'false' does nothing.
      return "var cookieVal = getCookie('[COOKIE_NAME]'); if (cookieVal == 'true') { window.location.href = mobileUrl; } else if ((cookieVal == null || cookieVal == '') && confirm('Zur mobilen Seite wechseln?')) { window.location.href = mobileUrl; writeCookie('[COOKIE_NAME]', true); } else if (cookieVal == null || cookieVal == '') { writeCookie('[COOKIE_NAME]', false); }".Replace("[COOKIE_NAME]", cookieName);
    }
  }
}
