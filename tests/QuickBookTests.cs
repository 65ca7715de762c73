/*
 * Checks the quick-booking widget script served by two page variants, QuickBook and QuickBook_v3,
 * which each theory runs side by side with its own booking URL and script path. Every request
 * sends the same referer and unescapes the document.write output. The assertions then look for
 * settings variables, German or English labels, dropdown options and error texts.
 */
namespace SyriRen.Tests
{
  using System.Text.RegularExpressions;
  using Xunit;

  public class QuickBookTests
  {
    /// <summary>
    /// A referer is sent on every request; the frame test only requires some parentSite value.
    /// </summary>
    private const string Referer = "http://www.hotel-seeblick.example/zimmer.html";

    private static string Widget(string page, string query)
    {
      // page selects the directory, QuickBook or QuickBook_v3, and both serve Default.aspx.
      return Regex.Unescape(Site.Text("/" + page + "/Default.aspx?" + query, Referer));
    }

    [Theory]
    [InlineData("QuickBook", "https://www.booking.example/BOOK_ENGINE/seeblick/default.aspx", "/resources/js/quickbook-box.min.js")]
    [InlineData("QuickBook_v3", "https://www.booking-engine.example/BOOK/seeblick/default.aspx", "/resources/js/quickbook_v3/quickbook-box.min.js")]
    public void BoxHasSettingsLabelsAndCounts(string page, string bookingUrl, string script)
    {
      // maxCount=3 caps the count dropdown: option 3 closes the select and option 4 must be
      // absent.
      var widget = Widget(page, "property_id=1001&maxCount=3");
      Assert.Contains(script, widget);
      Assert.Contains("src=\"https://127.0.0.1/resources/js/jquery-2.1.4.min.js\"", widget);
      Assert.Contains("var _submitMode=\"thickbox\",_culture=\"de\",_redirectUrl=\"" + bookingUrl + "\"", widget);
      Assert.Contains("propery_id=\"1001\";", widget);
      Assert.Contains(">Jetzt buchen</div>", widget);
      Assert.Contains(">Anreise</div>", widget);
      Assert.Contains("value=\"Suchen\"", widget);
      Assert.Contains("<option value=\"3\">3</option></select>", widget);
      Assert.DoesNotContain("<option value=\"4\">", widget);
      // Without rebook=true no rebooking link is written.
      Assert.DoesNotContain("lorlazo_rebook", widget);
    }

    [Theory]
    [InlineData("QuickBook", "https://www.booking.example/BOOK_ENGINE/seeblick/default.aspx")]
    [InlineData("QuickBook_v3", "https://www.booking-engine.example/BOOK/seeblick/default.aspx")]
    public void IbeModeWritesTheBookingFrame(string page, string bookingUrl)
    {
      // mode=ibe writes the booking frame instead of the box. The width goes onto the frame and
      // the arrival into its anreise parameter.
      var widget = Widget(page, "property_id=1001&mode=ibe&arrival=2027-01-10&width=600");
      Assert.Contains("width=\"600\"", widget);
      // Regex.Escape keeps the dots and question mark of the booking URL literal, while the
      // parentSite value may be anything up to the closing quote.
      Assert.Matches("src=\"" + Regex.Escape(bookingUrl) + @"\?parentSite=[^""]*&amp;knr=1001&amp;anreise=2027-01-10""", widget);
      // Turning off package and packagelist must leave mode=package out of the frame URL.
      Assert.DoesNotContain("mode=package", Widget(page, "property_id=1001&mode=ibe&package=false&packagelist=false"));
    }

    [Theory]
    [InlineData("QuickBook", "https://ibe.booking.example/channels/seeblick-yield/default.aspx")]
    [InlineData("QuickBook_v3", "https://ibe.booking-engine.example/channels/seeblick-yield/default.aspx")]
    public void ChannelDirectoryLanguageStylesAndLinks(string page, string bookingUrl)
    {
      // channel replaces property_id and picks the channel directory in the booking URL. The
      // language en-us gives culture en and English labels.
      var widget = Widget(page, "channel=seeblick-yield&language=en-us&lorlazo_header_color=red&company=true&rebook=true");
      Assert.Contains("_culture=\"en\",_redirectUrl=\"" + bookingUrl + "\"", widget);
      Assert.Contains(">Book now</div>", widget);
      // The lorlazo_header_color value becomes a CSS rule that the script adds.
      Assert.Contains("lorlazo_addCssStyle('.lorlazo_header{color: red;}');", widget);
      Assert.Contains(">Company booking</a>", widget);
      Assert.Contains("onclick=\"lorlazo_cancel();\">Cancel / rebook", widget);
    }

    /// <summary>
    /// The two variants word the missing-channel error differently, so each row carries its own
    /// expected text.
    /// </summary>
    [Theory]
    [InlineData("QuickBook", "property_id=1001&submitMode=redirect", "redirectUrl parameter is missing!")]
    [InlineData("QuickBook_v3", "property_id=1001&submitMode=redirect", "redirectUrl parameter is missing!")]
    [InlineData("QuickBook", "property_id=1002", "An error has occured")]
    [InlineData("QuickBook_v3", "property_id=1002", "No channel for property with property_id=1002 found.")]
    public void ErrorsAreShown(string page, string query, string error)
    {
      var widget = Widget(page, query);
      // Errors still arrive as a document.write of a div, so the page running the script shows the
      // message.
      Assert.StartsWith("document.write('<div", widget);
      Assert.Contains(error, widget);
    }
  }
}
