/*
 * Serves a booking widget that is configured entirely through query-string parameters, with the
 * response typed as JavaScript. In box mode, WriteHtml builds a search form, and WriteScripts
 * emits script tags and a block of JavaScript globals that includes the booking-engine address
 * from RedirectUrl. In ibe or mobile mode, WriteHtml builds an iframe whose src is that address
 * plus parameters forwarded from the referrer's or this request's query string. Room and channel
 * lookups are kept in the application Cache for twelve hours, keyed by property or channel
 * directory. WriteStyles turns specially shaped query keys into CSS rules, and every WriteScripts
 * call appends the query string to a daily log file for the referring host.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using static LORLAZO_NewLibrary.Common.DirsEnums;
using LORLAZO_NewLibrary.Objects;
using LORLAZO_NewLibrary.Objects.Common;
using LORLAZO_NewLibrary.Objects.Search;
using LORLAZO_NewLibrary.Objects.Settings;
using GlobalLibrary.Objects.BaseObjects;
using GlobalLibrary.ToolClasses;
using GlobalLibrary.Common;
using SyriRen.Objects;
using LORLAZO_NewLibrary.ObjectFactory;
using System.Threading;

namespace SyriRen.QuickBook
{
    public partial class _Default : BasePage
    {
        #region "properties"

        public override bool RequirePropertyID
        {
            get { return false; }
        }

        /// <summary>
        /// Rooms of the current property, looked up once and then served from Cache. Example:
        /// PropertyID 25 gives the key "Rooms_25".
        /// </summary>
        private LORLAZO_NewLibrary.Objects.RoomCollection Rooms
        {
            get
            {
                var cacheKey = string.Format("Rooms_{0}", PropertyID);
                if (Cache[cacheKey] == null)
                {
                    Property p = new Property();
                    p.UID = PropertyID.Value;
                    var rooms = DirsFactory.Rooms(p, false);
                    // Absolute expiry twelve hours ahead; TimeSpan.Zero turns sliding expiry off,
                    // so reads do not extend the entry's life.
                    Cache.Insert(cacheKey, rooms, null, DateTime.Now.AddHours(12), TimeSpan.Zero);
                }
                // Reads back through Cache, which returns the entry stored just above or by an
                // earlier request.
                return (LORLAZO_NewLibrary.Objects.RoomCollection)Cache[cacheKey];
            }
        }
        
        /// <summary>
        /// Channel configuration, cached under the directory when one is given and under the
        /// property otherwise. Example: directory "abc" gives "Channel_abc"; no directory and
        /// property 25 gives "Channel_25".
        /// </summary>
        private WebModuleConfig Channel
        {
            get
            {
                string cacheKey = string.IsNullOrEmpty(ChannelDirectory) ? string.Format("Channel_{0}", PropertyID) : string.Format("Channel_{0}", ChannelDirectory);
                if (Cache[cacheKey] == null)
                {
                    try
                    {
                        ChannelSearchParameters param = new ChannelSearchParameters();
                        param.WithConfig = true;
                        param.FillObsoleteFields = false;
                        // A directory wins over the property as the search criterion, and at least
                        // one of them is required; otherwise the bare exception below aborts the
                        // lookup.
                        if (!string.IsNullOrEmpty(ChannelDirectory))
                            param.Directory = ChannelDirectory;
                        else if (PropertyID > 0)
                            param.Property.UID = PropertyID.Value;
                        else
                            throw new Exception();

                        ChannelCollection channels = DirsFactory.Channels(param);

                        Channel channel = null;
                        // Without a directory, the channel is matched by config values rather than
                        // taken by position: normally KNr and VNr must both equal the property ID,
                        // and one fixed property ID instead matches on a fixed BMID value.
                        if (string.IsNullOrEmpty(ChannelDirectory))
                        {
                            if (PropertyID > 0)
                            {
                                if (PropertyID == 411)
                                    //keine performante Reihenfolge. Joint kommt aber dame config raus, da "group by Channels.UID" im Sql query nicht eindeutig ist.
                                    //je nachdem welcher Typ der zuerst von SQL nach uns kommt, müssen wir die Reihenfolge ändern. 
                                    channel = channels.Where(o => o.GetConfigVar<int>("BMID") == 13).FirstOrDefault();
                                else
                                    channel = channels.Where(o => o.GetConfigVar<int>("KNr") == PropertyID && o.GetConfigVar<int>("VNr") == PropertyID).FirstOrDefault();
                            }
                        }
                        else
                            channel = channels.First();

                        Cache.Insert(cacheKey, channel, null, DateTime.Now.AddHours(12), TimeSpan.Zero);
                    }
                    catch (Exception ex)
                    {
                        // Any lookup error propagates to the caller, nothing is cached, and the
                        // next access repeats the search.
                        throw ex;
                    }
                }
                return (WebModuleConfig)Cache[cacheKey];
            }
        }

        /// <summary>
        /// Upper bound of the count selects built by AppendCbRow, taken from maxCount and
        /// defaulting to 10 when that is missing or not an integer; 0 or a negative value yields
        /// selects with no options.
        /// </summary>
        private int MaxCount
        {
            get
            {
                int count;
                if (int.TryParse(Request.QueryString["maxCount"], out count))
                    return count;
                else
                    return 10;
            }
        }

        /// <summary>
        /// Category from selectedCategory, defaulting to 10 when that is absent or not numeric. It
        /// is returned only if Rooms holds at least one room of that category, otherwise None.
        /// Example: selectedCategory=3 with no rooms in category 3 gives None.
        /// </summary>
        private RoomCategories SelectedCategory
        {
            get
            {
                int selectedCategory;
                if (!int.TryParse(Request.QueryString["selectedCategory"], out selectedCategory))
                    selectedCategory = 10; // = alle
                if (Rooms.GetByCategory((RoomCategory)selectedCategory).Count > 0)
                    return (RoomCategories)selectedCategory;
                else
                    return RoomCategories.None;
            }
        }
        
        /// <summary>
        /// The value is lowercased before Enum.Parse so it matches the lowercase member names,
        /// letting "Redirect" work as well as "redirect"; an unknown name falls back to thickbox.
        /// </summary>
        private SubmitModes SubmitMode
        {
            get
            {
                SubmitModes submitMode = SubmitModes.thickbox;
                if (!string.IsNullOrEmpty(Request.QueryString["submitMode"]))
                {
                    try
                    {
                        submitMode = (SubmitModes)Enum.Parse(typeof(SubmitModes), Request.QueryString["submitMode"].ToLower());
                    }
                    catch
                    {
                        submitMode = SubmitModes.thickbox;
                    }
                }
                return submitMode;
            }
        }

        /// <summary>
        /// Raw property_id value, handed to the box script as a JavaScript string; it is null when
        /// the parameter is absent.
        /// </summary>
        private string propery_id
        {
            get { return Request.QueryString["property_id"]; }
        }

        /// <summary>
        /// True only for a parsable "true" (any case); a missing or unparsable value gives false.
        /// </summary>
        private bool fullsize
        {
            get
            {
                bool fullsize;
                if (!bool.TryParse(Request.QueryString["fullsize"], out fullsize))
                    return false;
                return fullsize;
            }
        }
        
        /// <summary>
        /// Target booking address. Box mode with redirect submit uses the caller's redirectUrl
        /// verbatim and throws if it is absent. Every other combination builds the address from the
        /// channel config: Version 2 or higher, or mobile mode, selects the newer base, anything
        /// else selects the older one, and then the channel directory and "/default.aspx" are
        /// appended.
        /// </summary>
        private string RedirectUrl
        {
            get
            {
                if (Mode == WidgetModes.box && SubmitMode == SubmitModes.redirect)
                {
                    if (string.IsNullOrEmpty(Request.QueryString["redirectUrl"]))
                        throw new Exception("redirectUrl parameter is missing!");
                    else
                        return Request.QueryString["redirectUrl"];
                }

                double version = Channel.GetConfigVar<double>("Version");
                StringBuilder sb = new StringBuilder();
                if (version >= 2 || Mode == WidgetModes.mobile)
                    sb.Append("https://ibe.booking.example/channels/");
                else
                    sb.Append("https://www.booking.example/BOOK_ENGINE/");
                // Strips slashes, then backslashes, then whitespace from the ends of the
                // directory. Example: "/hotel/" becomes "hotel", producing
                // ".../hotel/default.aspx".
                sb.Append(Channel.GetConfigVar<string>("Verzeichnis").Trim(new char[] { '/' }).Trim(new char[] { '\\' }).Trim());
                sb.Append("/default.aspx");
                return sb.ToString();
            }
        }

        /// <summary>
        /// Parsed the same way as SubmitMode, lowercased first; a missing or unknown value gives
        /// box.
        /// </summary>
        private WidgetModes Mode
        {
            get
            {
                WidgetModes mode = WidgetModes.box;
                if (!string.IsNullOrEmpty(Request.QueryString["mode"]))
                {
                    try
                    {
                        mode = (WidgetModes)Enum.Parse(typeof(WidgetModes), Request.QueryString["mode"].ToLower());
                    }
                    catch (Exception)
                    {
                        mode = WidgetModes.box;
                    }
                }
                return mode;
            }
        }

        private bool ShowCompanyField
        {
            get
            {
                bool show;
                return bool.TryParse(Request.QueryString["company"], out show) && show;
            }
        }

        /// <summary>
        /// Unlike the other flags, this defaults to true, so the box shows its packages link unless
        /// packages=false is passed.
        /// </summary>
        private bool ShowPackagesQBB
        {
            get
            {
                bool show;
                if (!bool.TryParse(Request.QueryString["packages"], out show))
                    return true;
                else
                    return show;
            }
        }

        private bool showCancelRebookLinkQBB
        {
            get
            {
                bool show;
                return bool.TryParse(Request.QueryString["rebook"], out show) && show;
            }
        }

        /// <summary>
        /// Reads "package" (singular), which switches the iframe to package mode, unlike "packages"
        /// above, which only controls the box link.
        /// </summary>
        private bool ShowPackages
        {
            get
            {
                bool show;
                return bool.TryParse(Request.QueryString["package"], out show) && show;
            }
        }
        private bool ShowPackageList
        {
            get
            {
                bool show;
                return bool.TryParse(Request.QueryString["packagelist"], out show) && show;
            }
        }

        private bool SuppressJQuery
        {
            get
            {
                bool suppress;
                return bool.TryParse(Request.QueryString["suppressJQuery"], out suppress) && suppress;
            }
        }

        #endregion

        #region "events"

        /// <summary>
        /// Runs only on the first request, not on postbacks. Sets the JavaScript content type and
        /// decides whether the page renders at all: enabled defaults to true when absent or
        /// unparsable.
        /// </summary>
        public void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                try
                {
                    Response.ContentType = "text/javascript";
                    bool enabled;
                    if (!bool.TryParse(Request.QueryString["enabled"], out enabled))
                        enabled = true;

                    // Hides the widget only when enabled is not passed at all and the referrer,
                    // compared case-insensitively, contains the fixed support address; an explicit
                    // enabled value always overrides this.
                    if ((Request.QueryString["enabled"] == null) && (UrlReferrer.AbsoluteUri.ToLower().Contains("http://www.partner.example/support")))
                        enabled = false;
                    // A false value stops the page from rendering its output.
                    Visible = enabled;
                }
                catch (Exception ex)
                {
                    // Errors, including a failed referrer check, are reported through ShowError
                    // instead of propagating.
                    ShowError(ex.Message);
                }
            }
        }
        #endregion


        /// <summary>
        /// writes the html code
        /// </summary>
        /// <returns></returns>
        protected string WriteHtml()
        {
            // Only box mode renders the form; ibe and mobile both render the iframe.
            if (Mode == WidgetModes.box)
                return WriteBoxHtml();
            else
                return WriteIbeHtml();
        }


        /// <summary>
        /// Builds the form in a fixed order: header, arrival and departure date rows, person and
        /// room count selects, the optional company link, the search button and the optional
        /// packages link. Element ids follow the key, as in lorlazo_arrival.
        /// </summary>
        private string WriteBoxHtml()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("<form id=\"d21QuickBook\" method=\"POST\">");
            sb.Append("<div class=\"lorlazo_quickbook\">");

            sb.Append("<div class=\"lorlazo_header\">").Append(GetFieldText("txtQuickBookHeader")).Append("</div>");
            AppendDateRow(ref sb, "Arrival");
            AppendDateRow(ref sb, "Departure");
            AppendCbRow(ref sb, "person");
            AppendCbRow(ref sb, "room");

            // extra for lorlazo support
            if (ShowCompanyField)
            {
                sb.Append("<div id=\"lorlazo_business_field\">");
                sb.AppendFormat("<a id=\"business-info\" href=\"#\">{0}</a>",GetFieldText("txtCompanyInfo"));
                sb.Append("</div>");
            }

            //1. to the hotel by stay techniques
            sb.Append("<div class=\"lorlazo_col1 lorlazo_colEmpty\">&nbsp;</div>");
            sb.Append("<div id=\"lorlazo_colSubmit\" class=\"lorlazo_col2\"><input type=\"button\" onclick=\"lorlazo_submit(null);\" value=\"").Append(GetFieldText("btQuickBookSearch")).Append("\" /></div>");

            //2. offer in the hotel
            if (ShowPackagesQBB)
            {
                sb.Append("<div class=\"lorlazo_col1 lorlazo_colEmpty\">&nbsp;</div>");
                sb.Append("<div id=\"lorlazo_colPackages\" class=\"lorlazo_col2\"><a class=\"lorlazo_packages\" href=\"#\" onclick=\"lorlazo_packages();\">").Append(GetFieldText("lblPackages")).Append("</a></div>");
            }

            sb.Append("</div>");

            sb.Append("</form>");

            // The rebook link is appended after the closing form tag, so it sits outside the form.
            if (showCancelRebookLinkQBB)
            {
                sb.Append("<div class=\"lorlazo_col1 lorlazo_colEmpty\">&nbsp;</div>");
                sb.Append("<div id=\"lorlazo_colRebook\" class=\"lorlazo_col2\"><a class=\"lorlazo_rebook\" href=\"#\" onclick=\"lorlazo_cancel();\">").Append(GetFieldText("lblCancelRebook")).Append("</a></div>");
            }
            
            return sb.ToString();
        }

        /// <summary>
        /// Builds the iframe src by starting from RedirectUrl and appending query parameters, then
        /// wraps it in an iframe tag whose size placeholders are filled last.
        /// </summary>
        private string WriteIbeHtml()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(RedirectUrl);
            
            // Auto height applies when no height is passed and the referrer is not this same URL;
            // it switches iframe scrolling off and adds parentSite.
            bool autoHeight = string.IsNullOrEmpty(Request.QueryString["height"]) && (UrlReferrer != Request.Url);
           
            //Package anzeigen
            if (ShowPackages)
                sb.Append("?mode=package");
            else if(ShowPackageList)
                sb.Append("?mode=packagelist");


            // auto resize?
            if (autoHeight)
                sb.AppendFormat("{0}parentSite={1}", sb.ToString().Contains("?") ? "&" : "?", UrlReferrer.AbsoluteUri.Replace('?', '!').Replace('&', ','));

            // specific parameter
            FillWithParam(ref sb, "rebook");
            // Forwarded only when its value is not one of this widget's own modes; box, ibe and
            // mobile are consumed here instead of being passed on.
            FillWithParam(ref sb, "mode");
            FillWithParam(ref sb, "property_id", "knr");
            FillWithParam(ref sb, "knr");
            FillWithParam(ref sb, "sprache");
            FillWithParam(ref sb, "language", "sprache");
            FillWithParam(ref sb, "standaloneList");
            FillWithParam(ref sb, "themen");
            FillWithParam(ref sb, "anreise");
            FillWithParam(ref sb, "abreise");
            FillWithParam(ref sb, "arrival", "anreise");
            FillWithParam(ref sb, "departure", "abreise");

            FillWithParam(ref sb, "roomcount");
            FillWithParam(ref sb, "roomuid");
            FillWithParam(ref sb, "persons");
            FillWithParam(ref sb, "adults");
            FillWithParam(ref sb, "children");
            FillWithParam(ref sb, "ez");
            FillWithParam(ref sb, "dz");
            FillWithParam(ref sb, "mz");

            FillWithParam(ref sb, "ap");
            FillWithParam(ref sb, "su");
            FillWithParam(ref sb, "st", "su");
            FillWithParam(ref sb, "fw");

            FillWithParam(ref sb, "land");
            FillWithParam(ref sb, "region");
            FillWithParam(ref sb, "ort");

            FillWithParam(ref sb, "pid");
            
            FillWithParam(ref sb, "ratecode");
            FillWithParam(ref sb, "UmkreissuchePreselectCityname");
            FillWithParam(ref sb, "UmkreissuchePreselectDistance");

            // [WIDTH] and [HEIGHT] are placeholders replaced below; the src is attribute-encoded
            // as a whole.
            StringBuilder sbIf = new StringBuilder();
            sbIf.AppendFormat("<iframe id=\"d21IFrame\" frameborder=\"0\" scrolling=\"{0}\" width=\"[WIDTH]\" height=\"[HEIGHT]\"", autoHeight ? "no" : "auto");
            sbIf.AppendFormat(" src=\"{0}\"></iframe>", HttpUtility.HtmlAttributeEncode(sb.ToString()));

            // width/height
            if (!string.IsNullOrEmpty(Request.QueryString["width"]))
                sbIf = sbIf.Replace("[WIDTH]", HttpUtility.HtmlAttributeEncode(HttpUtility.UrlDecode(Request.QueryString["width"])));
            else
                sbIf = sbIf.Replace("[WIDTH]", "100%");

            if (!string.IsNullOrEmpty(Request.QueryString["height"]))
                sbIf = sbIf.Replace("[HEIGHT]", HttpUtility.HtmlAttributeEncode(HttpUtility.UrlDecode(Request.QueryString["height"])));
            else
                sbIf = sbIf.Replace("[HEIGHT]", "auto");


            return sbIf.ToString();
        }

        #region "scripts"

        public string WriteScripts()
        {
            CultureInfo ci = new CultureInfo(Enums.CultureStringToLanguage((Enums.Languages) Language));
            Thread.CurrentThread.CurrentUICulture = ci;

            StringBuilder sb = new StringBuilder();

            // show source code when local
            var host = Request.Url.Host;

            // When local, the port is kept in the host and the unminified scripts are served.
            if (IsLocal)
                host = string.Format("{0}:{1}", Request.Url.Host, Request.Url.Port);


            var baseUrl = string.Format("https://{0}/resources/js", host);
            string scriptTag = string.Format("<script type=\"text/javascript\" src=\"{0}/{{0}}\"></script>", baseUrl);

            ////normales d21quickbook
            if (Mode == WidgetModes.box)
            {
                // jQuery and jQuery UI are included unless suppressJQuery=true.
                if (!SuppressJQuery)
                {
                    sb.AppendFormat(scriptTag, "jquery-2.1.4.min.js");
                    sb.AppendFormat(scriptTag, "jquery-ui-1.11.4.min.js");
                }

                // The thickbox script is only needed when submitting in thickbox mode.
                if (SubmitMode == SubmitModes.thickbox)
                    sb.AppendFormat(scriptTag, "thickbox.min.js");

                // Inline globals for the box script: lowercase submit mode, two-letter culture,
                // encoded redirect address, fullsize as "True" or "False" from bool.ToString, and
                // the raw property_id. Reading RedirectUrl here throws in redirect mode when
                // redirectUrl is missing.
                sb.Append("<script type=\"text/javascript\">");
                sb.AppendFormat("var _submitMode=\"{0}\"", SubmitMode.ToString().ToLower());
                sb.AppendFormat(",_culture=\"{0}\"", Thread.CurrentThread.CurrentUICulture.Name.Substring(0, 2));
                sb.AppendFormat(",_redirectUrl=\"{0}\"", HttpUtility.JavaScriptStringEncode(RedirectUrl));
                sb.AppendFormat(",_fullsize=\"{0}\"", fullsize);
                sb.AppendFormat(",propery_id=\"{0}\";", HttpUtility.JavaScriptStringEncode(propery_id));
                sb.Append("</script>");
                // Datepicker localization is picked by two-letter culture; for example, culture
                // en-US loads jquery.ui.datepicker-en.js.
                sb.AppendFormat(scriptTag, string.Format("localization/jquery.ui.datepicker-{0}.js", ci.Name.Substring(0, 2)));
                if (IsLocal)
                    sb.AppendFormat(scriptTag, "quickbook-box.js");
                else
                    sb.AppendFormat(scriptTag, "quickbook-box.min.js");
            }
            //quickbook mobile/ibe
            else
            {
                if (IsLocal)
                    sb.AppendFormat(scriptTag, "quickbook-ibe.js");
                else
                    sb.AppendFormat(scriptTag, "quickbook-ibe.min.js");
            }

            // Every script request records its query string through Log.
            if (Request.QueryString != null)
                Log(Request.QueryString.ToString());

            return sb.ToString().Trim();
        }

        /// <summary>
        /// Turns query keys with exactly three underscore-separated parts, whose first part is the
        /// prefix in any case, into CSS rules emitted as client calls. Example:
        /// lorlazo_header_color=red gives lorlazo_addCssStyle('.lorlazo_header{color: red;}'). The
        /// element part is lowercased, but the property name keeps its case.
        /// </summary>
        public string WriteStyles()
        {
            Dictionary<string, List<string>> items = new Dictionary<string, List<string>>();
            foreach (string n in Request.QueryString.AllKeys)
            {
                string[] sp = n.Split('_');
                if (sp.Length == 3 && sp[0].ToLower() == "lorlazo")
                {
                    string sel = string.Format(".lorlazo_{0}", sp[1].ToLower());

                    // Several properties for the same element collect under one selector.
                    if (!items.ContainsKey(sel))
                        items.Add(sel, new List<string>());
                    items[sel].Add(string.Format("{0}: {1};", sp[2], Request.QueryString[n]));
                }
            }

            var sb = new StringBuilder();
            foreach (var item in items)
            {
                // Selector and properties are encoded for the single-quoted JavaScript string
                // literal.
                sb.Append("lorlazo_addCssStyle('").Append(HttpUtility.JavaScriptStringEncode(item.Key)).Append("{");
                foreach (var property in item.Value)
                    sb.Append(HttpUtility.JavaScriptStringEncode(property));
                sb.Append("}');");
            }

            
            return sb.ToString();
        }

        #endregion

        #region "private helper functions"

        /// <summary>
        /// One label-and-input row. The label text comes from "lbl"+key, and the ids use the
        /// lowercased key. Example: "Arrival" gives lorlazo_arrival_label, lorlazo_arrival_field,
        /// the input lorlazo_arrival, and a link calling lorlazo_togglearrival() around the
        /// calendar icon from CssResource.
        /// </summary>
        private void AppendDateRow(ref StringBuilder sb, string key)
        {
            string keyLower = key.ToLower();

            sb.AppendFormat("<div id=\"lorlazo_{0}_label\" class=\"lorlazo_col1\">", keyLower);
            sb.Append(GetFieldText("lbl" + key));
            sb.Append("</div>");

            sb.AppendFormat("<div id=\"lorlazo_{0}_field\" class=\"lorlazo_col2\">", keyLower);
            sb.AppendFormat("<input type=\"text\" id=\"lorlazo_{0}\" class=\"lorlazo_{0}\" />", keyLower);
            sb.AppendFormat("<a href=\"javascript: lorlazo_toggle{0}();\"><img src=\"{1}/images/calIcon.gif\" border=\"0\" class=\"lorlazo_{0}img\" /></a>", keyLower, CssResource);
            sb.Append("</div>");
        }

        /// <summary>
        /// One label-and-select row whose options run from 1 to MaxCount. Example: "person" with
        /// maxCount=3 gives lorlazo_person_count with options 1, 2, 3.
        /// </summary>
        private void AppendCbRow(ref StringBuilder sb, string key)
        {
            string keyLower = key.ToLower();

            sb.AppendFormat("<div id=\"lorlazo_{0}_label\" class=\"lorlazo_col1\">", keyLower);
            sb.Append(GetFieldText("lbl" + key));
            sb.Append("</div>");

            sb.AppendFormat("<div id=\"lorlazo_{0}_field\" class=\"lorlazo_col2\">", keyLower);
            sb.AppendFormat("<select id=\"lorlazo_{0}_count\">", keyLower);
            for (int c = 1; c <= MaxCount; c++)
                sb.Append("<option value=\"").Append(c).Append("\">").Append(c).Append("</option>");
            sb.Append("</select>");
            sb.Append("</div>");
        }

        private void FillWithParam(ref StringBuilder strParam, string paramName)
        {
            FillWithParam(ref strParam, paramName, null);
        }
        
        /// <summary>
        /// Takes the value from the referrer's query first and from this request's query second.
        /// Skips property_id for one fixed ID, which int.Parse makes throw for non-numeric input.
        /// Commas become '$', and the fragment is appended only if the lowercased URL does not
        /// already contain it. Example: themen=1,2 appends "&amp;themen=1$2".
        /// </summary>
        private void FillWithParam(ref StringBuilder strParam, string paramName, string rewriteKey)
        {
            var param = HttpUtility.ParseQueryString(UrlReferrer.Query)[paramName] ?? Request.QueryString[paramName];

            if (param != null)
            {
                if (paramName == "property_id" && int.Parse(param) == 411)
                    return;

                if(paramName == "mode" && Enum.IsDefined(typeof(WidgetModes), param.ToLower()))
                    return;

                string concatChar = strParam.ToString().IndexOf('?') == -1 ? "?" : "&";
                var s = string.Format("{0}{1}={2}", concatChar, rewriteKey ?? paramName, param.Replace(',', '$'));
                if (!strParam.ToString().ToLower().Contains(s))
                    strParam.Append(s);
            }
        }

        #endregion

        /// <summary>
        /// Lowercase names so the lowercased query value parses; thickbox is the default
        /// throughout.
        /// </summary>
        private enum SubmitModes
        {
            thickbox,
            popup,
            redirect
        }

        /// <summary>
        /// Specifies the mode of the quickbook widget
        /// 
        /// box = Display the default widget in a specified space e.g. cms
        /// 
        /// ibe = Widget redirects to ibe site (used in lightbox with thickbox
        /// 
        /// mobile = Widget redirects to mobile site (used in lightbox with thickbox
        /// 
        /// </summary>
        /// <remarks></remarks>
        private enum WidgetModes
        {
            /// <summary>
            /// Display the default quickbook in the specified area
            /// </summary>
            /// <remarks></remarks>
            box,

            /// <summary>
            /// The widget redirects to the ibe site (as a thickbox or popup)
            /// 
            /// /// </summary>
            /// <remarks></remarks>
            ibe,

            /// <summary>
            /// The widget redirects to the mobile site (as a thickbox or popup)
            /// </summary>
            /// <remarks></remarks>
            mobile
        }

        /// <summary>
        /// Writes one line per call into a per-host, per-day file such as
        /// /Log/QuickBook/host/2024_01_31.txt. It reads the whole existing file and saves it back
        /// with the timestamp, " | " and the message appended. Any exception is swallowed, so
        /// logging cannot interrupt script output.
        /// </summary>
        private void Log(string message)
        {
            try
            {
                var logDirectory = Server.MapPath("/Log/QuickBook/" + Request.UrlReferrer.Host);
                var logFile = string.Format("{0}/{1:yyyy_MM_dd}.txt", logDirectory, DateTime.Today);

                var log = string.Empty;
                if (!Directory.Exists(logDirectory))
                    Directory.CreateDirectory(logDirectory);

                if (File.Exists(logFile))
                    log = IOFunctions.ReadFile(logFile, true);

                IOFunctions.SaveFile(logFile, string.Concat(log, DateTime.Now, " | ", message), true);
            }
            catch (Exception)
            {

            }



        }
    }

    /// <summary>
    /// An empty page class with a form field and a Page_Load that does nothing.
    /// </summary>
    public class Example : Page
    {
        protected HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {

        }

    }
}
