// Stand-in for the maker's LORLAZO_NewLibrary assembly, which is not served anywhere: the factories
// that load hotels, channels, rooms and cost trees through the TORDATOR database's procedures.
namespace LORLAZO_NewLibrary.ObjectFactory
{
  using System;
  using System.Collections.Generic;
  using System.Data;
  using System.Linq;
  using GlobalLibrary.DBAccess;
  using LORLAZO_NewLibrary.Objects;
  using LORLAZO_NewLibrary.Objects.Common;
  using LORLAZO_NewLibrary.Objects.Distribution;
  using LORLAZO_NewLibrary.Objects.Search;

  public static class TordatorFactory
  {
    /// <summary>
    /// The hotel with that number (KNr), or null when there is none.
    /// </summary>
    public static Property Property(int knr)
    {
      var rows = DataAccessClass.StoredProcTordator("sp_Hotel_Laden", new[] { "@IN_KNr" }, new object[] { knr }).Tables[0].Rows;
      if (rows.Count == 0)
      {
        return null;
      }
      var booking = new Address { Currency = (string)rows[0]["Waehrung"] };
      return new Property { UID = knr, Addresses = new PropertyAddresses { Booking = booking } };
    }

    /// <summary>
    /// The channels that fit the search, in the order of their UID, with their configuration
    /// values when WithConfig is set.
    /// </summary>
    public static ChannelCollection Channels(ChannelSearchParameters parameters)
    {
      var rows = DataAccessClass.StoredProcTordator("sp_Channels_Suchen",
        new[] { "@IN_UID", "@IN_Verzeichnis", "@IN_KNr", "@IN_MitDeaktivierten" },
        new object[] { parameters.UID, parameters.Directory, parameters.Property.UID, parameters.WithDisabledChannels }).Tables[0].Rows;
      var channels = new ChannelCollection();
      foreach (DataRow row in rows)
      {
        var uid = Convert.ToInt32(row["UID"]);
        var channel = channels.FirstOrDefault(o => o.UID == uid);
        if (channel == null)
        {
          channel = new Channel { UID = uid, Property = new Property { UID = Convert.ToInt32(row["KNr"]) } };
          channels.Add(channel);
        }
        if (parameters.WithConfig && !(row["Name"] is DBNull))
        {
          channel.ConfigVars[(string)row["Name"]] = Convert.ToString(row["Wert"]);
        }
      }
      return channels;
    }

    /// <summary>
    /// The hotel's costs on a distribution channel.
    /// </summary>
    public static List<PointOfSalesChannel> DistributionCostTreeForKNr(int channelId, int knr)
    {
      var rows = DataAccessClass.StoredProcTordator("sp_DM_Kostenbaum_Laden", new[] { "@IN_ChannelID", "@IN_KNr" }, new object[] { channelId, knr }).Tables[0].Rows;
      var tree = new List<PointOfSalesChannel>();
      foreach (DataRow row in rows)
      {
        tree.Add(new PointOfSalesChannel
        {
          FirstElement = row["Merkmal"] is DBNull ? (PointOfSalesElement?)null : new PointOfSalesElement { DisplayTextMerkmalWert = (string)row["Merkmal"] },
          Wert = Convert.ToDouble(row["Wert"]),
          Allowed = Convert.ToBoolean(row["Erlaubt"])
        });
      }
      return tree;
    }
  }

  public static class DirsFactory
  {
    public static ChannelCollection Channels(ChannelSearchParameters parameters)
    {
      return TordatorFactory.Channels(parameters);
    }

    public static RoomCollection Rooms(Property property, bool withDisabledRooms)
    {
      var rows = DataAccessClass.StoredProcTordator("sp_Zimmer_Laden", new[] { "@IN_KNr", "@IN_MitDeaktivierten" }, new object[] { property.UID, withDisabledRooms }).Tables[0].Rows;
      var rooms = new RoomCollection();
      foreach (DataRow row in rows)
      {
        rooms.Add(new Room { UID = Convert.ToInt32(row["UID"]), Category = (RoomCategory)Convert.ToInt32(row["ZTyp"]) });
      }
      return rooms;
    }
  }
}
