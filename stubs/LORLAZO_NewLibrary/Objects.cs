// Stand-in for the maker's LORLAZO_NewLibrary assembly, which is not served anywhere: the business
// objects and the pages' base class, with only the members that src/ calls.
namespace LORLAZO_NewLibrary.Objects
{
  using System.Collections.Generic;
  using System.Linq;

  public class Property
  {
    public int UID { get; set; }
    public PropertyAddresses Addresses { get; set; }
  }

  public class PropertyAddresses
  {
    public Address Booking { get; set; }
  }

  public class Address
  {
    public string Currency { get; set; }
  }

  public enum RoomCategory
  {
  }

  public class Room
  {
    public int UID { get; set; }
    public RoomCategory Category { get; set; }
  }

  public class RoomCollection : List<Room>
  {
    public RoomCollection GetByCategory(RoomCategory category)
    {
      var rooms = new RoomCollection();
      rooms.AddRange(this.Where(o => o.Category == category));
      return rooms;
    }
  }
}

namespace LORLAZO_NewLibrary.Objects.Settings
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;

  public class WebModuleConfig
  {
    public Dictionary<string, string> ConfigVars { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Gives the configuration value of that name, or null when the channel has none.
    /// </summary>
    public string GetConfigVar(string name)
    {
      string value;
      return ConfigVars.TryGetValue(name, out value) ? value : null;
    }

    public T GetConfigVar<T>(string name)
    {
      var value = GetConfigVar(name);
      return value == null ? default(T) : (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
    }
  }
}

namespace LORLAZO_NewLibrary.Objects.Common
{
  using System.Collections.Generic;
  using LORLAZO_NewLibrary.Objects.Settings;

  public class Channel : WebModuleConfig
  {
    public int UID { get; set; }
    public Property Property { get; set; }
  }

  public class ChannelCollection : List<Channel>
  {
  }
}

namespace LORLAZO_NewLibrary.Objects.Search
{
  /// <summary>
  /// Unset fields (0 or null) do not narrow the search.
  /// </summary>
  public class ChannelSearchParameters
  {
    public int UID { get; set; }
    public string Directory { get; set; }
    public Property Property { get; } = new Property();
    public bool WithConfig { get; set; }
    public bool WithDisabledChannels { get; set; }
    public bool FillObsoleteFields { get; set; }
  }
}

namespace LORLAZO_NewLibrary.Objects.Distribution
{
  public struct PointOfSalesElement
  {
    public string DisplayTextMerkmalWert { get; set; }
  }

  /// <summary>
  /// A cost of a channel's cost tree: the root has no FirstElement, a branch has the distribution
  /// code it stands for.
  /// </summary>
  public class PointOfSalesChannel
  {
    public PointOfSalesElement? FirstElement { get; set; }
    public double? Wert { get; set; }
    public bool Allowed { get; set; }
  }
}

namespace LORLAZO_NewLibrary.Objects.MetaSearch
{
  using System;
  using System.Collections.Generic;

  public class MetaSearchInterchange
  {
    public string GUID_Tracking { get; set; }
    public int ChannelId { get; set; }
    public int PropertyId { get; set; }
    public DateTime ArrivalDate { get; set; }
    public DateTime DepartureDate { get; set; }
    public string Language { get; set; }
    public string Currency { get; set; }
    public List<MetaSearchKeyValue> AdditionalData { get; set; } = new List<MetaSearchKeyValue>();

    public class MetaSearchKeyValue
    {
      public string Key { get; set; }
      public string Value { get; set; }
    }
  }
}

namespace LORLAZO_NewLibrary.Objects.Base
{
  using System;
  using System.Data;
  using GlobalLibrary.Objects;
  using static GlobalLibrary.Common.Enums;

  public abstract class BasePage : System.Web.UI.Page
  {
    private int _language = (int)Languages.German;

    public virtual int Language
    {
      get { return _language; }
      set { _language = value; }
    }

    /// <summary>
    /// The field texts (columns FeldName, Beschriftung) of a language.
    /// </summary>
    public abstract ExtendedDataSet FieldTexts(Languages language);

    public abstract ExtendedDataSet FieldTexts(Languages language, string fieldName);

    /// <summary>
    /// The prefix of the page's entries in the application cache.
    /// </summary>
    protected abstract string CachingKey { get; }

    public string GetConfigVar(string name)
    {
      return Request.QueryString[name];
    }

    /// <summary>
    /// The text of a field in the page's language, or an empty string when it has none; the texts
    /// of a language are cached for an hour.
    /// </summary>
    protected string GetFieldText(string fieldName)
    {
      var cacheKey = string.Format("{0}_FieldTexts_{1}", CachingKey, Language);
      var texts = Cache[cacheKey] as ExtendedDataSet;
      if (texts == null)
      {
        texts = FieldTexts((Languages)Language);
        Cache.Insert(cacheKey, texts, null, DateTime.Now.AddHours(1), TimeSpan.Zero);
      }
      foreach (DataRow row in texts.Tables[0].Rows)
      {
        if (string.Equals((string)row["FeldName"], fieldName, StringComparison.OrdinalIgnoreCase))
        {
          return (string)row["Beschriftung"];
        }
      }
      return string.Empty;
    }
  }
}
