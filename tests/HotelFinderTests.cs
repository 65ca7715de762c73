/*
 * Exercises the tracker script served for property 1001 against the running site. Each test
 * requests the page with a chosen query and referrer, undoes the escapes in the returned
 * JavaScript and reads its var assignments. It then checks them against rows written to the
 * tracking tables. HotelFinderTests covers the referrer, redirect and landing-page answers.
 * MetaSearchTests follows the hand-off of a booking search into a JSON file kept per track id.
 * Expected channel ids, charges and URLs come from the running program's database and settings.
 */
namespace SyriRen.Tests
{
  using System;
  using System.IO;
  using System.Linq;
  using System.Text.RegularExpressions;
  using System.Web;
  using Newtonsoft.Json.Linq;
  using Xunit;

  public class HotelFinderTests
  {
    /// <summary>
    /// Base path with property_id already set and a trailing ampersand, so Finder callers append
    /// the rest of the query without a separator.
    /// </summary>
    private const string Page = "/GoogleHotelFinder/Default.aspx?property_id=1001&";

    private static string Finder(string query, string referer = null)
    {
      return Regex.Unescape(Site.Text(Page + query, referer));
    }

    private static string Variable(string script, string name)
    {
      // Captures the value of the first "var name = ...;" assignment, quoted or not, up to the
      // first quote or semicolon. A missing variable gives an empty string rather than an
      // exception, because a failed match has empty groups.
      return Regex.Match(script, "var " + name + " = '?([^';]*)'?;").Groups[1].Value;
    }

    [Fact]
    public void TrivagoReferrerGetsTheInlineButtonAndIsTracked()
    {
      // The referrer carries its own query, and its x=1 parameter must reappear on the booking
      // link after the tracking id.
      var script = Finder("bmid=5&mode=Referrer", "http://localhost:8080/trivago.aspx?x=1");
      var trackingId = Variable(script, "lorlazo_trackingId");
      Assert.Contains("/resources/js/lorlazo.hotelfinder.min.js", script);
      Assert.Contains("/resources/js/jquery-1.9.0.min.js", script);
      Assert.Contains("/resources/css/fancybox/jquery.fancybox.css", script);
      Assert.Contains("/resources/css/lorlazo.hotelfinder.css", script);
      Assert.Contains("style=\"background:#c0392b\"", script);
      // The ampersand is written as &amp; because the link is HTML. The tracking id in it is the
      // one the script declares, so the link and the database row share one GUID.
      Assert.Contains("<a href=\"https://ibe.booking.example/channels/seeblick/default.aspx?trackingid=" + trackingId + "&amp;x=1\">Direkt beim Hotel buchen</a>", script);
      Assert.Equal("1001", Variable(script, "lorlazo_knr"));
      Assert.Equal("Inline", Variable(script, "lorlazo_tracker_status"));
      // Single() fails if the visit was stored zero times or more than once for the GUID.
      Assert.Equal(30, Site.Rows("SELECT ChannelID FROM ds_DM_Tracking WHERE GUID = @p0", trackingId).Single()[0]);
    }

    [Fact]
    public void TripAdvisorReferrerIsRedirectedToTheWidgetUrl()
    {
      var script = Finder("bmid=6&mode=Referrer", "http://localhost:8080/tripadvisor.aspx");
      Assert.Equal("Redirect", Variable(script, "lorlazo_tracker_status"));
      Assert.Equal("https://www.hotel-seeblick.example/tripadvisor", Variable(script, "lorlazo_tracker_redirectUrl"));
      // A redirect answer writes no button markup at all.
      Assert.DoesNotContain("lorlazo-hotelfinder-button", script);
    }

    [Fact]
    public void GoogleHotelFinderReferralIsRedirectedAndCharged()
    {
      // The arrival is relative to today so the stay is always in the future; the departure two
      // days later makes it two nights.
      var arrival = DateTime.Today.AddDays(3);
      var dates = "&arrival=" + arrival.ToString("yyyy-MM-dd") + "&departure=" + arrival.AddDays(2).ToString("yyyy-MM-dd");
      // No mode parameter is sent here, so the referrer alone leads to the redirect answer.
      var script = Finder("bmid=5" + dates, "https://www.google.example/hotelfinder.aspx");
      Assert.Equal("Redirect", Variable(script, "lorlazo_tracker_status"));
      Assert.Equal("https://ibe3.booking.example/channels/seeblick/hotelfinder.aspx", Variable(script, "lorlazo_tracker_redirectUrl"));
      var trackingId = Variable(script, "lorlazo_trackingId");
      Assert.Equal(36, Site.Rows("SELECT ChannelID FROM ds_DM_Tracking WHERE GUID = @p0 AND KNr = 1001", trackingId).Single()[0]);
      var charge = Site.Rows("SELECT Wert, CheckIn FROM ds_DM_BudgetTracking WHERE GUIDTracking = @p0", trackingId).Single();
      // Assert.Equal compares the arrays element by element, so Wert must come back as a double
      // and CheckIn as a DateTime at midnight, as DateTime.Today is.
      Assert.Equal(new object[] { 13.5, arrival }, charge);

      // IBE version 4: the hand-off URL first, then the channel's site as the redirect
      var redirects = Regex.Matches(Finder("bmid=7" + dates, "https://www.google.example/hotelfinder.aspx"), "var lorlazo_tracker_redirectUrl = '([^']*)';");
      // Both indexes are read without a count check, so the script must hold at least two redirect
      // assignments or the test throws.
      Assert.Contains("lorlazo_meta_track_id=", redirects[0].Groups[1].Value);
      Assert.Equal("http://www.hotel-seeblick.example/buchen", redirects[1].Groups[1].Value);
    }

    /// <summary>
    /// Two ways to an empty answer: a channel id with a referrer whose tracker gives nothing, and a
    /// request with no referrer, since null skips the header in Site.Get.
    /// </summary>
    [Theory]
    [InlineData("property_id=1001&bmid=5&mode=Referrer", "http://localhost:8080/idealo.aspx")]
    [InlineData("property_id=1002&mode=Referrer", null)]
    public void InactiveTrackerAnswersNothing(string query, string referer)
    {
      // hotel 1002 has no tracker widget, so no Mode setting
      var script = Site.Text("/GoogleHotelFinder/Default.aspx?" + query, referer);
      // Whitespace is stripped before comparing, so line breaks the page emits do not matter; only
      // the two empty document.write calls may remain.
      Assert.Equal("document.write('');document.write('');", Regex.Replace(script, @"\s", ""));
    }

    [Fact]
    public void LandingPageGetsSiteAndTargetUrl()
    {
      // a referring page on this machine is not fetched, so jQuery is included
      var script = Finder("mode=LandingPage&site_url=hotel.example", "http://localhost:8080/QuickBook/Default.aspx?property_id=1001");
      Assert.Contains("/resources/js/jquery-1.9.0.min.js", script);
      Assert.Equal("http://hotel.example", Variable(script, "lorlazo_siteUrl"));
      Assert.Equal("LandingPage", Variable(script, "lorlazo_mode"));
      // A second request with bmid=5 and no referrer: its target URL must begin with the booking
      // link carrying this response's own tracking id.
      script = Finder("bmid=5&mode=LandingPage");
      Assert.StartsWith("https://ibe.booking.example/channels/seeblick/default.aspx?trackingid=" + Variable(script, "lorlazo_trackingId"), Variable(script, "lorlazo_targetUrl"));
    }
  }

  /// <summary>
  /// Hand-off tests for the bmid=7 channel, which read the redirect URL and the JSON file the
  /// program keeps for the track id in it.
  /// </summary>
  public class MetaSearchTests
  {
    /// <summary>
    /// Fixed once per test run at 10 and 12 days ahead, as yyyy-MM-dd strings used in queries and
    /// compared through DateTime.Parse.
    /// </summary>
    private static readonly string Arrival = DateTime.Today.AddDays(10).ToString("yyyy-MM-dd");
    private static readonly string Departure = DateTime.Today.AddDays(12).ToString("yyyy-MM-dd");

    /// <summary>
    /// Opens the tracker of the IBE version 4 channel; gives its redirect URL and the interchange
    /// that the TOCC stand-in kept for the track id in it.
    /// </summary>
    private static Tuple<string, string, JObject> HandOff(string query)
    {
      var script = Regex.Unescape(Site.Text("/GoogleHotelFinder/Default.aspx?property_id=1001&bmid=7&mode=LandingPage&" + query));
      var redirectUrl = Regex.Match(script, "var lorlazo_tracker_redirectUrl = '([^']*)';").Groups[1].Value;
      // The track id comes from the redirect URL's query string; if the script holds no redirect
      // assignment, new Uri on an empty string throws.
      var trackId = HttpUtility.ParseQueryString(new Uri(redirectUrl).Query)["lorlazo_meta_track_id"];
      // Goes four directories up from the test assembly to the run folder, where one JSON file per
      // track id must exist once the response has arrived.
      var kept = Path.Combine(Path.GetDirectoryName(typeof(MetaSearchTests).Assembly.Location), "../../../../.run/tocc-data", trackId + ".json");
      // Item1 is the redirect URL, Item2 the tracking GUID the script declares, and Item3 the
      // parsed interchange.
      return Tuple.Create(redirectUrl, Regex.Match(script, "var lorlazo_trackingId = '([^']*)';").Groups[1].Value, JObject.Parse(File.ReadAllText(kept)));
    }

    [Fact]
    public void PartiesAreHandedToToccAndItsIdGoesIntoTheRedirect()
    {
      // parties is a JSON object sent URL-encoded, while the currency travels as its own query
      // parameter.
      var parties = "{\"ChannelId\":30,\"PropertyId\":1001,\"ArrivalDate\":\"" + Arrival + "\",\"DepartureDate\":\"" + Departure + "\",\"Language\":\"de-DE\"}";
      var handOff = HandOff("parties=" + Uri.EscapeDataString(parties) + "&currency=CHF");
      Assert.Matches(@"^http://www\.hotel-seeblick\.example/buchen\?lorlazo_meta_track_id=\w+&lorlazo_ibe_open=true$", handOff.Item1);
      var interchange = handOff.Item3;
      // The interchange carries the same GUID that the script declared, which ties the file to the
      // tracking row.
      Assert.Equal(handOff.Item2, (string)interchange["GUID_Tracking"]);
      Assert.Equal("CHF", (string)interchange["Currency"]);
      Assert.Equal("de-DE", (string)interchange["Language"]);
      Assert.Equal(DateTime.Parse(Arrival), (DateTime)interchange["ArrivalDate"]);
      // AdditionalData is an array of key/value objects, and only the first key is checked.
      Assert.Equal("TrivagoAccountCode", (string)interchange["AdditionalData"][0]["Key"]);
    }

    [Fact]
    public void WithoutPartiesTheInterchangeIsBuiltFromTheQuery()
    {
      // The same fields as separate query parameters instead of a parties object.
      var interchange = HandOff("arrival=" + Arrival + "&departure=" + Departure + "&interfaceChannelid=30&language=en-US&currency=EUR").Item3;
      Assert.Equal(1001, (int)interchange["PropertyId"]);
      Assert.Equal(30, (int)interchange["ChannelId"]);
      Assert.Equal(DateTime.Parse(Departure), (DateTime)interchange["DepartureDate"]);
      Assert.Equal("en-US", (string)interchange["Language"]);
      Assert.Equal("EUR", (string)interchange["Currency"]);
      // Even with no dates or channel given, PropertyId is still filled from property_id in the
      // page path.
      Assert.Equal(1001, (int)HandOff("currency=EUR").Item3["PropertyId"]);
    }
  }
}
