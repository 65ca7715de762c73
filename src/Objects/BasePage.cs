/*
 * Base page for the widget pages that adds query-string driven settings to the library base page.
 * It covers language, channel, property id, resource URLs and field texts. Property depends on
 * PropertyID, which reads the property_id query value through GetConfigVar and writes an error
 * script when the id is missing and required. Field texts come from one stored procedure; a query
 * value of the same name overrides a text.
 */
namespace SyriRen.Objects
{
  using System;
  using System.Web;
  using LORLAZO_NewLibrary.ObjectFactory;
  using static GlobalLibrary.Common.Enums;
  using GlobalLibrary.Common.Tools;
  using GlobalLibrary.DBAccess;
  using GlobalLibrary.Objects;

  public class BasePage : LORLAZO_NewLibrary.Objects.Base.BasePage
  {
    public override int Language
    {
      get
      {
        // The language code is compared in lower case, e.g. "EN-US" gives English; an unknown or
        // missing code falls back to the base value.
        if (this.Request.QueryString["language"] != null)
        {
          switch (this.Request.QueryString["language"].ToLower())
          {
            case "de-de":
              return (int)Languages.German;
            case "en-us":
              return (int)Languages.English;
            case "fr-fr":
              return (int)Languages.French;
            case "it-it":
              return (int)Languages.Italian;
            case "nl-nl":
              return (int)Languages.Dutch;
          }
        }
        return base.Language;
      }
      set
      {
        base.Language = value;
      }
    }

    public Languages ContentLanguage
    {
      get
      {
        return (Languages)Language;
      }
    }

    public Uri UrlReferrer
    {
      get
      {
        // Falls back to the current URL when the browser sent no referrer.
        return (Request.UrlReferrer ?? Request.Url);
      }
    }

    /// <summary>
    /// Derived pages return false to let PropertyID pass -1 through without writing an error.
    /// </summary>
    public virtual bool RequirePropertyID { get { return true; } }

    public string ChannelDirectory
    {
      get { return GetConfigVar("channel"); }
    }

    public int? PropertyID
    {
      get
      {
        // A missing or non-numeric value cannot convert to int, so GetConfigVar returns the -1
        // default.
        int? propId = GetConfigVar("property_id", -1);
        if (propId == -1 && RequirePropertyID)
        {
          propId = null;
          ShowError("property_id parameter missing!");
        }
        return propId;
      }
    }

    private LORLAZO_NewLibrary.Objects.Property _property;
    public LORLAZO_NewLibrary.Objects.Property Property
    {
      get
      {
        // The loaded property is cached per page instance. For a missing or non-positive id it
        // stays null, and the check runs again on each access.
        if (_property == null)
        {
          if (PropertyID.GetValueOrDefault(-1) > 0)
          {
            _property = TordatorFactory.Property(PropertyID.Value);            
          }
        }
        return _property;
      }
    }

    public string JsResource
    {
      // Protocol-relative, so the page's scheme is reused; unlike CssResource the port is never
      // added.
      get { return String.Format("//{0}/resources/js", Request.Url.Host); }
    }

    public string CssResource
    {
      get
      {
        var resource = "//{0}/resources/css";
        // For local hosts the port is kept, e.g. host "localhost", port 8080 gives
        // "//localhost:8080/resources/css".
        if(IsLocal)
        {
           var host = String.Format("{0}:{1}", Request.Url.Host, Request.Url.Port);
           resource = String.Format(resource, host);
        }
        else
        {
          resource = String.Format(resource, Request.Url.Host);
        }
        return resource;
      }
    }

    public bool IsLocal
    {
      get
      {
        bool isLocal = false;
        try
        {
           // Any exception while reading the URL leaves the result false.
           isLocal = Request.Url.Host.Contains("local");
        }
        catch {}
        return isLocal;
      }
    }

    public override ExtendedDataSet FieldTexts(Languages language)
    {
      // The group value -1 is passed as the label group; the overload below adds a field name to
      // the same procedure.
      var parameterNames = new[] { "@IN_Sprache", "@IN_BeschriftungsGruppe" };
      var valuesToSet = new object[] { (int) language, -1 };

      return DataAccessClass.StoredProcTordator("sp_LORLAZO_CF_FeldBeschriftungBook", parameterNames, valuesToSet);
    }

    public override ExtendedDataSet FieldTexts(Languages language, string fieldName)
    {
      var parameterNames = new[] { "@IN_FeldName", "@IN_Sprache", "@IN_BeschriftungsGruppe" };
      var valuesToSet = new object[] { fieldName, (int) language, -1 };

      return DataAccessClass.StoredProcTordator("sp_LORLAZO_CF_FeldBeschriftungBook", parameterNames, valuesToSet);
    }

    protected override string CachingKey { get { return "SYRIREN"; } }

    public T GetConfigVar< T >(string name, T defaultValue)
    {
      try
      {
        // A missing key gives null. Converting null to a value type throws, so the default is
        // returned. For string it yields null, not the default.
        return (T)Convert.ChangeType(Request.QueryString[name], typeof(T));
      }
      catch (Exception)
      {
        return defaultValue;
      }
    }

    public void ShowError(string msg)
    {
      // The message is written as a document.write statement because these pages answer with
      // script; it is inserted without escaping.
      Response.Write(string.Format("document.write('<div style=\"width: 180px\"><span style=\"font-size: 11px; font-family: arial; color: red; font-weight: bold;\">An error has occured:<br />{0}</span></div>');", msg));
    }

    protected string GetFieldText(string fieldName, Languages language)
    {
      // A non-empty query value of the same name overrides the stored text.
      if (!String.IsNullOrEmpty(Request.QueryString[fieldName]))
      {
        return HttpUtility.UrlDecode(Request.QueryString[fieldName]);
      }
      return base.GetFieldText(fieldName);
    }

    protected string GetUrlReferrerQueryParam(string key)
    {
      if (UrlReferrer == null || string.IsNullOrEmpty(UrlReferrer.Query)) return null;

      // The leading "?" is stripped, pairs are split on "&", and keys are compared
      // case-insensitively. For "?a=1&B" and key "b" the result is the empty string. A key that
      // never occurs returns null. Values are not URL-decoded.
      foreach (var param in UrlReferrer.Query.Replace("?", string.Empty).Split('&'))
      {
        var keyValue = param.Split('=');
        if (keyValue[0].ToLower() == key.ToLower())
        {
          return keyValue.Length > 1 ? keyValue[1] : string.Empty;
        }
      }

      return null;
    }
  }
}
