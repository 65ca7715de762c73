/*
 * Records partner-channel visits and booking fees, and detects mobile browsers. Track maps a
 * referrer string to a channel and logs the visit. It looks up the hotel's active record for that
 * channel and works out a fixed or percentage fee, using the supplied value or the lowest
 * available price on the arrival date. A positive fee is written as a budget entry; any exception
 * is appended to a daily log file and returns false. ReferrerToInterfaceChannel tests channel
 * patterns in a fixed order. IsMobile and its helpers test the user agent against lists of regular
 * expressions.
 */
namespace SyriRen.Objects
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Linq;
  using System.Text.RegularExpressions;
  using System.Web;
  using static LORLAZO_NewLibrary.Common.TordatorEnums;
  using LORLAZO_NewLibrary.Objects.Distribution;
  using SyriRen.Linq;
  using LORLAZO_NewLibrary.ObjectFactory;
  using GlobalLibrary.Common.Extensions;

  public static class WidgetExtensions
  {
    /// <summary>
    /// Returns true when tracking completes, when the referrer is empty, when knr is not numeric,
    /// or when no channel matches. Returns false when no active hotel record exists or an exception
    /// occurs.
    /// </summary>
    public static bool Track(string trackingId, string knr, string referrerParams, string value, string arrival, string departure, string bmid, string distrcode = "")
    {
      int _knr;
      if (!String.IsNullOrEmpty(referrerParams) && Int32.TryParse(knr, out _knr))
      {
        try
        {
          var channel = ReferrerToInterfaceChannel(referrerParams);
          if (channel != InterfaceChannels.None)
          {
            // An unparseable tracking id throws here and ends in the catch block, returning false.
            var guid = Guid.Parse(trackingId);
            var dc = new TORDATOR_TODataContext();
            // The visit is logged before the hotel record is checked, so it is stored even when no
            // fee follows.
            dc.sp_DM_Tracking_Add(guid, _knr, (int) channel);

            // A null Activ counts as inactive.
            var data = dc.ds_DM_HotelIDs.FirstOrDefault(x => x.KNr == _knr && x.ChannelID == (int) channel && x.Activ.GetValueOrDefault());
            if (data == null)
            {
              return false;
            }

            var gebVal = data.GebuehrenWert.GetValueOrDefault(0);
            // A missing fee type becomes -1 before the cast.
            var gebTyp = (ValueTypes) data.GebuehrenTyp.GetValueOrDefault(-1);
            if (channel == InterfaceChannels.Trivago)
            {
              // For Trivago the cost tree entry without a FirstElement is the base fixed fee and
              // replaces the record's fee. An allowed entry whose DisplayTextMerkmalWert equals
              // distrcode then overrides the amount, and the type stays Fix.
              var tree = TordatorFactory.DistributionCostTreeForKNr((int) InterfaceChannels.Trivago, _knr);
              var elementCost = tree.FirstOrDefault(o => o.FirstElement == null);
              if (elementCost != null)
              {
                gebTyp = ValueTypes.Fix;
                gebVal = elementCost.Wert.Value;

                PointOfSalesChannel branchCost = null;
                if (!string.IsNullOrWhiteSpace(distrcode))
                {
                  branchCost = tree.FirstOrDefault(o => o.FirstElement != null && o.FirstElement.Value.DisplayTextMerkmalWert == distrcode);
                  if(branchCost != null && branchCost.Allowed)
                  {
                    gebVal = branchCost.Wert.Value;
                  }
                }
              }
            }

            // Unparseable dates stay null and an unparseable bmid becomes -1; these decide below
            // whether availability can be queried.
            DateTime? _arrival = null, _departure = null;
            DateTime dt;
            if (DateTime.TryParse(arrival, out dt)) _arrival = dt;
            if (DateTime.TryParse(departure, out dt)) _departure = dt;
            int _bmid;
            if (!Int32.TryParse(bmid, out _bmid)) _bmid = -1;

            if (gebTyp != ValueTypes.None)
            {
              double charge = 0;
              if (gebTyp == ValueTypes.Percentage)
              {
                var price = 0.0;

                // When no positive price was passed, the lowest price is looked up, but only when
                // arrival, departure and bmid are all known. The query asks for one room in
                // calendar mode.
                if (!Double.TryParse(value, out price) || price == 0)
                {
                  if (_arrival.HasValue && _departure.HasValue && _bmid != -1)
                  {
                    var res = dc.sp_IBE_Verfuegbarkeit(
                      _arrival, _departure, _knr, _bmid, -1, -1, 1, -1, false, false, -1, -1, -1, -1, false, true
                      ).ToList();
                    var lowest =
                    res.Where(x => x.Datum.Date == _arrival.Value.Date && x.Preis.HasValue && x.Preis.Value > 0);

                    if (lowest.Any() && channel == InterfaceChannels.GoogleFreeBooking)
                    {
                      // Google rows must also have a standard occupancy of at least 2, capacity
                      // above zero and a date other than departure.
                      lowest = lowest.Where(o => o.StandardBelegung >= 2 && o.Datum != _departure && o.Kapazitaet > 0);
                    }

                    if (lowest.Any())
                    {
                       price = lowest.Min(x => x.Preis.Value);
                    }
                  }
                }

                if (price > 0)
                {
                  // gebVal is a percentage, e.g. price 200 and gebVal 5 give a charge of 10.
                  charge = price * (gebVal / 100);
                }
              }
              else if (gebTyp == ValueTypes.Fix)
              {
                charge = gebVal;
              }

              // A zero charge writes no budget entry; an unknown fee type also leaves the charge
              // at zero.
              if (charge > 0)
              {
                dc.sp_DM_BudgetTracking_Add_CheckIn(guid, data.KNr, data.ChannelID, charge, _arrival);
              }
            }
            return true;
          }
        }
        catch (Exception e)
        {
          // Failures while logging are swallowed so the method still returns false.
          try
          {
            var logDirectory = new DirectoryInfo(@"D:\domains\AppData\de.lanlavik.ibe\Logs\Log\trackingException");
            if (!logDirectory.Exists) logDirectory.Create();
            File.AppendAllText(string.Format(@"{0}\tracking_{1}.log", logDirectory.FullName, DateTime.Now.ToString("yyyyMMdd")),
            string.Format("{0} BMID:{1} Referer:{2} Exception:{3} Stacktrace {4}{5}",
              DateTime.Now, bmid, referrerParams, e.Message ?? "", e.StackTrace ?? "", Environment.NewLine));
          }
          catch (Exception)
          {
          }
          return false;
        }
      }
      return true;
    }

    public static InterfaceChannels ReferrerToInterfaceChannel(string referrer)
    {
      if (String.IsNullOrEmpty(referrer)) return InterfaceChannels.None;

      // The referrer is decoded and lower-cased before matching. Checks run in order, so text
      // matching several channels maps to the first, with Google ahead of Trivago.
      referrer = HttpUtility.UrlDecode(referrer).ToLower();

      if (new Regex("google.([A-Z,a-z]{1,3})", RegexOptions.IgnoreCase).IsMatch(referrer) ||
        referrer.Contains("hotelfinder.asp") || referrer == "googlehotelfinder")
      {
        return InterfaceChannels.GoogleFreeBooking;
      }

      if (new Regex("trivago.([A-Z,a-z]{1,3})", RegexOptions.IgnoreCase).IsMatch(referrer) ||
        referrer.Contains("trivago.aspx") || referrer == "trivago")
      {
        return InterfaceChannels.Trivago;
      }
      if (new Regex("tripadvisor.([A-Z,a-z]{1,3})", RegexOptions.IgnoreCase).IsMatch(referrer) ||
        referrer.Contains("tripadvisor.aspx") || referrer == "tripadvisor")
      {
        return InterfaceChannels.TripAdvisor;
      }
      if (new Regex("idealo.([A-Z,a-z]{1,3})", RegexOptions.IgnoreCase).IsMatch(referrer) ||
        referrer.Contains("idealo.aspx") || referrer == "idealo")
      {
        return InterfaceChannels.Idealo;
      }
      return InterfaceChannels.None;
    }

    #region mobile device check

    public static bool IsMobile(this System.Web.HttpContext context)
    {
      // A missing context or empty user agent is not mobile.
      if (context == null || String.IsNullOrEmpty(context.Request.UserAgent))
      {
        return false;
      }

      if (context.IsiOS() || context.IsAndroid() || context.IsWindowsPhone())
      {
        return true;
      }

      // Entries are regular expressions, not plain substrings, e.g. "BlackBerry.*Version" allows
      // any text between the two words.
      var devices = new List<string>();
      devices.Add("xoom");
      devices.Add("nuvifone");
      devices.Add("symbian");
      devices.Add("windows ce");
      devices.Add("iemobile");
      devices.Add("wm5 pie");
      devices.Add("BlackBerry.*Version");
      devices.Add("palm");
      devices.Add("kindle");
      devices.Add("vnd.rim");
      //Following are BlackBerry devices
      devices.Add("blackberry95");
      devices.Add("blackberry97");
      devices.Add("blackberry96");
      devices.Add("blackberry89");
      devices.Add("blackberry 98");
      devices.Add("playbook");         // Playbook
      //Add other devices
      devices.Add("series60");      //*Symbian*
      devices.Add("series70");      //*Symbian*
      devices.Add("series80");      //*Symbian*
      devices.Add("series90");      //*Symbian*

      return MatchUA(context, devices); //whether request is coming form a mobile device as configured above
    }

    public static bool IsiOS(this System.Web.HttpContext context)
    {
      var devices = new[] { "iPhone", "iPod" };
      return MatchUA(context, devices);
    }

    public static bool IsAndroid(this System.Web.HttpContext context)
    {
      return MatchUA(context, new[] { "Android.*Mobile" });
    }

    public static bool IsWindowsPhone(this System.Web.HttpContext context)
    {
      return MatchUA(context, new[] { "Windows Phone" });
    }

    #endregion

    #region helper methods

    /// <summary>
    /// Returns on the first pattern that matches, case-insensitively. An empty list returns false.
    /// </summary>
    private static bool MatchUA(System.Web.HttpContext context, System.Collections.Generic.IEnumerable<string> devices)
    {
      foreach (var device in devices)
        if (System.Text.RegularExpressions.Regex.IsMatch(
                context.Request.UserAgent,
                device,
                System.Text.RegularExpressions.RegexOptions.IgnoreCase))
          return true;

      return false;
    }

    #endregion
  }
}
