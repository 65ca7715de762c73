/*
 * Smoke tests for pages that need no setup, and for the mobile redirect script. PlainPagesTests
 * checks that a few pages render their form and that TeaserItem strips markup.
 * MobileDetectionTests requests the detection script with phone and desktop user agents, then
 * inspects the script body and the Set-Cookie header.
 */
namespace SyriRen.Tests
{
  using System.Linq;
  using SyriRen.Objects;
  using Xunit;

  public class PlainPagesTests
  {
    [Theory]
    [InlineData("/Mobile/Example.aspx")]
    [InlineData("/QuickBook/Buchen.aspx")]
    [InlineData("/QuickBook/Example.aspx")]
    [InlineData("/GoogleHotelFinder/Test.aspx")]
    public void PageOpensWithItsForm(string path)
    {
      // Site.Text throws on any status other than 200, so this also proves the page loads.
      Assert.Contains("id=\"form1\"", Site.Text(path));
    }

    [Fact]
    public void TeaserDescriptionLosesItsTags()
    {
      // Nested tags are removed and the text between them is kept, including the space.
      Assert.Equal("Sea view", new TeaserItem { Description = "<p>Sea <b>view</b></p>" }.DescriptionCleaned);
    }
  }

  public class MobileDetectionTests
  {
    private const string Page = "/Mobile/Detection.aspx?mobileUrl=m.hotel.example";
    private const string IPhone = "Mozilla/5.0 (iPhone; CPU iPhone OS 17_0 like Mac OS X) Mobile/15E148";
    private const string Desktop = "Mozilla/5.0 (X11; Linux x86_64) Firefox/120.0";

    [Fact]
    public void PhoneIsLedToTheMobileSite()
    {
      var response = Site.Get(Page, userAgent: IPhone);
      var script = response.Content.ReadAsStringAsync().Result;
      Assert.Equal("text/javascript", response.Content.Headers.ContentType.MediaType);
      Assert.Contains("var mobileUrl = 'http://m.hotel.example';", script);
      Assert.Contains("window.location.href = mobileUrl", script);
    }

    [Theory]
    [InlineData(Page, Desktop)]
    [InlineData("/Mobile/Detection.aspx", IPhone)]
    public void DesktopOrNoMobileUrlGetsNoRedirect(string path, string userAgent)
    {
      // Neither a desktop agent nor a missing mobileUrl may produce a redirect, which is checked
      // by the word location not appearing anywhere.
      Assert.DoesNotContain("location", Site.Text(path, userAgent: userAgent));
    }

    [Fact]
    public void ReferrerRefusalIsKeptInACookie()
    {
      // A referrer with redirectMobileUrl=false opts out even on a phone.
      var response = Site.Get(Page, "http://www.hotel.example/?redirectMobileUrl=false", IPhone);
      Assert.DoesNotContain("location", response.Content.ReadAsStringAsync().Result);
      // Cookies are disabled in Site.Get, so the header is read raw. The cookie name is the mobile
      // host followed by _RedirectMobileUrl, and Single fails if it is set twice.
      var cookie = response.Headers.GetValues("Set-Cookie").Single(o => o.StartsWith("m.hotel.example_RedirectMobileUrl="));
      Assert.StartsWith("m.hotel.example_RedirectMobileUrl=False;", cookie);
    }
  }
}
