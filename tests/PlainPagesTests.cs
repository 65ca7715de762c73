namespace SyriRen.Tests
{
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
      Assert.Contains("<form", Site.Text(path));
    }

    [Fact]
    public void TeaserDescriptionLosesItsTags()
    {
      Assert.Equal("Sea view", new TeaserItem { Description = "<p>Sea <b>view</b></p>" }.DescriptionCleaned);
    }
  }
}
