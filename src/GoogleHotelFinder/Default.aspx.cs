/*
 * Builds the parts of a JavaScript response for a booking widget: script and stylesheet includes,
 * optional inline button markup, and global lorlazo_* script variables that carry tracking and
 * redirect data. The channel is resolved from the bmid query value, widget settings come from the
 * generic widget tables, and meta-search data comes either from the JSON in the parties parameter
 * or from plain query values. WriteIncludes, WriteHtml and WriteScripts each fill their own buffer
 * and return an empty string when the tracker is inactive. One tracking GUID per page instance
 * links the target URL, the script variables, the posted meta-search record and the Track call.
 * Several properties cache their first result in fields, so their values stay fixed for the rest
 * of the request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

using Newtonsoft.Json;

using static GlobalLibrary.Common.Enums;
using SyriRen.Objects;
using LORLAZO_NewLibrary.ObjectFactory;
using LORLAZO_NewLibrary.Common;
using static LORLAZO_NewLibrary.Common.TordatorEnums;
using LORLAZO_NewLibrary.Common.TordatorTools;
using LORLAZO_NewLibrary.Common.HTTP;
using LORLAZO_NewLibrary.DataAccess.Context;
using LORLAZO_NewLibrary.DataAccess.Linq;
using LORLAZO_NewLibrary.Objects.Common;
using LORLAZO_NewLibrary.Objects.MetaSearch;
using LORLAZO_NewLibrary.Objects.Search;
using LORLAZO_NewLibrary.Objects.Settings;

namespace SyriRen.GoogleHotelFinder
{
    public partial class Default : BasePage
    {
        #region Fields

        /// <summary>
        /// _html, _includes and _scripts are the output buffers of WriteHtml, WriteIncludes and
        /// WriteScripts; they are never cleared, so calling a writer twice on one page instance
        /// repeats its output.
        /// </summary>
        private StringBuilder _html = new StringBuilder();
        private StringBuilder _includes = new StringBuilder();
        private StringBuilder _scripts = new StringBuilder();
        /// <summary>
        /// Created once per page instance; the same value goes into MetaSearchParty.GUID_Tracking,
        /// the trackingid parameter of TargetUrl, lorlazo_trackingId and the Track call, and this
        /// shared value is what ties those records together.
        /// </summary>
        private Guid _trackingId = Guid.NewGuid();
        /// <summary>
        /// Cache for RedirectUrl; an empty or blank value means not yet computed, so a blank result
        /// is computed again on every access.
        /// </summary>
        private String _redirectUrl = "";

        /// <summary>
        /// Cache for the WidgetInfo property, filled on first access.
        /// </summary>
        private WidgetInfo _widgetInfo;

        /// <summary>
        /// Cache for Config; it stays null when no channel matches, so the lookup is repeated on
        /// each access.
        /// </summary>
        private Channel _config;
        /// <summary>
        /// Created lazily by TordatorTo and shared by every query on this page.
        /// </summary>
        private TORDATOR_TODataContext tordatorTo;

        /// <summary>
        /// Shape of the JSON returned by the meta-search request in RedirectUrl; Value holds the id
        /// that is appended there as lorlazo_meta_track_id.
        /// </summary>
        [Serializable]
        public class ToccResponse
        {
            public Default.Meta Meta { get; set; }
            public string Value { get; set; }
        }

        /// <summary>
        /// Status block nested inside ToccResponse.
        /// </summary>
        [Serializable]
        public class Meta
        {
            public string HttpStatus { get; set; }
            public string Host { get; set; }
            public bool IsValid { get; set; }
        }
        #endregion

        #region Enums

        /// <summary>
        /// Chosen by the mode query value; LandingPage also changes the redirect handling in
        /// WriteScripts and the includes in WriteIncludes.
        /// </summary>
        protected enum WidgetModes
        {
            LandingPage,
            Referrer
        }

        /// <summary>
        /// Inactive, Redirect and Inline are read from the widget's Mode setting through
        /// TrackerStatus; TrackRedirect is the status that WriteScripts writes for a landing-page
        /// redirect.
        /// </summary>
        protected enum TrackerStatusTypes
        {
            Inactive,
            Redirect,
            Inline,
            TrackRedirect
        }

        #endregion

        #region Properties

        protected WidgetModes Mode
        {
            get
            {
                WidgetModes result;
                // Parsing ignores case and also accepts numeric strings, so both "landingpage" and
                // "0" give LandingPage; a missing or unknown value falls back to Referrer.
                if (!Enum.TryParse(Request.QueryString["mode"], true, out result))
                {
                    return WidgetModes.Referrer;
                }
                return result;
            }
        }

        /// <summary>
        /// Cached interchange, built on first access and then reused for the rest of the request.
        /// </summary>
        private MetaSearchInterchange _metaSearchInterchange;
        protected MetaSearchInterchange MetaSearchParty
        {
            get
            {
                if (_metaSearchInterchange == null)
                {
                    // There are two sources: a URL-encoded JSON object in the parties parameter,
                    // or individual query parameters when parties is missing or blank.
                    if(!string.IsNullOrWhiteSpace(Request.QueryString["parties"])) 
                    {
                        String json = System.Web.HttpUtility.UrlDecode(Request.QueryString["parties"]);
                        _metaSearchInterchange = (MetaSearchInterchange) JsonConvert.DeserializeObject(json, typeof(MetaSearchInterchange));
                        // Stamps this page's tracking id on the record so that the object posted
                        // in RedirectUrl can be matched to the tracking call.
                        _metaSearchInterchange.GUID_Tracking = _trackingId.ToString();

                        // For the InterfaceChannels.Trivago channel, an account code entry is
                        // added to AdditionalData; it comes from the TrivagoAccountCode query key
                        // when that key exists, and from the built-in default otherwise.
                        if (_metaSearchInterchange.ChannelId == (int) InterfaceChannels.Trivago)
                        {
                            String trivagoAccountCode = "<TRIVAGO_ACCOUNT_CODE>";
                            if (Request.QueryString.AllKeys.Any(o => o == "TrivagoAccountCode"))
                            {
                                trivagoAccountCode = Request.QueryString["TrivagoAccountCode"];
                            }
                            _metaSearchInterchange.AdditionalData.Add(new MetaSearchInterchange.MetaSearchKeyValue
                                                                      {
                                                                          Key = "TrivagoAccountCode", Value = trivagoAccountCode
                                                                      });
                        }
                        
                        // Language
                        var language = !string.IsNullOrWhiteSpace(_metaSearchInterchange.Language) 
                                           ? _metaSearchInterchange.Language
                                           : Request.QueryString["language"];

                        // A language from the JSON takes priority over the language query value.
                        // Names that are not five characters long are normalised through
                        // CultureInfo, and only a five-character result such as "de-DE" is stored;
                        // otherwise the interchange keeps its own value. An unknown culture name
                        // makes the CultureInfo constructor throw.
                        if (!string.IsNullOrWhiteSpace(language))
                        {
                            if (language.Length != 5)
                            {
                                // Kulturnamen
                                var cultureInfo = new System.Globalization.CultureInfo(language);
                                language = cultureInfo.TextInfo.CultureName;
                            }
                            if (language.Length == 5)
                            {
                                _metaSearchInterchange.Language = language;
                            }
                        }

                        // Currency
                        var currency = Request.QueryString["currency"];
                        // A non-blank currency query value replaces the currency from the JSON; a
                        // blank one leaves it unchanged.
                        if (!string.IsNullOrWhiteSpace(currency))
                        {
                            if (currency != _metaSearchInterchange.Currency)
                            {
                                _metaSearchInterchange.Currency = currency;
                            }
                        }
                    }
                    else 
                    { // no toc meta search party defined
                      // e.g.: Direct-link from trivago/traveltainment with defined parameters within the request
                        _metaSearchInterchange = new MetaSearchInterchange();
                        var propertyId = Request.QueryString["property_id"];
                        // property_id is optional, but when present it goes through
                        // Convert.ToInt32, which throws on non-numeric text.
                        if (!string.IsNullOrWhiteSpace(propertyId))
                        {
                            _metaSearchInterchange.PropertyId = Convert.ToInt32(propertyId);
                        }
                        DateTime date;
                        // Dates that cannot be parsed leave the interchange dates at their
                        // defaults.
                        if (DateTime.TryParse(Request.QueryString["arrival"], out date))
                        {
                            _metaSearchInterchange.ArrivalDate = date;
                        }
                        if (DateTime.TryParse(Request.QueryString["departure"], out date))
                        {
                            _metaSearchInterchange.DepartureDate = date;
                        }
                        // A missing interfaceChannelid gives channel 0, because Convert.ToInt32
                        // maps a null string to 0; language and currency are copied without the
                        // normalisation applied on the JSON path.
                        _metaSearchInterchange.ChannelId = Convert.ToInt32(Request.QueryString["interfaceChannelid"]);
                        _metaSearchInterchange.Language = Request.QueryString["language"];
                        _metaSearchInterchange.Currency = Request.QueryString["currency"];
                    }
                }

                return _metaSearchInterchange;
            }
        }

        protected TrackerStatusTypes TrackerStatus
        {
            get
            {
                TrackerStatusTypes result;
                // Reads the widget's Mode setting for the content language; a missing setting or
                // an unknown value both mean Inactive.
                String value = WidgetInfo.Get("Mode", ContentLanguage)?.Value;
                if (!Enum.TryParse(value, true, out result))
                {
                    return TrackerStatusTypes.Inactive;
                }
                return result;
            }
        }

        protected Channel Config
        {
            get
            {
                int bmid;
                // The lookup runs only when bmid is an integer. It includes enabled channels only
                // and loads their configuration, and the first match is cached; a missing or
                // non-numeric bmid leaves Config null.
                if ((_config == null) && (int.TryParse(Request.QueryString["bmid"], out bmid)))
                {
                    ChannelSearchParameters channelParameter = new ChannelSearchParameters();
                    channelParameter.UID = bmid;
                    channelParameter.WithDisabledChannels = false;
                    channelParameter.WithConfig = true;
                    channelParameter.FillObsoleteFields = false;
                    _config = TordatorFactory.Channels(channelParameter).FirstOrDefault();
                }
                return _config;
            }
        }

        protected Boolean IsIbeV4
        {
            get
            {
                var result = false;
                // Any exception, including the one raised when Config is null, gives false, so a
                // page without a channel is never treated as version 4.
                try
                {
                    result = Config.GetConfigVar("Version") == "4";
                }
                catch (Exception) {    }
                return result;
            }
        }

        protected String SiteUrl
        {
            get
            {
                // Uses the channel's Channel setting when a channel exists and falls back to the
                // site_url query value; both pass through StringFunctions.GetHttpUrl.
                if (Config != null)
                {
                    return StringFunctions.GetHttpUrl(Config.GetConfigVar("Channel"));
                }
                return StringFunctions.GetHttpUrl(Request.QueryString["site_url"]);
            }
        }

        /// <summary>
        /// Liefert den <see cref="TOCC"/> Datacontext.
        /// </summary>
        protected TORDATOR_TODataContext TordatorTo
        {
            get
            {
                if (tordatorTo == null)
                {
                    tordatorTo = new TORDATOR_TODataContext();
                }
                return tordatorTo;
            }
        }

        /// <summary>
        /// Liefert die GUID des aktuellen Widgets.
        /// </summary>
        protected Guid WidgetID
        {
            get
            {
                // Picks a fixed widget GUID from the referrer, checking IsTripadvisor, IsTrivago,
                // IsIdealo and IsGoogleHotelFinder in that order; the first match wins. With no
                // referrer or no match, the empty GUID is returned, which makes WidgetInfo load
                // the generic tracker widget instead. The result is not cached.
                Guid result = new Guid();
                if (IsTripadvisor)
                {
                    result = new Guid("89977B55-33C8-4A1D-B985-7DCDBBD5CB88");
                }
                else if (IsTrivago)
                {
                    result = new Guid("109D6969-52D4-4C0F-89E7-E953707C4FEF");
                }
                else if (IsIdealo)
                {
                    result = new Guid("FD12CF79-F547-41F2-AA04-C8DDB859F490");
                }
                else if (IsGoogleHotelFinder)
                {
                    result = new Guid("F12E10F2-BEBE-4B2B-B550-B99D29DBD45C");
                }
                return result;            
            }
        }

        /// <summary>
        /// Liefert den Datensatz des generischen Widget Systems.
        /// </summary>
        protected ds_WD_Instanzen WD_Instanz
        {
            // Requires Config to be non-null, because Config.Property.UID is read; matches on
            // widget and property and takes the first row.
            get { return TordatorTo.ds_WD_Instanzen.FirstOrDefault(o => o.WidgetID == WidgetID && o.KNr == Config.Property.UID); }
        }

        /// <summary>
        /// Liefert den Datensatz des generischen Widget Systems.
        /// </summary>
        protected ds_WD_Data WD_Data
        {
            get
            {
                ds_WD_Data result = null;
                var instance = WD_Instanz;
                if (instance != null)
                {
                    // The data row is linked to the instance through its GUID; the result is null
                    // when no instance exists.
                    result = TordatorTo.ds_WD_Data.FirstOrDefault(o => o.InstanzID == instance.GUID);
                }
                return result;
            }
        }

        /// <summary>
        /// Liefert den Datensatz des generischen Widget Systems.
        /// </summary>
        protected List<ds_WD_Settings> WD_Settings
        {
            get
            {
                var wd_data = WD_Data;
                List<ds_WD_Settings> data = null;
                if (wd_data != null)
                {
                    // Settings are loaded only when the widget has a data row, and they are
                    // filtered by widget and property rather than by instance. A null result, not
                    // an empty list, means there is no data row, which is why RedirectUrl checks
                    // for null.
                    data = TordatorTo.ds_WD_Settings.Where(o => o.WidgetID == WidgetID && o.KNr == Config.Property.UID).ToList();
                }
                return data;
            }
        }

        protected String TargetUrl
        {
            get
            {
                // Without a channel there is no directory to build a URL from, so an empty string
                // is returned.
                if (Config == null)
                {
                    return string.Empty;
                }

                var searchChannelId = "";
                var startOver = true;
                var result = new StringBuilder();
                var host = Request.Url.Host.ToLower();
                var hasQueryString = false;

                // startOver decides whether the tracking and forwarded parameters are added. It
                // stays true unless IsTripadvisor holds and this property has a hotel-id row for
                // that channel; in that case the row's Activ flag decides, with null counted as
                // active.
                if (IsTripadvisor)
                {

                    var hotelIDs = TordatorTo.ds_DM_HotelIDs;
                    if (hotelIDs.Any(h => h.KNr == PropertyID && h.ChannelID == (int) InterfaceChannels.TripAdvisor))
                    {
                        var hotelID = hotelIDs.FirstOrDefault(h => h.KNr == PropertyID && h.ChannelID == (int) InterfaceChannels.TripAdvisor);
                        startOver = hotelID == null ? false : hotelID.Activ ?? true;
                    }
                }

                // Hosts containing "local" get a development base URL chosen by machine name, and
                // every other host gets the production base. All slashes are removed from the
                // Verzeichnis setting, so "/abc/" becomes "abc".
                if (host.Contains("local"))
                {
                    if( Environment.MachineName.ToLower() == "dev-workstation" ) {
                        result.AppendFormat("http://local.ibe.example/channels/{0}/default.aspx", Config.GetConfigVar("Verzeichnis").Replace("/", ""));
                    } else {
                        result.AppendFormat("http://ibe.local.example/channels/{0}/default.aspx", Config.GetConfigVar("Verzeichnis").Replace("/", ""));
                    }
                }
                else
                {
                    result.AppendFormat("https://ibe.booking.example/channels/{0}/default.aspx", Config.GetConfigVar("Verzeichnis").Replace("/", ""));
                }

                // When interfaceChannelid is present it opens the query string, and hasQueryString
                // tells the later parameters whether to start with '?' or '&'.
                searchChannelId = Request.QueryString["interfaceChannelid"];
                if (!searchChannelId.IsNullOrWhiteSpace())
                {
                    result.AppendFormat("?interfaceChannelid={0}", searchChannelId);
                    hasQueryString = true;
                }

                // Example: interfaceChannelid 5 and a referrer query "?a=1" give
                // default.aspx?interfaceChannelid=5&trackingid=<guid>&a=1. Every '?' in the
                // referrer query is turned into '&' so the query can follow the tracking id.
                if (startOver)
                {
                    result.AppendFormat("{0}trackingid={1}", hasQueryString ? "&" : "?", _trackingId);
                    if (UrlReferrer != null && !string.IsNullOrEmpty(UrlReferrer.Query))
                    {
                        result.Append(UrlReferrer.Query.Replace("?", "&"));
                    }

                    var channelSite = Request.QueryString["channelSite"];
                    // channelSite from this request is added only when the referrer query does not
                    // already carry a channelSite, so the key does not appear twice.
                    if (!channelSite.IsNullOrWhiteSpace() && (UrlReferrer == null || !UrlReferrer.Query.Contains("channelSite")))
                    {
                        result.AppendFormat("&channelSite={0}", channelSite);
                    }
                }
                
                return result.ToString();
            }
        }

        protected String RedirectUrl
        {
            get
            { 
                if (Config == null)
                {
                    return string.Empty;
                }
                // Computed once per page and cached in _redirectUrl; only a blank result is
                // computed again.
                if (string.IsNullOrWhiteSpace(_redirectUrl))
                {
                    var _wd_settings = WD_Settings;

                    // Version 4 starts from the channel's Channel setting, replaces it with the
                    // trimmed RedirectUrl widget setting when one exists, and then adds tracking
                    // parameters below.
                    if (IsIbeV4)
                    {
                        _redirectUrl = Config.GetConfigVar("Channel");
                        if( _wd_settings != null ) {
                            if (_wd_settings.Any(o => o.Key == "RedirectUrl"))
                            {
                                _redirectUrl = _wd_settings.First(o => o.Key == "RedirectUrl").Value.Trim();
                            }
                        }

                        var urlqueryparameterDelimiter = "?";
                        // The interchange is posted as JSON with an access_token header. The
                        // returned Value is added as lorlazo_meta_track_id only when the call
                        // reports no error and the body is non-empty; otherwise the URL continues
                        // without it.
                        if(MetaSearchParty != null)
                        {
                            // Interchange objekt an TOC senden
                            var toccRequest = new HttpRequestItem();
                            toccRequest.Url = "https://api.tocc.example/v1/metasearch/set";
                            toccRequest.contentType = "application/json";
                            toccRequest.Headers = new List<HeaderItem>();
                            toccRequest.Headers.Add(new HeaderItem("access_token", "<ACCESS_TOKEN>"));
                            toccRequest.Body = JsonConvert.SerializeObject(MetaSearchParty);
                            
                            var toccResponseItem = HttpUtil.HttpSendRequest(toccRequest);
                            if (!toccResponseItem.ErrOccured)
                            {
                                if (!string.IsNullOrWhiteSpace(toccResponseItem.Message))
                                {
                                    ToccResponse toccResponse = (ToccResponse)JsonConvert.DeserializeObject(toccResponseItem.Message, typeof(ToccResponse));

                                    // The delimiter becomes '&' once the URL already has a query,
                                    // and stays '?' otherwise.
                                    if (_redirectUrl.Contains('?'))
                                    {
                                        urlqueryparameterDelimiter = "&";
                                    }
                                    _redirectUrl = string.Format("{0}{1}lorlazo_meta_track_id={2}", _redirectUrl, urlqueryparameterDelimiter, toccResponse.Value);
                                }
                            }
                        }

                        if (_redirectUrl.Contains("?"))
                        {
                            urlqueryparameterDelimiter = "&";
                        }
                        _redirectUrl = string.Format("{0}{1}lorlazo_ibe_open=true", _redirectUrl, urlqueryparameterDelimiter);

                        if (!_redirectUrl.StartsWith("http"))
                        {
                            _redirectUrl = "http://" + _redirectUrl;
                        }

                    }
                    else
                    {
                        // Other versions use only the RedirectUrl widget setting and add no
                        // parameters; without that setting the result stays empty.
                        if( _wd_settings != null ) {
                            if (_wd_settings.Any(o => o.Key == "RedirectUrl"))
                            {
                                _redirectUrl = _wd_settings.First(o => o.Key == "RedirectUrl").Value.Trim();
                            }
                        }
                    }
                }
                return _redirectUrl;
            }
        }

        protected bool IsLandingpageRedirect()
        {
            // A version 4 channel always counts as a redirect; otherwise only landing-page mode
            // with a redirect URL does. Because of short-circuiting, RedirectUrl, and with it the
            // meta-search request, is evaluated here only in landing-page mode.
            return (Mode == WidgetModes.LandingPage && !RedirectUrl.IsNullOrWhiteSpace()) || IsIbeV4;
        }

        protected bool AppendParameters()
        {
            // Returns the same value as IsLandingpageRedirect, because IsIbeV4 is already one of
            // that method's operands.
            return IsLandingpageRedirect() || IsIbeV4;
        }

        protected WidgetInfo WidgetInfo
        {
            get
            {
                if (_widgetInfo == null)
                {
                    // A known widget GUID loads that widget's instance; otherwise the generic
                    // tracker widget type is loaded for the property and language.
                    if (WidgetID != default(Guid))
                    {
                        _widgetInfo = LORLAZO_NewLibrary.DataAccess.Linq.sp_WD_Instanz_Laden.Load(WidgetID, (int)PropertyID, (Languages)Language);
                    }
                    else
                    {
                        _widgetInfo = LORLAZO_NewLibrary.DataAccess.Linq.sp_WD_Instanz_Laden.Load(WidgetTypes.Tracker, (int)PropertyID, (Languages)Language);
                    }
                }
                return _widgetInfo;
            }
        }

        protected bool IsInactive
        {
            get
            {
                // Only referrer mode can be inactive, so landing-page mode always produces output.
                return Mode == WidgetModes.Referrer && TrackerStatus == TrackerStatusTypes.Inactive;
            }
        }

        /// <summary>
        /// Each of these four checks looks for a page name in the lower-cased absolute referrer
        /// URI, so the match ignores case; without a referrer each check is false.
        /// </summary>
        private bool IsTripadvisor
        {
            get
            {
                if (UrlReferrer != null)
                {
                    return UrlReferrer.AbsoluteUri.ToLower().Contains("tripadvisor.aspx");
                }
                return false;
            }
        }

        private bool IsTrivago
        {
            get
            {
                if (UrlReferrer != null)
                {
                    return UrlReferrer.AbsoluteUri.ToLower().Contains("trivago.aspx");
                }
                return false;
            }
        }

        private bool IsIdealo
        {
            get
            {
                if (UrlReferrer != null)
                {
                    return UrlReferrer.AbsoluteUri.ToLower().Contains("idealo.aspx");
                }
                return false;
            }
        }

        private bool IsGoogleHotelFinder
        {
            get
            {
                if (UrlReferrer != null)
                {
                    return UrlReferrer.AbsoluteUri.ToLower().Contains("hotelfinder.aspx");
                }
                return false;
            }
        }

        #endregion

        #region Methods

        protected void Page_Load(Object sender, EventArgs e)
        {
            // Marks the whole response as JavaScript.
            Response.ContentType = "text/javascript";
        }

        public String WriteHtml()
        {
            // Returns nothing for an inactive tracker. Otherwise the markup for the mode is
            // followed by the hidden lorlazo_tracking container; landing-page mode gets only the
            // container, because its own markup is empty.
            if (IsInactive)
            {
                return string.Empty;
            }

            switch (Mode)
            {
                case WidgetModes.LandingPage:
                    WriteLandingPageHtml();
                    break;
                case WidgetModes.Referrer:
                    WriteReferrerHtml();
                    break;
            }

            _html.Append("<div id=\"lorlazo_tracking\" style=\"display:none\"></div>");
            
            
            return _html.ToString();
        }

        public String WriteScripts()
        {
            if (IsInactive)
            {
                return string.Empty;
            }

            var mode = Mode;
            // A landing-page redirect is reported to the script as referrer mode, with status
            // TrackRedirect and the redirect URL. For version 4 in referrer mode the status line
            // is written here, which is why WriteReferrerScripts leaves it out for version 4.
            if (IsLandingpageRedirect())
            {
                mode = WidgetModes.Referrer;
                _scripts.AppendFormat("var lorlazo_tracker_status = '{0}';", TrackerStatusTypes.TrackRedirect).AppendLine();
                _scripts.AppendFormat("var lorlazo_tracker_redirectUrl = '{0}';", System.Web.HttpUtility.JavaScriptStringEncode(RedirectUrl)).AppendLine();
            }    
            _scripts.AppendFormat("var lorlazo_mode = '{0}';", mode).AppendLine();
            // lorlazo_knr is written without quotes, as a number; lorlazo_value is always '0'.
            _scripts.AppendFormat("var lorlazo_knr = {0};", PropertyID).AppendLine();
            _scripts.AppendFormat("var lorlazo_value = '{0}';", 0).AppendLine();
            _scripts.AppendFormat("var lorlazo_trackingId = '{0}';", _trackingId).AppendLine();

            // Query values are JavaScript-string-encoded because they are placed inside
            // single-quoted literals.
            _scripts.AppendFormat("var lorlazo_arrival = '{0}';", System.Web.HttpUtility.JavaScriptStringEncode(Request.QueryString["arrival"])).AppendLine();
            _scripts.AppendFormat("var lorlazo_departure = '{0}';", System.Web.HttpUtility.JavaScriptStringEncode(Request.QueryString["departure"])).AppendLine();
            _scripts.AppendFormat("var lorlazo_bmid = '{0}';", System.Web.HttpUtility.JavaScriptStringEncode(Request.QueryString["bmid"])).AppendLine();
            _scripts.AppendFormat("var lorlazo_country = '{0}';", System.Web.HttpUtility.JavaScriptStringEncode(Request.QueryString["country"])).AppendLine();
            // Uses the path and query from the request's referrer; when that is blank, the r query
            // value is used instead, with '!' turned into '?' and '$' into '&'. For example,
            // "/p!a=1$b=2" becomes "/p?a=1&b=2".
            var r = Request.UrlReferrer != null ? Request.UrlReferrer.PathAndQuery : "";
            if (string.IsNullOrWhiteSpace(r))
            {
                r = Request.QueryString["r"];
                if (!string.IsNullOrWhiteSpace(r))
                {
                    r = r.Replace("!", "?").Replace("$", "&");
                }
            }
            // Records the visit under this page's tracking id and the property, or -1 when there
            // is no property. The channel enum name is used as the source only when r is null,
            // missing query values are sent as empty strings, and the value argument is fixed at
            // "0".
            WidgetExtensions.Track(_trackingId.ToString(), (PropertyID ?? -1).ToString(), 
                  r ?? (!String.IsNullOrWhiteSpace(Request.QueryString["interfaceChannelid"]) 
                        ? ((InterfaceChannels) Convert.ToInt32(Request.QueryString["interfaceChannelid"])).ToString() 
                        : ""),
                          "0", Request.QueryString["arrival"] ?? "",
                          Request.QueryString["departure"] ?? "",
                          Request.QueryString["bmid"] ?? "", 
                          Request.QueryString["country"] ?? "");
                          

            // Dispatch uses Mode rather than the local mode, so a landing-page redirect still gets
            // the landing-page variables.
            switch (Mode)
            {
                case WidgetModes.LandingPage:
                    WriteLandingPageScripts();
                    break;
                case WidgetModes.Referrer:
                    WriteReferrerScripts();
                    break;
            }

            return _scripts.ToString();
        }

        public String WriteIncludes()
        {
            if (IsInactive)
            {
                return string.Empty;
            }
            
            // Hosts containing "local" get the unminified script; all others get the minified one.
            if (Request.Url.Host.ToLower().Contains("local")){            	 
                AppendInclude("lorlazo.hotelfinder.js");
            } else {
                AppendInclude("lorlazo.hotelfinder.min.js");
            }

            // jQuery and fancybox are included for landing-page mode and for inline referrer mode,
            // the only case that shows the button.
            if (Mode == WidgetModes.LandingPage ||
                (Mode == WidgetModes.Referrer && TrackerStatus == TrackerStatusTypes.Inline))
            {
                // Evaluate inclusion of jQuery
                bool includeJquery = true;

                try
                {
                    // The referrer page is fetched only when it is on another host and passes
                    // IsPublicWebUrl. If its HTML mentions a jQuery script, jQuery is not added a
                    // second time. Any failure, such as a download or DNS error, leaves
                    // includeJquery true.
                    if (UrlReferrer != null && UrlReferrer.Host != Request.Url.Host && IsPublicWebUrl(UrlReferrer))
                    {
                        var client = new WebClient();
                        var content = client.DownloadString(UrlReferrer.AbsoluteUri);
                        // Case-insensitive: matches "jquery" followed on the same line by any
                        // text, then any single character and "js".
                        var regex = new Regex(@"(?i)(jquery)(.*?).js", RegexOptions.IgnoreCase);
                        includeJquery = !regex.IsMatch(content);
                    }
                }
                catch (Exception)
                {                    
                }

                if (includeJquery)
                {
                    AppendInclude("jquery-1.9.0.min.js", "script");
                }

                AppendInclude("fancybox/jquery.fancybox.css", "stylesheet");
                AppendInclude("jquery.fancybox.pack.js", "script");
            }

            // Only inline mode needs the button stylesheet.
            if (Mode == WidgetModes.Referrer && TrackerStatus == TrackerStatusTypes.Inline)
            {
                AppendInclude("lorlazo.hotelfinder.css", "stylesheet");
            }

            return _includes.ToString();
        }

        /// <summary>
        /// Landing-page mode adds no markup of its own.
        /// </summary>
        private void WriteLandingPageHtml()
        {
        }

        private void WriteLandingPageScripts()
        {
            _scripts.AppendFormat("var lorlazo_background = '{0}';", string.Empty).AppendLine();
            // This declaration is not followed by a line break, so the next one is written on the
            // same line; both still end in a semicolon.
            _scripts.AppendFormat("var lorlazo_siteUrl = '{0}';", System.Web.HttpUtility.JavaScriptStringEncode(SiteUrl));
            // TargetUrl is empty when no channel was resolved.
            _scripts.AppendFormat("var lorlazo_targetUrl = '{0}';", System.Web.HttpUtility.JavaScriptStringEncode(TargetUrl)).AppendLine();
        }

        private void WriteReferrerHtml()
        {
            // Only inline status renders the button; the redirect and inactive statuses add
            // nothing here.
            if (TrackerStatus == TrackerStatusTypes.Inline)
            {
                var widgetInfo = WidgetInfo;
                // Each widget setting falls back to a default when missing: the
                // txtHotelFinderButton field text for the label, fixed position, top 50%, left 0px
                // and background #ccc.
                var buttonText = widgetInfo.Get("Label", ContentLanguage) ?? new sp_WD_Instanz_LadenResult { Value = GetFieldText("txtHotelFinderButton") };
                var position = widgetInfo.Get("StylePosition", ContentLanguage) ?? new sp_WD_Instanz_LadenResult { Value = "fixed" };
                var top = widgetInfo.Get("StyleTop", ContentLanguage) ?? new sp_WD_Instanz_LadenResult { Value = "50%" };
                var left = widgetInfo.Get("StyleLeft", ContentLanguage) ?? new sp_WD_Instanz_LadenResult { Value = "0px" };
                var background = widgetInfo.Get("StyleColor", ContentLanguage) ?? new sp_WD_Instanz_LadenResult { Value = "#ccc" };

                // With the defaults, the outer style reads "position: fixed; top:50%; left:0px;".
                var widgetPositionStyle = new StringBuilder();
                widgetPositionStyle.AppendFormat("position: {0};", position.Value);
                widgetPositionStyle.AppendFormat(" top:{0};", top.Value);
                widgetPositionStyle.AppendFormat(" left:{0};", left.Value);

                _html.AppendFormat("<div id=\"lorlazo-hotelfinder-button\" style=\"{0}\">", widgetPositionStyle);
                _html.Append("<div id=\"lorlazo-hotelfinder-button-inner\">");
                _html.AppendFormat("<div id=\"lorlazo-hotelfinder-burst-1\" style=\"background:{0}\"></div>", background.Value);
                _html.AppendFormat("<div id=\"lorlazo-hotelfinder-burst-2\" style=\"background:{0}\"></div>", background.Value);
                _html.AppendFormat("<div id=\"lorlazo-hotelfinder-burst-3\" style=\"background:{0}\"></div>", background.Value);
                // The link target is TargetUrl, attribute-encoded; the same background colour is
                // applied to the three burst elements and to the anchor.
                _html.AppendFormat("<div id=\"lorlazo-hotelfinder-anchor\" style=\"background:{0}\"><a href=\"{1}\">{2}</a></div>", background.Value, System.Web.HttpUtility.HtmlAttributeEncode(TargetUrl), buttonText.Value);
                _html.Append("</div>").Append("</div>");
            }
        }

        private void WriteReferrerScripts()
        {
            // For version 4 the status variable comes from WriteScripts, so it is not declared
            // here.
            if (!IsIbeV4)
            {
                _scripts.AppendFormat("var lorlazo_tracker_status = '{0}';", TrackerStatus).AppendLine();
            }
            if (TrackerStatus == TrackerStatusTypes.Redirect)
            {
                // The widget's Url setting wins. When it is empty and a channel exists, version 4
                // uses SiteUrl and other versions use the channel's hotelfinder page. Without a
                // channel, the empty setting value is written as it is.
                var redirectUrl = WidgetInfo.Get("Url", ContentLanguage)?.Value;
                if (string.IsNullOrEmpty(redirectUrl) && Config != null)
                {
                    if (IsIbeV4)
                    {
                        redirectUrl = SiteUrl;
                    }
                    else
                    {
                        redirectUrl = "https://ibe3.booking.example/channels/" + Config.GetConfigVar("Verzeichnis").Replace("/", "") + "/hotelfinder.aspx";
                    }
                    _scripts.AppendFormat("var lorlazo_tracker_redirectUrl = '{0}';", System.Web.HttpUtility.JavaScriptStringEncode(redirectUrl)).AppendLine();
                }
                else
                {
                    _scripts.AppendFormat("var lorlazo_tracker_redirectUrl = '{0}';", System.Web.HttpUtility.JavaScriptStringEncode(redirectUrl)).AppendLine();
                }
            }
        }

        /// <summary>
        /// Only the types "script" and "stylesheet" produce a tag; any other type adds nothing.
        /// Script names lose leading and trailing slashes before being joined to JsResource, while
        /// stylesheet names are used unchanged with CssResource.
        /// </summary>
        private void AppendInclude(String name, String type = "script")
        {
            if (type == "script")
            {
                _includes.AppendFormat("<script type=\"text/javascript\" src=\"{0}/{1}\"></script>", JsResource, name.Trim(new[] { '/' })) ;
            }
            else if (type == "stylesheet")
            {
                _includes.AppendFormat("<link href=\"{0}/{1}\" rel=\"stylesheet\" type=\"text/css\" />", CssResource, name);
            }
        }

        /// <summary>
        /// Whether the URL is http(s) and its host resolves only to public addresses, so that no
        /// address on the server's own network is fetched.
        /// </summary>
        private static bool IsPublicWebUrl(Uri url)
        {
            // Only http and https are accepted; the host is then resolved, and every address
            // returned must pass the checks below.
            if (url.Scheme != Uri.UriSchemeHttp && url.Scheme != Uri.UriSchemeHttps)
            {
                return false;
            }
            return Dns.GetHostAddresses(url.DnsSafeHost).All(address =>
            {
                // IPv4-mapped IPv6 addresses are reduced to IPv4 first, so they go through the
                // four-byte checks.
                var bytes = (address.IsIPv4MappedToIPv6 ? address.MapToIPv4() : address).GetAddressBytes();
                if (bytes.Length == 16)
                {
                    // IPv6 rejects loopback, link-local, site-local, fc00::/7 (the first byte
                    // masked with 0xFE equals 0xFC) and the unspecified address.
                    return !IPAddress.IsLoopback(address) && !address.IsIPv6LinkLocal && !address.IsIPv6SiteLocal && (bytes[0] & 0xFE) != 0xFC && !address.Equals(IPAddress.IPv6Any);
                }
                // IPv4 rejects 0/8, 10/8, 127/8, 169.254/16, 172.16/12, 192.168/16 and 100.64/10.
                // Example: 172.20.x gives 20 & 0xF0 = 16 and is rejected, while 172.32.x gives 32
                // and passes; 100.100.x gives 100 & 0xC0 = 64 and is rejected.
                return bytes[0] != 0 && bytes[0] != 10 && bytes[0] != 127 && !(bytes[0] == 169 && bytes[1] == 254) && !(bytes[0] == 172 && (bytes[1] & 0xF0) == 16)
                    && !(bytes[0] == 192 && bytes[1] == 168) && !(bytes[0] == 100 && (bytes[1] & 0xC0) == 64);
            });
        }

        #endregion
    }
}
