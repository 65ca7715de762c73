// Stand-in for the maker's LORLAZO_NewLibrary assembly, which is not served anywhere: enums, string
// tools and the HTTP client, with only the members that src/ calls.
namespace LORLAZO_NewLibrary.Common
{
  public static class TordatorEnums
  {
    /// <summary>
    /// Channel numbers of the distribution interfaces (ds_DM_HotelIDs.ChannelID).
    /// </summary>
    public enum InterfaceChannels
    {
      None = 0,
      Trivago = 30,
      GoogleFreeBooking = 36,
      Idealo = 37,
      TripAdvisor = 38
    }

    /// <summary>
    /// Fee types of ds_DM_HotelIDs.GebuehrenTyp.
    /// </summary>
    public enum ValueTypes
    {
      None = -1,
      Fix = 0,
      Percentage = 1
    }

    public enum WidgetTypes
    {
      Tracker = 1
    }

    public enum RoomCategories
    {
      EZ = 1,
      DZ = 2,
      MZ = 3,
      APT = 4,
      SU = 5,
      FW = 6
    }

    /// <summary>
    /// Gives the category of a room type (ZTyp), whose numbers are those of RoomCategories.
    /// </summary>
    public static RoomCategories RoomCategory(int zTyp)
    {
      return (RoomCategories)zTyp;
    }
  }

  public static class DirsEnums
  {
    public enum RoomCategories
    {
      None = 0,
      default_value = 10
    }

    public static Objects.RoomCategory RoomCategory(int category)
    {
      return (Objects.RoomCategory)category;
    }
  }
}

namespace LORLAZO_NewLibrary.Common.TordatorTools
{
  using System;

  public static class StringFunctions
  {
    /// <summary>
    /// Puts http:// in front of an address that has no http or https scheme.
    /// </summary>
    public static string GetHttpUrl(string url)
    {
      if (string.IsNullOrEmpty(url) || url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
      {
        return url;
      }
      return "http://" + url;
    }

    public static bool IsNullOrWhiteSpace(this string value)
    {
      return string.IsNullOrWhiteSpace(value);
    }
  }
}

namespace LORLAZO_NewLibrary.Common.DirsTools
{
  using System.Text.RegularExpressions;

  public static class StringFunctions
  {
    /// <summary>
    /// Removes every HTML tag from the content, and with trim the white space around it.
    /// </summary>
    public static string CleanContent(string content, bool trim)
    {
      var text = Regex.Replace(content ?? string.Empty, "<[^>]*>", string.Empty);
      return trim ? text.Trim() : text;
    }
  }
}

namespace LORLAZO_NewLibrary.Common.HTTP
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Net;
  using System.Text;

  public class HeaderItem
  {
    public HeaderItem(string name, string value)
    {
      Name = name;
      Value = value;
    }

    public string Name { get; set; }
    public string Value { get; set; }
  }

  public class HttpRequestItem
  {
    public string Url { get; set; }
    public string contentType { get; set; }
    public List<HeaderItem> Headers { get; set; }
    public string Body { get; set; }
  }

  public class HttpResponseItem
  {
    public bool ErrOccured { get; set; }
    public string Message { get; set; }
  }

  public static class HttpUtil
  {
    /// <summary>
    /// Sends the request (a POST when it has a body, else a GET); Message holds the answer's body,
    /// or the error when the request fails.
    /// </summary>
    public static HttpResponseItem HttpSendRequest(HttpRequestItem item)
    {
      try
      {
        var request = (HttpWebRequest)WebRequest.Create(item.Url);
        request.ContentType = item.contentType;
        foreach (var header in item.Headers ?? new List<HeaderItem>())
        {
          request.Headers[header.Name] = header.Value;
        }
        if (item.Body != null)
        {
          request.Method = "POST";
          var body = Encoding.UTF8.GetBytes(item.Body);
          using (var stream = request.GetRequestStream())
          {
            stream.Write(body, 0, body.Length);
          }
        }
        using (var response = request.GetResponse())
        using (var reader = new StreamReader(response.GetResponseStream()))
        {
          return new HttpResponseItem { Message = reader.ReadToEnd() };
        }
      }
      catch (Exception ex)
      {
        return new HttpResponseItem { ErrOccured = true, Message = ex.Message };
      }
    }
  }
}
