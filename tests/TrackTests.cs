/*
 * Requests the tracking pixel for property 1001 with a referrer, value, dates or region code, and
 * checks which visit and budget charge rows it stores. Track sends the request and verifies that a
 * 1x1 PNG comes back in every case. Visits and Charges then read the two tables by tracking GUID.
 * The last theory calls WidgetExtensions.ReferrerToInterfaceChannel directly to map referrer
 * strings to channels.
 */
namespace SyriRen.Tests
{
  using System;
  using System.Drawing;
  using System.IO;
  using System.Linq;
  using SyriRen.Objects;
  using Xunit;
  using static LORLAZO_NewLibrary.Common.TordatorEnums;

  public class TrackTests
  {
    /// <summary>
    /// Requests the pixel with a new tracking GUID and checks the 1x1 PNG; gives the GUID.
    /// </summary>
    private static string Track(string query, string trackingId = null)
    {
      // A fresh GUID per call keeps rows from earlier runs from matching.
      trackingId = trackingId ?? Guid.NewGuid().ToString();
      // t carries the tracking GUID and p the property, and the caller's query is appended after
      // them.
      var response = Site.Get("/HotelFinder/Track.aspx?t=" + trackingId + "&p=1001&" + query);
      Assert.Equal("image/png", response.Content.Headers.ContentType.MediaType);
      // Bitmap throws on bytes that are not a decodable image, so this checks the format as well
      // as the size.
      using (var image = new Bitmap(new MemoryStream(response.Content.ReadAsByteArrayAsync().Result)))
      {
        Assert.Equal(new Size(1, 1), image.Size);
      }
      return trackingId;
    }

    private static int[] Visits(string trackingId)
    {
      // The casts to int and double expect these column types from the database.
      return Site.Rows("SELECT ChannelID FROM ds_DM_Tracking WHERE GUID = @p0 AND KNr = 1001", trackingId).Select(o => (int)o[0]).ToArray();
    }

    private static double[] Charges(string trackingId)
    {
      return Site.Rows("SELECT Wert FROM ds_DM_BudgetTracking WHERE GUIDTracking = @p0", trackingId).Select(o => (double)o[0]).ToArray();
    }

    [Fact]
    public void GoogleVisitIsChargedAPercentOfTheValue()
    {
      // The referrer uses ! in place of ?. With v=120 the charge of 18.0 is 15 % of the value.
      var id = Track("r=http://www.google.de/search!q=hotel&v=120");
      Assert.Equal(new[] { (int)InterfaceChannels.GoogleFreeBooking }, Visits(id));
      Assert.Equal(new[] { 18.0 }, Charges(id));
    }

    [Fact]
    public void WithoutValueThePercentIsOfTheLowestPriceForTwoThatIsAvailable()
    {
      var arrival = DateTime.Today.AddDays(2).ToString("yyyy-MM-dd");
      var departure = DateTime.Today.AddDays(4).ToString("yyyy-MM-dd");
      // With dates but no v, the charge depends on the prices for the two-night stay.
      var id = Track("r=http://www.google.de/search&a=" + arrival + "&d=" + departure + "&b=5");
      // 80 is for one person and 95 is sold out: 15 % of 90
      Assert.Equal(new[] { 13.5 }, Charges(id));
    }

    [Fact]
    public void WithoutValueOrDatesNothingIsCharged()
    {
      var id = Track("r=http://www.google.de/search");
      // The visit is still stored once even though nothing is charged.
      Assert.Single(Visits(id));
      Assert.Empty(Charges(id));
    }

    [Theory]
    [InlineData("DE", 2.00)]
    [InlineData("AT", 1.50)]
    [InlineData("FR", 1.50)]
    public void TrivagoCostTreeGivesTheAllowedBranchElseTheRoot(string distrcode, double charge)
    {
      // c carries the region code: the theory expects 2.00 for DE and 1.50 for both AT and FR.
      var id = Track("r=http://www.trivago.de/x&c=" + distrcode);
      Assert.Equal(new[] { (int)InterfaceChannels.Trivago }, Visits(id));
      Assert.Equal(new[] { charge }, Charges(id));
    }

    [Fact]
    public void InactiveChannelRecordsTheVisitWithoutCharge()
    {
      var id = Track("r=http://www.idealo.de/preisvergleich");
      Assert.Equal(new[] { (int)InterfaceChannels.Idealo }, Visits(id));
      Assert.Empty(Charges(id));
    }

    [Fact]
    public void UnknownReferrerOrBadGuidRecordsNothing()
    {
      Assert.Empty(Visits(Track("r=http://www.example.org/&v=120")));
      // A t that is not a GUID still gets the pixel, because Track asserts the PNG, but no row is
      // stored.
      Track("r=http://www.google.de/&v=120", "not-a-guid");
      Assert.Empty(Site.Rows("SELECT * FROM ds_DM_Tracking WHERE GUID = 'not-a-guid'"));
    }

    /// <summary>
    /// Matching ignores case and works on URL-encoded input. A host named only in the query still
    /// maps to InterfaceChannels.GoogleFreeBooking, and an empty string gives None.
    /// </summary>
    [Theory]
    [InlineData("http://www.google.com/search?q=x", InterfaceChannels.GoogleFreeBooking)]
    [InlineData("https://partner.example/hotelfinder.aspx", InterfaceChannels.GoogleFreeBooking)]
    [InlineData("http://www.trivago.de/?ref=google.com", InterfaceChannels.GoogleFreeBooking)]
    [InlineData("http%3A%2F%2Fwww.TRIVAGO.at%2F", InterfaceChannels.Trivago)]
    [InlineData("tripadvisor", InterfaceChannels.TripAdvisor)]
    [InlineData("http://www.idealo.de/", InterfaceChannels.Idealo)]
    [InlineData("http://www.example.org/", InterfaceChannels.None)]
    [InlineData("", InterfaceChannels.None)]
    public void ReferrerGivesTheChannel(string referrer, InterfaceChannels channel)
    {
      Assert.Equal(channel, WidgetExtensions.ReferrerToInterfaceChannel(referrer));
    }
  }
}
