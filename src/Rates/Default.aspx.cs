/*
 * Renders one property's availability as an HTML table of the lowest price for each room category
 * and day, shaped by query-string parameters and config values. WriteHtml settles a start date,
 * calls the availability procedure, keeps only rows in the requested categories and, unless
 * IncludeRates is set, only rows flagged IstD21Standard. In Category mode it groups the rows into
 * CategoryInfo objects, and each cell asks its group's GetMin for one date. Page_Load sets a
 * JavaScript content type on first load when a PropertyID is present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using SyriRen.Linq;
using SyriRen.Objects;
using Newtonsoft.Json;
using LORLAZO_NewLibrary.Common;

namespace SyriRen.Rates
{
    public partial class _Default : BasePage
    {
        /// <summary>
        /// Sets both the date span passed to the procedure and the number of table rows; 4 is the
        /// fallback passed to GetConfigVar.
        /// </summary>
        public int Days
        {
            get
            {
                return GetConfigVar<int>("days", 4);
            }
        }

        public ViewModes Mode
        {
            get
            {
                var mode = ViewModes.Category;
                // Enum.Parse ignores case here, so "room" gives Room; a missing parameter (null
                // makes Enum.Parse throw) or an unknown name is swallowed and leaves Category.
                try
                {
                    mode = (ViewModes)Enum.Parse(typeof(ViewModes), Request.QueryString["mode"], true);
                }
                catch (Exception)
                { }
                return mode;
            }
        }

        public List<TordatorEnums.RoomCategories> Categories
        {
            get
            {
                // Codes are comma-separated and matched case-insensitively; unknown codes are
                // skipped, so "EZ,xx,dz" yields [EZ, DZ], and a list of only unknown codes yields
                // an empty list that filters out every row.
                if (!String.IsNullOrEmpty(Request.QueryString["categories"]))
                {
                    var categories = new List<TordatorEnums.RoomCategories>();
                    foreach (var category in Request.QueryString["categories"].Split(','))
                    {
                        switch (category.ToLower())
                        {
                            case "ez":
                                categories.Add(TordatorEnums.RoomCategories.EZ);
                                break;
                            case "dz":
                                categories.Add(TordatorEnums.RoomCategories.DZ);
                                break;
                            case "mz":
                                categories.Add(TordatorEnums.RoomCategories.MZ);
                                break;
                            case "ap":
                                categories.Add(TordatorEnums.RoomCategories.APT);
                                break;
                            case "su":
                                categories.Add(TordatorEnums.RoomCategories.SU);
                                break;
                            case "fw":
                                categories.Add(TordatorEnums.RoomCategories.FW);
                                break;
                        }
                    }
                    return categories;
                }
                else
                {
                    // Without the parameter every RoomCategories value is allowed.
                    return Enum.GetValues(typeof(TordatorEnums.RoomCategories)).Cast<TordatorEnums.RoomCategories>().ToList<TordatorEnums.RoomCategories>();
                }
            }
        }

        public string DateFormat
        {
            get
            {
                // The format applies only to the first column's date label, which is HTML-encoded
                // when written.
                return Request.QueryString["dateFormat"] ?? "ddd, dd.MM.";
            }
        }

        public bool IncludeRates
        {
            get
            {
                return GetConfigVar<bool>("includeRates", false);
            }
        }

        public Int32 BMID
        {
            get
            {
                return GetConfigVar<Int32>("bmid", -1);
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                if (this.PropertyID.HasValue)
                {
                    Response.ContentType = "text/javascript";
                }
            }
        }

        public string CssResource
        {
            get
            {
                // The URL always uses http and the host of the current request.
                return string.Format("http://{0}/resources/css", Request.Url.Host);
            }
        }

        public string JsResource
        {
            get
            {
                return string.Format("http://{0}/resources/js", Request.Url.Host);
            }
        }

        public string WriteHtml()
        {
            DateTime startDate;
            // A missing or unparseable startDate falls back to today; a parsed one loses its time
            // of day and is raised to today if earlier.
            if (!DateTime.TryParse(Request.QueryString["startDate"], out startDate))
            {
                startDate = DateTime.Today;
            }
            else
            {
                startDate = startDate.Date;
                if (startDate < DateTime.Today)
                {
                    startDate = DateTime.Today;
                }
            }

            Int32 startOffset;
            // The offset is added after that check, so startDate=today with startOffset=-2 gives
            // two days before today.
            if (Int32.TryParse(Request.QueryString["startOffset"], out startOffset))
            {
                startDate = startDate.AddDays(startOffset);
            }

            var context = new TORDATOR_TODataContext();
            // The range passed runs from startDate to startDate plus Days, e.g. the 10th to the
            // 14th for Days 4, while the table rows cover only the 10th to the 13th.
            var result = context.sp_IBE_Verfuegbarkeit(startDate, startDate.AddDays(Days), PropertyID.Value, BMID,
                -1, -1, -1, -1,
                false, false, -1, -1,
                -1, -1, false, false).ToList();
            // TordatorEnums.RoomCategory maps each row's ZTyp to a category, which must appear in
            // Categories.
            result = result.Where(d => Categories.Contains(TordatorEnums.RoomCategory(d.ZTyp))).ToList();
            if (!IncludeRates)
            {
                result = result.Where(d => d.IstD21Standard).ToList();
            }
            var sb = new StringBuilder();
            switch (Mode)
            {
                case ViewModes.Category:
                    var categories = new List<CategoryInfo>();
                    // GroupBy yields groups in order of each category's first row, so the columns
                    // follow the procedure's row order, not the enum order.
                    int orderIndex = 0;
                    foreach (var category in result.GroupBy(d => TordatorEnums.RoomCategory(d.ZTyp)))
                    {
                        // Name comes from GetFieldText with "lbl" plus the enum name, e.g.
                        // "lblEZ", and is written into the header without encoding.
                        var info = new CategoryInfo
                        {
                            Category = category.Key,
                            Name = GetFieldText("lbl" + category.Key),
                            Items = category.ToList(),
                            OrderIndex = orderIndex++
                        };
                        categories.Add(info);
                    }

                    sb.AppendFormat("<table id=\"lorlazo_rates\" class=\"lorlazo_rates_{0}\" cellspacing=\"0\" cellpadding=\"0\" border=\"0\">", Mode.ToString().ToLower());
                    sb.Append("<thead>").Append("<tr>");
                    sb.Append("<td>&nbsp;</td>");
                    foreach (var category in categories.OrderBy(x => x.OrderIndex))
                    {
                        sb.AppendFormat("<td>{0}</td>", category.Name);
                    }
                    sb.Append("</tr>").Append("</thead>");

                    sb.Append("<tbody>");
                    var dateRange = new List<DateTime>();
                    // One row per day: Days 4 from the 10th gives the 10th, 11th, 12th and 13th.
                    for (int i = 0; i < Days; i++)
                    {
                        dateRange.Add(startDate.AddDays(i));
                    }
                    foreach (var date in dateRange)
                    {
                        sb.Append("<tr>");
                        sb.AppendFormat("<td>{0}</td>", HttpUtility.HtmlEncode(date.ToString(DateFormat)));
                        foreach (var category in categories.OrderBy(x => x.OrderIndex))
                        {
                            // A day without rows in a category gets an empty cell.
                            var min = category.GetMin(date);
                            // -1 from GetMin selects the empty-cell format, which has no
                            // placeholders, so the extra arguments are ignored; otherwise the
                            // price is shown with two decimals and the property's booking
                            // currency.
                            sb.AppendFormat(min == -1 ? "<td>&nbsp;</td>" : "<td>{0:0.00} {1}</td>", min, Property.Addresses.Booking.Currency);
                        }
                        sb.Append("</tr>");
                    }
                    sb.Append("</tbody>");
                    sb.Append("</table>");
                    break;
            }

            return sb.ToString();
        }

        /// <summary>
        /// Holds one category's rows with its display label and column position; GetMin returns the
        /// lowest Preis among rows whose Datum equals the given date, or -1 when none match.
        /// </summary>
        internal class CategoryInfo
        {
            public TordatorEnums.RoomCategories Category { get; set; }
            public string Name { get; set; }
            public List<sp_IBE_VerfuegbarkeitResult> Items { get; set; }
            public int OrderIndex { get; set; }
            public double GetMin(DateTime date)
            {
                // Datum must equal the date exactly; startDate, like the fallback DateTime.Today,
                // is taken without its time of day.
                var availabilities = Items.Where(d => d.Datum == date).ToList();
                if (!availabilities.Any())
                {
                    return -1;
                }
                return availabilities.Min(i => i.Preis.Value);
            }
        }

        /// <summary>
        /// WriteHtml handles only Category; Room falls through the switch and yields an empty
        /// string.
        /// </summary>
        public enum ViewModes
        {
            Category,
            Room
        }
    }
}
