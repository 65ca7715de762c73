/*
 * Serves an embeddable booking widget as a JavaScript response and configures it almost entirely
 * from query-string parameters. Page_Load decides whether anything is rendered. WriteScripts,
 * WriteStyles and WriteHtml return markup strings for the page to emit. WriteHtml chooses between
 * a quick-search form (box mode) and an iframe aimed at the booking engine (ibe and mobile modes).
 * Both depend on Mode, SubmitMode and RedirectUrl. Room and channel data come from DirsFactory and
 * are held in the ASP.NET cache for twelve hours, keyed by property ID or channel directory, so
 * repeated widget loads share one lookup.
 */
using SyriRen.Objects;
using LORLAZO_NewLibrary;
using LORLAZO_NewLibrary.Common;
using LORLAZO_NewLibrary.ObjectFactory;
using LORLAZO_NewLibrary.Objects;
using LORLAZO_NewLibrary.Objects.Common;
using LORLAZO_NewLibrary.Objects.Search;
using LORLAZO_NewLibrary.Objects.Settings;
using GlobalLibrary;
using GlobalLibrary.Common;
using GlobalLibrary.ToolClasses;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.Caching;
using System.Web.UI;
using System.Globalization;
using System.Web;
using System.Threading;
using System.Text;

namespace SyriRen.QuickBook_v3
{
    public class _Default : BasePage
    {
        /// <summary>
        /// Member names are matched against the lowercased submitMode value, so they must stay
        /// lowercase; thickbox is the fallback.
        /// </summary>
        private enum SubmitModes { thickbox = 0, popup, redirect }
        /// <summary>
        /// Member names are matched against the lowercased mode value, so they must stay lowercase;
        /// box is the fallback.
        /// </summary>
        private enum WidgetModes { box = 0, ibe, mobile }

        /// <summary>
        /// Returning false lets requests through without a property ID, because Channel can resolve
        /// by ChannelDirectory alone. Rooms and SelectedCategory still read PropertyID.Value.
        /// </summary>
        public override bool RequirePropertyID { get { return false; } }

        #region Properties
        #region Private

        /// <summary>
        /// Hole alle Zimmer
        /// </summary>
        private RoomCollection Rooms
        {
            get
            {
                // Each property gets its own cache entry, e.g. property 5 uses key "Rooms_5".
                // Entries expire absolutely after 12 hours; TimeSpan.Zero means there is no
                // sliding expiry.
                string cacheKey = string.Format("Rooms_{0}", this.PropertyID);
                if (this.Cache[cacheKey] == null)
                {
                    // Needs PropertyID to hold a value, since .Value is read here; a missing ID
                    // throws.
                    Property property = new Property { UID = this.PropertyID.Value };
                    RoomCollection rooms = DirsFactory.Rooms(property, false);
                    this.Cache.Insert(cacheKey, rooms, null, DateTime.Now.AddHours(12), TimeSpan.Zero);
                }
                return (RoomCollection)this.Cache[cacheKey];
            }
        }

        private WebModuleConfig Channel
        {
            get
            {
                // The key uses the channel directory when one is given and the property ID
                // otherwise, so a property reached both ways gets two separate cache entries.
                string cacheKey = string.IsNullOrEmpty(this.ChannelDirectory) ? string.Format("Channel_{0}", this.PropertyID) : string.Format("Channel_{0}", this.ChannelDirectory);
                if (this.Cache[cacheKey] == null)
                {
                    try
                    {
                        ChannelSearchParameters sp = new ChannelSearchParameters();
                        sp.WithConfig = true;
                        sp.FillObsoleteFields = false;

                        if (!string.IsNullOrEmpty(this.ChannelDirectory))
                            sp.Directory = this.ChannelDirectory;
                        else if (this.PropertyID.HasValue && this.PropertyID > 0)
                            sp.Property.UID = this.PropertyID.Value;
                        else
                        //Exception muss hier geworfen werden, da die catch unterscheidet ob channelDirectory gepuret wird oder nicht
                            throw new Exception();

                        // Lists the channels that match either the directory or the property set
                        // on the search parameters above.
                        ChannelCollection channels = DirsFactory.Channels(sp);
                        Channel channel = null;
                        if (string.IsNullOrEmpty(this.ChannelDirectory))
                        {
                            // Property 411 takes the first channel whose BMID config value is 13.
                            // Any other property takes the first channel whose KNr and VNr both
                            // equal the property ID. FirstOrDefault yields null when nothing
                            // matches.
                            if (PropertyID.HasValue && PropertyID > 0)
                            {
                                //Spezialfälle
                                if (this.PropertyID == 411)
                                    channel = channels.FirstOrDefault(o => o.GetConfigVar<int>("BMID") == 13);
                                else
                                    channel = channels.FirstOrDefault(o => (o.GetConfigVar<int>("KNr") == this.PropertyID && o.GetConfigVar<int>("VNr") == this.PropertyID));
                            }
                            else
                                channel = channels.First();
                        }
                        else
                            channel = channels.First();
                        // An empty channel list makes First() throw InvalidOperationException,
                        // which the catch below turns into the not-found message. Any other
                        // failure in this block is reported the same way.
                        this.Cache.Insert(cacheKey, channel, null, DateTime.Now.AddHours(12), TimeSpan.Zero);
                    }
                    catch (Exception)
                    {
                        // The message depends on which lookup was attempted: the property ID when
                        // no directory was set, the directory otherwise.
                        if (string.IsNullOrEmpty(this.ChannelDirectory))
                        {
                            throw new Exception(string.Format("No channel for property with property_id={0} found. Please contact LANLAVIK support.", this.PropertyID));
                        }
                        else
                        {
                            throw new Exception(string.Format("No channel with channel={0} found. Please contact LANLAVIK support.", this.ChannelDirectory));
                        }
                    }
                }
                return (WebModuleConfig)this.Cache[cacheKey];
            }
        }
        private int MaxCount
        {
            get
            {
                int max;
                // For example, maxCount=5 gives 5, and a missing or non-numeric value gives 10.
                // Values below 1 leave the person and room selects in AppendCbRow without options.
                return (int.TryParse(this.Request.QueryString["maxCount"], out max) ? max : 10);
            }
        }
        private DirsEnums.RoomCategories SelectedCategory
        {
            get
            {
                int category;
                if (!int.TryParse(this.Request.QueryString["selectedCategory"], out category))
                    category = 10;
                // The category defaults to 10. If the property has no room in the requested
                // category, default_value is returned instead; e.g. selectedCategory=3 with no
                // such rooms yields default_value.
                return (this.Rooms.GetByCategory(DirsEnums.RoomCategory(category)).Count > 0 ? (DirsEnums.RoomCategories)category : DirsEnums.RoomCategories.default_value);
            }
        }
        #endregion

        #region Public
        /// <summary>
        /// Server-Parameter
        /// </summary>
        private SubmitModes SubmitMode
        {
            get
            {
                SubmitModes mode = SubmitModes.thickbox;
                if (!string.IsNullOrEmpty(this.Request.QueryString["submitMode"]))
                {
                    try
                    {
                        // Lowercasing makes "Popup" and "POPUP" both match popup. A numeric string
                        // such as "2" also parses, here to redirect. Any parse failure falls back
                        // to thickbox.
                        mode = (SubmitModes)Enum.Parse(typeof(SubmitModes), this.Request.QueryString["submitMode"].ToLower());
                    }
                    catch
                    {
                        mode = SubmitModes.thickbox;
                    }
                }
                return mode;
            }
        }

        /// <summary>
        /// Raw property_id query value, which WriteScripts passes unchanged, JavaScript-encoded,
        /// into the box script variables.
        /// </summary>
        private string propery_id { get { return this.Request.QueryString["property_id"]; } }
        private string RedirectUrl
        {
            get
            {
                // Only box mode combined with redirect submit uses the caller's redirectUrl, which
                // then becomes mandatory. Every other combination builds the booking-engine
                // address from the channel config.
                if (this.Mode == WidgetModes.box && this.SubmitMode == SubmitModes.redirect)
                {
                    if (string.IsNullOrEmpty(this.Request.QueryString["redirectUrl"]))
                        throw new Exception("redirectUrl parameter is missing!");
                    return this.Request.QueryString["redirectUrl"];
                }
                else
                {
                    // A channel Version of 2 or higher, or mobile mode, selects the first base
                    // address; anything else uses the second. For example, Version 1.5 in ibe mode
                    // uses the second.
                    double channelVersion = this.Channel.GetConfigVar<double>("Version");
                    StringBuilder strUrl = new StringBuilder();
                    if (channelVersion >= 2 || this.Mode == WidgetModes.mobile)
                        strUrl.Append("https://ibe.booking-engine.example/channels/"); //YieldManager
                    else
                        strUrl.Append("https://www.booking-engine.example/BOOK/"); //Standard
                    // The channel's Verzeichnis value is appended after trimming slashes, then
                    // backslashes, then whitespace. For example, "/hotel/" becomes "hotel", so the
                    // URL ends in "hotel/default.aspx".
                    strUrl.Append(this.Channel.GetConfigVar<string>("Verzeichnis").Trim(new char[] { '/' }).Trim(new char[] { '\\' }).Trim());
                    strUrl.Append("/default.aspx");
                    return strUrl.ToString();
                }
            }
        }
        private WidgetModes Mode
        {
            get
            {
                WidgetModes mode = WidgetModes.box;
                if (!string.IsNullOrEmpty(this.Request.QueryString["mode"]))
                {
                    try
                    {
                        // Same parsing rules as SubmitMode: names match case-insensitively,
                        // numeric strings are accepted, and any failure falls back to box.
                        mode = (WidgetModes)Enum.Parse(typeof(WidgetModes), this.Request.QueryString["mode"].ToLower());
                    }
                    catch (Exception)
                    {
                        mode = WidgetModes.box;
                    }
                }
                return mode;
            }
        }
        /// <summary>
        /// Parameter für Firmenfeld im Formular des QuickBook-Widgets.
        /// </summary>
        private bool ShowCompanyField
        {
            get
            {
                bool show;
                // The field is shown only for a value bool.TryParse reads as true, such as "true"
                // or "True". Values like "1" or "yes", or no value at all, hide it.
                return (bool.TryParse(this.Request.QueryString["company"], out show) && show);
            }
        }
        /// <summary>
        /// Parameter für Paketdetails im Formular des QuickBook-Widgets.
        /// </summary>
        private bool ShowPackagesQBB
        {
            get
            {
                bool show;
                // Unlike the other flags, this one defaults to true. A missing or unparseable
                // packages value shows the packages link; only an explicit false hides it.
                return (bool.TryParse(this.Request.QueryString["packages"], out show) ? show : true);
            }
        }
        /// <summary>
        /// Parameter für Rebook im Formular des QuickBook-Widgets.
        /// </summary>
        private bool showCancelRebookLinkQBB
        {
            get
            {
                bool show;
                // Off unless rebook parses as true. Together with ShowPackagesQBB it decides
                // whether WriteBoxHtml opens the links block.
                return (bool.TryParse(this.Request.QueryString["rebook"], out show) && show);
            }
        }
        /// <summary>
        /// Parameter für Paketdetails im Formular des IBE-Widgets.
        /// </summary>
        private bool ShowPackages
        {
            get
            {
                bool show;
                // Reads "package" (singular), which is separate from the box's "packages" flag.
                // When true, WriteIbeHtml adds mode=package to the iframe URL, and this takes
                // precedence over ShowPackageList.
                return (bool.TryParse(this.Request.QueryString["package"], out show) && show);
            }
        }
        /// <summary>
        /// Parameter für Packetlist im Formular des IBE-Widgets.
        /// </summary>
        private bool ShowPackageList
        {
            get
            {
                bool show;
                // Takes effect only when ShowPackages is false, because WriteIbeHtml checks it
                // second.
                return (bool.TryParse(this.Request.QueryString["packagelist"], out show) && show);
            }
        }
        /// <summary>
        /// Sofern auf der Drittseite bereits eine normale jQuery-Lib eigebunden wurde, soll das explizit verboten werden.
        /// Bei Wordpress etwa funktioniert das auf der Seite nicht, wenn dort nur eine "verschlimmbesserte" Lib eingebunden ist. 
        /// </summary>
        private bool SuppressJQuery
        {
            get
            {
                bool suppress;
                // When true, WriteScripts omits the jQuery and jQuery UI includes, leaving the
                // host page's copy in use.
                return (bool.TryParse(this.Request.QueryString["suppressJQuery"], out suppress) && suppress);
            }
        }
        #endregion
        #endregion

        #region Events

        public void Page_Load(object sender, EventArgs e)
        {
            // Visibility is decided only on the first request, not on postbacks.
            if (!this.Page.IsPostBack)
            {
                try
                {
                    // Marks the response as JavaScript rather than HTML.
                    this.Response.ContentType = "text/javascript";

                    bool enabled;
                    // enabled defaults to true when it is absent or unparseable. enabled=false
                    // hides the whole page output through Visible.
                    if (!bool.TryParse(this.Request.QueryString["enabled"], out enabled))
                        enabled = true;

                    // When there is no enabled parameter at all, a request whose referrer contains
                    // the support-site address is rendered hidden. An explicit enabled value
                    // always bypasses this check.
                    if ((this.Request.QueryString["enabled"] == null) && this.UrlReferrer.AbsoluteUri.ToLower().Contains("http://www.booking-support.example/support"))
                        enabled = false;
                    this.Visible = enabled;
                }
                catch (Exception ex)
                {
                    // Failures are reported through ShowError, passing only their message.
                    this.ShowError(ex.Message);
                }
            }
        }

        #endregion

        #region Methods

        protected string WriteHtml()
        {
            // Box mode gets the search form. Ibe and mobile both get the iframe and differ only in
            // the base address RedirectUrl picks.
            if (this.Mode == WidgetModes.box)
                return this.WriteBoxHtml();
            else
                return this.WriteIbeHtml();
        }
        #region Box

        private string WriteBoxHtml()
        {
            StringBuilder strHtml = new StringBuilder();
            // The form has no action and its button has type button, so submission is left to the
            // lorlazo_submit onclick handler rather than a normal form post.
            strHtml.Append("<form id=\"d21QuickBook\" method=\"POST\">");
            strHtml.Append("<div class=\"lorlazo_quickbook\">");
            strHtml.Append("<div class=\"lorlazo_header\">").Append(this.GetFieldText("txtQuickBookHeader")).Append("</div>");
            //Anreise
            this.AppendDateRow(ref strHtml, "Arrival");
            //Abreise
            this.AppendDateRow(ref strHtml, "Departure");
            strHtml.Append("<div class=\"clearfix\"></div>");
            //Personenanzahl
            this.AppendCbRow(ref strHtml, "person");
            //Zimmeranzahl
            this.AppendCbRow(ref strHtml, "room");
            strHtml.Append("<div class=\"clearfix\"></div>");
            //Firma
            if (this.ShowCompanyField)
            {
                strHtml.Append("<div id=\"lorlazo_business_field\">");
                strHtml.AppendFormat("<a id=\"business-info\" href=\"#\">{0}</a>", this.GetFieldText("txtCompanyInfo"));
                strHtml.Append("</div>");
                strHtml.Append("<div class=\"clearfix\"></div>");
            }
            //Submit
            strHtml.Append("<div id=\"lorlazo_colSubmit\" class=\"lorlazo_col2 floatRight\"><input type=\"button\" onclick=\"lorlazo_submit(null);\" value=\"").Append(this.GetFieldText("btQuickBookSearch")).Append("\" /></div>");
            strHtml.Append("<div class=\"clearfix\"></div>");
            //Links
            if (this.ShowPackagesQBB || this.showCancelRebookLinkQBB)
                strHtml.Append("<div id=\"lorlazo_colLinks\" class=\"lorlazo_col2 floatLeft\">");
            if (this.ShowPackagesQBB)
                strHtml.Append("<a class=\"lorlazo_packages\" href=\"#\" onclick=\"lorlazo_packages();\">").Append(this.GetFieldText("lblPackages")).Append(" <div class=\"arrow floatRight\">>></div></a>");
            if (this.showCancelRebookLinkQBB)
                strHtml.Append("<a class=\"lorlazo_rebook\" href=\"#\" onclick=\"lorlazo_cancel();\">").Append(this.GetFieldText("lblCancelRebook")).Append(" <div class=\"arrow floatRight\">>></div></a>");
            // This must test the same condition as the opening check above, so the links wrapper
            // div is closed exactly when it was opened.
            if (this.ShowPackagesQBB || this.showCancelRebookLinkQBB)
            {
                strHtml.Append("</div>");
                strHtml.Append("<div class=\"clearfix\"></div>");
            }
            // Closes the lorlazo_quickbook container opened at the start.
            strHtml.Append("</div>");

            strHtml.Append("</form>");
            return strHtml.ToString();
        }
        private void AppendDateRow(ref StringBuilder sb, string key)
        {
            // For example, key "Arrival" takes its label text from "lblArrival" and produces the
            // ids lorlazo_arrival_label, lorlazo_arrival_field and lorlazo_arrival. The label
            // lookup uses the key as passed; the ids use its lowercase form.
            string fieldDefinition = key.ToLower();
            sb.AppendFormat("<div id=\"lorlazo_{0}_label\" class=\"lorlazo_col1\">", fieldDefinition);
            sb.Append(this.GetFieldText("lbl" + key));
            sb.Append("</div>");
            sb.AppendFormat("<div id=\"lorlazo_{0}_field\" class=\"lorlazo_col2\">", fieldDefinition);
            sb.AppendFormat("<input type=\"text\" id=\"lorlazo_{0}\" class=\"lorlazo_{0}\" />", fieldDefinition);
            sb.Append("<span class=\"lnr lnr-calendar-full\"></span>");
            sb.Append("</div>");
        }
        private void AppendCbRow(ref StringBuilder sb, string key)
        {
            // For example, key "person" yields lorlazo_person_container, a label from "lblperson",
            // and a select named lorlazo_person_count with options from 1 to MaxCount.
            string fieldDefinition = key.ToLower();
            sb.AppendFormat("<div id=\"lorlazo_{0}_container\" class=\"lorlazo_col1\">", fieldDefinition);
            sb.AppendFormat("<div id=\"lorlazo_{0}_label\" class=\"lorlazo_col1\">", fieldDefinition);
            sb.Append(this.GetFieldText("lbl" + key));
            sb.Append("</div>");
            // This id uses key without lowercasing, unlike the other ids, so callers must pass
            // lowercase keys for it to match the rest.
            sb.Append("<div id=\"lorlazo_" + key + "_field\" class=\"lorlazo_col2\">");
            sb.AppendFormat("<select id=\"lorlazo_{0}_count\">", fieldDefinition);
            // MaxCount re-reads the query string on every loop test. With the default of 10, this
            // writes ten options.
            for (int i = 1; i <= this.MaxCount; i++)
            {
                sb.Append("<option value=\"").Append(i).Append("\">").Append(i).Append("</option>");
            }
            sb.Append("</select>");
            sb.Append("</div>");
            sb.Append("</div>");
        }
        #endregion

        #region IBE
        private string WriteIbeHtml()
        {
            StringBuilder strParam = new StringBuilder();
            // The iframe source starts from RedirectUrl. Each later piece is joined with "?" the
            // first time and "&" after that.
            strParam.Append(this.RedirectUrl);
            // Scrollbar nur bei manueller höhenangabe
            bool autoHeight = (string.IsNullOrEmpty(this.Request.QueryString["height"]) && this.UrlReferrer != this.Request.Url);
            // ShowPackages takes precedence when both package flags are set.
            if (this.ShowPackages)
                strParam.Append("?mode=package");
            else if (this.ShowPackageList)
                strParam.Append("?mode=packagelist");
            // parentSite carries the referrer address with "?" turned into "!" and "&" into ",",
            // so it travels as a single query value. For example, "/page?a=1&b=2" becomes
            // "/page!a=1,b=2".
            if (autoHeight)
                strParam.AppendFormat("{0}parentSite={1}", (!strParam.ToString().Contains("?") ? "?" : "&"), this.UrlReferrer.AbsoluteUri.Replace('?', '!').Replace('&', ','));

            #region Parameter
            // Each name is looked up in the referrer's query first and then in this request's.
            // Aliases are rewritten, e.g. property_id=5 is added as knr=5, and an identical knr=5
            // read right after it is skipped.
            this.FillWithParam(ref strParam, "rebook");
            // mode is forwarded only for values that are not widget modes. So mode=ibe stays out,
            // while mode=package passes through.
            this.FillWithParam(ref strParam, "mode");
            this.FillWithParam(ref strParam, "property_id", "knr");
            this.FillWithParam(ref strParam, "knr");
            this.FillWithParam(ref strParam, "sprache");
            this.FillWithParam(ref strParam, "language", "sprache");
            this.FillWithParam(ref strParam, "standaloneList");
            this.FillWithParam(ref strParam, "themen");
            this.FillWithParam(ref strParam, "anreise");
            this.FillWithParam(ref strParam, "abreise");
            this.FillWithParam(ref strParam, "arrival", "anreise");
            this.FillWithParam(ref strParam, "departure", "abreise");
            //Sucheinstellungen
            this.FillWithParam(ref strParam, "roomcount");
            this.FillWithParam(ref strParam, "roomuid");
            this.FillWithParam(ref strParam, "persons");
            this.FillWithParam(ref strParam, "adults");
            this.FillWithParam(ref strParam, "children");
            this.FillWithParam(ref strParam, "ez");
            this.FillWithParam(ref strParam, "dz");
            this.FillWithParam(ref strParam, "mz");
            this.FillWithParam(ref strParam, "ap");
            this.FillWithParam(ref strParam, "su");
            // st is an alias forwarded under the name su.
            this.FillWithParam(ref strParam, "st", "su");
            this.FillWithParam(ref strParam, "fw");
            this.FillWithParam(ref strParam, "land");
            this.FillWithParam(ref strParam, "region");
            this.FillWithParam(ref strParam, "ort");
            this.FillWithParam(ref strParam, "pid");
            this.FillWithParam(ref strParam, "ratecode");
            this.FillWithParam(ref strParam, "UmkreissuchePreselectCityname");
            this.FillWithParam(ref strParam, "UmkreissuchePreselectDistance");

            #endregion

            StringBuilder strHtml = new StringBuilder();
            // Width and height are written as placeholders first and substituted below, after the
            // src has been encoded.
            strHtml.AppendFormat("<iframe id=\"d21IFrame\" frameborder=\"0\" scrolling=\"{0}\" width=\"[WIDTH]\" height=\"[HEIGHT]\"", (autoHeight ? "no" : "auto"));
            // Attribute-encodes the whole assembled URL, so ampersands and quotes appear as
            // entities inside the src value.
            strHtml.AppendFormat(" src=\"{0}\"></iframe>", HttpUtility.HtmlAttributeEncode(strParam.ToString()));

            // width arrives URL-encoded, so it is decoded before attribute-encoding; e.g. "80%25"
            // becomes "80%". Without a width the iframe is 100% wide.
            if (!string.IsNullOrEmpty(this.Request.QueryString["width"]))
                strHtml = strHtml.Replace("[WIDTH]", HttpUtility.HtmlAttributeEncode(HttpUtility.UrlDecode(this.Request.QueryString["width"])));
            else
                strHtml = strHtml.Replace("[WIDTH]", "100%");
            // Passing a height also turns off autoHeight above, which switches iframe scrolling to
            // auto. Without a height the attribute is "auto".
            if (!string.IsNullOrEmpty(this.Request.QueryString["height"]))
                strHtml = strHtml.Replace("[HEIGHT]", HttpUtility.HtmlAttributeEncode(HttpUtility.UrlDecode(this.Request.QueryString["height"])));
            else
                strHtml = strHtml.Replace("[HEIGHT]", "auto");

            return strHtml.ToString();
        }
        #endregion
        #region Common
        /// <summary>
        /// writes all required scripts depending on the rendering mode
        /// </summary>
        public string WriteScripts()
        {
            // Sets the thread UI culture from the page language. Its two-letter name later picks
            // the datepicker localization and the _culture variable, e.g. de-DE gives "de".
            CultureInfo ci = new CultureInfo(GlobalLibrary.Common.Enums.CultureStringToLanguage((GlobalLibrary.Common.Enums.Languages)this.Language));
            Thread.CurrentThread.CurrentUICulture = ci;
            StringBuilder strHtml = new StringBuilder();
            string host = Request.Url.Host;
            // Locally, the port is added to the host. The scheme is https in both cases.
            if (IsLocal)
            {
                host = string.Format("{0}:{1}", Request.Url.Host, Request.Url.Port);
            }
            string sLibraryPath = string.Format("https://{0}/resources/js", host);
            // The doubled braces survive the first Format as {0}, leaving a template that each
            // AppendFormat fills with a file name, e.g. ".../resources/js/thickbox.min.js".
            string strScript = string.Format("<script type=\"text/javascript\" src=\"{0}/{{0}}\"></script>", sLibraryPath);
            if (this.Mode == WidgetModes.box)
            {
                if (!this.SuppressJQuery)
                {
                    strHtml.AppendFormat(strScript, "jquery-2.1.4.min.js");
                    strHtml.AppendFormat(strScript, "jquery-ui-1.11.4.min.js");
                }
                // The thickbox script is loaded only for the thickbox submit mode.
                if (this.SubmitMode == SubmitModes.thickbox)
                    strHtml.AppendFormat(strScript, "thickbox.min.js");
                strHtml.Append("<script type=\"text/javascript\">");
                // Declares the globals _submitMode, _culture, _redirectUrl and propery_id in one
                // var statement, written ahead of the widget scripts.
                strHtml.AppendFormat("var _submitMode=\"{0}\"", this.SubmitMode.ToString().ToLower());
                strHtml.AppendFormat(",_culture=\"{0}\"", Thread.CurrentThread.CurrentUICulture.Name.Substring(0, 2));
                // In redirect submit mode, a missing redirectUrl query value makes RedirectUrl
                // throw here.
                strHtml.AppendFormat(",_redirectUrl=\"{0}\"", HttpUtility.JavaScriptStringEncode(this.RedirectUrl));
                strHtml.AppendFormat(",propery_id=\"{0}\";", HttpUtility.JavaScriptStringEncode(this.propery_id));
                strHtml.Append("</script>");
                strHtml.AppendFormat(strScript, string.Format("localization/jquery.ui.datepicker-{0}.js", ci.Name.Substring(0, 2)));
                // The local branch loads unminified sources. The translation file is the same
                // de_DE script in both branches.
                if (IsLocal)
                {
                    strHtml.AppendFormat(strScript, "quickbook_v3/pickadate/picker.js");
                    strHtml.AppendFormat(strScript, "quickbook_v3/pickadate/picker.date.js");
                    strHtml.AppendFormat(strScript, "quickbook_v3/pickadate/legacy.js");
                    strHtml.AppendFormat(strScript, "quickbook_v3/pickadate/translations/de_DE.js");
                    strHtml.AppendFormat(strScript, "quickbook_v3/quickbook-box.js");
                }
                else
                {
                    strHtml.AppendFormat(strScript, "quickbook_v3/pickadate/picker.min.js");
                    strHtml.AppendFormat(strScript, "quickbook_v3/pickadate/picker.date.min.js");
                    strHtml.AppendFormat(strScript, "quickbook_v3/pickadate/legacy.min.js");
                    strHtml.AppendFormat(strScript, "quickbook_v3/pickadate/translations/de_DE.js");
                    strHtml.AppendFormat(strScript, "quickbook_v3/quickbook-box.min.js");
                }
            }
            else
            {
                // Ibe and mobile modes load only the ibe script, with no jQuery and no datepicker
                // localization.
                if (IsLocal)
                {
                    strHtml.AppendFormat(strScript, "/quickbook_v3/quickbook-ibe.js");
                }
                else
                {
                    strHtml.AppendFormat(strScript, "/quickbook_v3/quickbook-ibe.min.js");
                }
            }
            return strHtml.ToString().Trim();
        }

        /// <summary>
        /// writes all scripts to add css-styles by javascript
        /// </summary>
        public string WriteStyles()
        {
            Dictionary<string, List<string>> styles = new Dictionary<string, List<string>>();
            // Collects style overrides from query keys of the form lorlazo_<element>_<property>.
            // For example, lorlazo_header_color=red adds "color: red;" under ".lorlazo_header".
            foreach (string strKey in this.Request.QueryString.AllKeys)
            {
                string[] words = strKey.Split('_');
                // Exactly three parts are required. A hyphenated CSS property works, but one
                // written with underscores, like lorlazo_header_font_size, is ignored. The prefix
                // match is case-insensitive.
                if (words.Length == 3 && words[0].ToLower() == "lorlazo")
                {
                    string key = string.Format(".lorlazo_{0}", words[1].ToLower());
                    if (!styles.ContainsKey(key))
                        styles.Add(key, new List<string>());
                    styles[key].Add(string.Format("{0}: {1};", words[2], this.Request.QueryString[strKey]));
                }
            }
            StringBuilder strStyle = new StringBuilder();
            // Emits one lorlazo_addCssStyle call per element, e.g.
            // lorlazo_addCssStyle('.lorlazo_header{color: red;}'). Several properties for the same
            // element are concatenated inside the braces.
            foreach (KeyValuePair<string, List<string>> varStyle in styles)
            {
                // Key and rules are JavaScript-string-encoded because they sit inside a
                // single-quoted literal.
                strStyle.Append("lorlazo_addCssStyle('").Append(HttpUtility.JavaScriptStringEncode(varStyle.Key)).Append("{");
                foreach (string item in varStyle.Value)
                {
                    strStyle.Append(HttpUtility.JavaScriptStringEncode(item));
                }
                strStyle.Append("}');");
            }
            return strStyle.ToString();


        }
        /// <summary>
        /// adds parameter to express $strParam
        /// </summary>
        private void FillWithParam(ref StringBuilder strParam, string paramName)
        {
            // A null rewriteKey forwards the value under its own name.
            FillWithParam(ref strParam, paramName, null);
        }
        private void FillWithParam(ref StringBuilder strParam, string paramName, string rewriteKey)
        {
            // The referrer's query value takes precedence over this request's. ?? falls back only
            // when the referrer lacks the name entirely.
            string param = System.Web.HttpUtility.ParseQueryString(this.UrlReferrer.Query)[paramName] ?? this.Request.QueryString[paramName];
            if (param != null && !(paramName == "mode" && Enum.IsDefined(typeof(WidgetModes), param.ToLower())))
            {
                // Uses "?" until the URL contains one, so the first added parameter starts the
                // query string.
                string separator = (strParam.ToString().IndexOf('?') == -1 ? "?" : "&");
                // Commas in values become "$", e.g. themen=1,2 is sent as themen=1$2. The name is
                // replaced by rewriteKey when one is given.
                string paramValue = string.Format("{0}{1}={2}", separator, rewriteKey ?? paramName, param.Replace(',', '$'));
                // Compares the new fragment against the lowercased URL. For example, knr=5 coming
                // from property_id blocks a second &knr=5 coming from knr.
                if (!strParam.ToString().ToLower().Contains(paramValue))
                    strParam.Append(paramValue);
            }
        }
        /// <summary>
        /// Internes Log in den Root-Ordner ablegen
        /// </summary>
        private void Log(string message)
        {
            // Any failure is swallowed, so logging does not interrupt the response.
            try
            {
                // One folder per referring host and one file per day, named from today's date as
                // yyyy_MM_dd.txt.
                string logDirectory = Server.MapPath("/Log/QuickBook/" + Request.UrlReferrer.Host);
                string logFile = string.Format("{0}/{1:yyyy_MM_dd}.txt", logDirectory, DateTime.Today);
                string strLog = string.Empty;

                if (!Directory.Exists(logDirectory))
                    Directory.CreateDirectory(logDirectory);
                // The whole existing log is read and rewritten with the new entry appended, so
                // each call reads and writes the full file.
                if (File.Exists(logFile))
                    strLog = GlobalLibrary.ToolClasses.IOFunctions.ReadFile(logFile, true);

                GlobalLibrary.ToolClasses.IOFunctions.SaveFile(logFile, strLog + DateTime.Now + " | " + message, true);
            }
            catch (Exception) { }
        }
        #endregion

        #endregion
    }
}
