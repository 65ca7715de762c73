// Stand-in for the maker's LORLAZO_NewLibrary assembly, which is not served anywhere: its LINQ to SQL
// context of the TORDATOR database and the widget settings, with only the members that src/ calls.
namespace LORLAZO_NewLibrary.DataAccess.Context
{
  using System.Configuration;
  using System.Data.Linq;
  using System.Data.Linq.Mapping;
  using LORLAZO_NewLibrary.DataAccess.Linq;

  [Database(Name = "TORDATOR_TO")]
  public class TORDATOR_TODataContext : DataContext
  {
    public TORDATOR_TODataContext() :
        base(ConfigurationManager.ConnectionStrings["TORDATOR_TOConnectionString1"].ConnectionString)
    {
    }

    public Table<ds_WD_Instanzen> ds_WD_Instanzen { get { return GetTable<ds_WD_Instanzen>(); } }
    public Table<ds_WD_Data> ds_WD_Data { get { return GetTable<ds_WD_Data>(); } }
    public Table<ds_WD_Settings> ds_WD_Settings { get { return GetTable<ds_WD_Settings>(); } }
    public Table<ds_DM_HotelIDs> ds_DM_HotelIDs { get { return GetTable<ds_DM_HotelIDs>(); } }
  }
}

namespace LORLAZO_NewLibrary.DataAccess.Linq
{
  using System;
  using System.Collections.Generic;
  using System.Data;
  using System.Data.Linq.Mapping;
  using System.Linq;
  using GlobalLibrary.DBAccess;
  using static GlobalLibrary.Common.Enums;
  using static LORLAZO_NewLibrary.Common.TordatorEnums;

  /// <summary>
  /// A widget of a hotel.
  /// </summary>
  [Table(Name = "dbo.ds_WD_Instanzen")]
  public class ds_WD_Instanzen
  {
    [Column(IsPrimaryKey = true)] public Guid GUID { get; set; }
    [Column] public Guid WidgetID { get; set; }
    [Column] public int KNr { get; set; }
  }

  [Table(Name = "dbo.ds_WD_Data")]
  public class ds_WD_Data
  {
    [Column(IsPrimaryKey = true)] public Guid GUID { get; set; }
    [Column] public Guid InstanzID { get; set; }
  }

  /// <summary>
  /// A setting of a hotel's widget.
  /// </summary>
  [Table(Name = "dbo.ds_WD_Settings")]
  public class ds_WD_Settings
  {
    [Column(IsPrimaryKey = true)] public Guid GUID { get; set; }
    [Column] public Guid WidgetID { get; set; }
    [Column] public int KNr { get; set; }
    [Column] public string Key { get; set; }
    [Column] public string Value { get; set; }
  }

  [Table(Name = "dbo.ds_DM_HotelIDs")]
  public class ds_DM_HotelIDs
  {
    [Column(IsPrimaryKey = true)] public Guid GUID { get; set; }
    [Column] public int? KNr { get; set; }
    [Column] public int ChannelID { get; set; }
    [Column] public bool? Activ { get; set; }
  }

  /// <summary>
  /// A row of sp_WD_Instanz_Laden: a widget setting; a null Sprache holds for every language.
  /// </summary>
  public class sp_WD_Instanz_LadenResult
  {
    public string Key { get; set; }
    public string Value { get; set; }
    public int? Sprache { get; set; }
  }

  public class WidgetInfo
  {
    internal readonly List<sp_WD_Instanz_LadenResult> Settings = new List<sp_WD_Instanz_LadenResult>();

    /// <summary>
    /// The setting in that language, else the one for every language, else null.
    /// </summary>
    public sp_WD_Instanz_LadenResult Get(string key, Languages language)
    {
      return Settings.Where(o => o.Key == key && (o.Sprache == null || o.Sprache == (int)language)).OrderBy(o => o.Sprache == null).FirstOrDefault();
    }
  }

  public static class sp_WD_Instanz_Laden
  {
    /// <summary>
    /// The settings of the hotel's widget with that GUID.
    /// </summary>
    public static WidgetInfo Load(Guid widgetId, int knr, Languages language)
    {
      return Load(widgetId, null, knr);
    }

    /// <summary>
    /// The settings of the hotel's first widget of that type.
    /// </summary>
    public static WidgetInfo Load(WidgetTypes type, int knr, Languages language)
    {
      return Load(null, (int)type, knr);
    }

    private static WidgetInfo Load(Guid? widgetId, int? type, int knr)
    {
      var rows = DataAccessClass.StoredProcTordator("sp_WD_Instanz_Laden", new[] { "@IN_WidgetID", "@IN_WidgetTyp", "@IN_KNr" }, new object[] { widgetId, type, knr }).Tables[0].Rows;
      var info = new WidgetInfo();
      foreach (DataRow row in rows)
      {
        info.Settings.Add(new sp_WD_Instanz_LadenResult { Key = (string)row["Key"], Value = row["Value"] as string, Sprache = row["Sprache"] as int? });
      }
      return info;
    }
  }
}
