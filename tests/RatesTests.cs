/*
 * Reads the rates table that the Rates page writes through a document.write call and compares its
 * cells. Table turns the script into rows of cell strings. The first row holds the category
 * headers, and each following row a day with one price per category.
 */
namespace SyriRen.Tests
{
  using System;
  using System.Linq;
  using System.Text.RegularExpressions;
  using Xunit;

  public class RatesTests
  {
    private static readonly string Tomorrow = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");

    /// <summary>
    /// The table that the script writes, as its rows of cells.
    /// </summary>
    private static string[][] Table(string query)
    {
      var script = Site.Text("/Rates/Default.aspx?property_id=1001&startDate=" + Tomorrow + query);
      // Only a document.write('...') at the very start of the script is read, and then its
      // backslash escapes are undone.
      var html = Regex.Unescape(Regex.Match(script, @"^document\.write\('(.*)'\);").Groups[1].Value);
      // The lazy .*? keeps each match inside one row or cell; a row without td cells gives an
      // empty array.
      return Regex.Matches(html, "<tr>(.*?)</tr>").Cast<Match>()
        .Select(row => Regex.Matches(row.Groups[1].Value, "<td>(.*?)</td>").Cast<Match>().Select(o => o.Groups[1].Value).ToArray())
        .ToArray();
    }

    [Fact]
    public void TableHasACategoryColumnAndADayRowWithTheLowestStandardPrice()
    {
      var day = DateTime.Today.AddDays(1);
      var table = Table("&days=3");
      Assert.Equal(new[] { "&nbsp;", "Einzelzimmer", "Doppelzimmer", "Apartment" }, table[0]);
      // &nbsp; marks a day with no price for that category.
      Assert.Equal(new[] { day.ToString("ddd, dd.MM."), "80.00 EUR", "100.00 EUR", "&nbsp;" }, table[1]);
      Assert.Equal(new[] { day.AddDays(1).ToString("ddd, dd.MM."), "80.00 EUR", "100.00 EUR", "95.00 EUR" }, table[2]);
      // days=3 gives the header plus three day rows.
      Assert.Equal(4, table.Length);
    }

    [Fact]
    public void CategoriesRatesLanguageAndDaysFollowTheQuery()
    {
      var table = Table("&days=2&categories=dz&includeRates=true&language=en-us&dateFormat=dd.MM.yyyy");
      Assert.Equal(new[] { "&nbsp;", "Double room" }, table[0]);
      Assert.Equal(new[] { DateTime.Today.AddDays(1).ToString("dd.MM.yyyy"), "90.00 EUR" }, table[1]);
      // A non-numeric days value still gives a table: the header plus four day rows.
      Assert.Equal(5, Table("&days=abc").Length);
    }

    [Fact]
    public void MissingPropertyIdShowsTheError()
    {
      Assert.Contains("property_id parameter missing!", Site.Text("/Rates/Default.aspx"));
    }
  }
}
