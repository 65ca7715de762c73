// Stand-in for the maker's GlobalLibrary assembly, which is not served anywhere: only the members
// that src/ and the LORLAZO_NewLibrary stand-in call, doing the real work against the TORDATOR
// database named by the connection string TORDATOR_TOConnectionString1.
namespace GlobalLibrary.Common
{
  using System;

  public static class Enums
  {
    public enum Languages
    {
      German = 1,
      English = 2,
      French = 3,
      Italian = 4,
      Dutch = 5
    }

    /// <summary>
    /// Gives the culture name of a language, e.g. de-DE for German.
    /// </summary>
    public static string CultureStringToLanguage(Languages language)
    {
      switch (language)
      {
        case Languages.German:
          return "de-DE";
        case Languages.English:
          return "en-US";
        case Languages.French:
          return "fr-FR";
        case Languages.Italian:
          return "it-IT";
        case Languages.Dutch:
          return "nl-NL";
      }
      throw new ArgumentOutOfRangeException("language");
    }
  }
}

namespace GlobalLibrary.Objects
{
  using System.Data;

  public class ExtendedDataSet : DataSet
  {
  }
}

namespace GlobalLibrary.DBAccess
{
  using System;
  using System.Configuration;
  using System.Data;
  using System.Data.Common;
  using GlobalLibrary.Objects;

  public static class DataAccessClass
  {
    /// <summary>
    /// Runs a stored procedure of the TORDATOR database with the given parameters (null as NULL)
    /// and returns each of its result sets as a table.
    /// </summary>
    public static ExtendedDataSet StoredProcTordator(string procedure, string[] parameterNames, object[] values)
    {
      var settings = ConfigurationManager.ConnectionStrings["TORDATOR_TOConnectionString1"];
      var factory = DbProviderFactories.GetFactory(settings.ProviderName);
      using (var connection = factory.CreateConnection())
      {
        connection.ConnectionString = settings.ConnectionString;
        connection.Open();
        var command = connection.CreateCommand();
        command.CommandText = procedure;
        command.CommandType = CommandType.StoredProcedure;
        for (int i = 0; i < parameterNames.Length; i++)
        {
          var parameter = command.CreateParameter();
          parameter.ParameterName = parameterNames[i];
          parameter.Value = values[i] ?? DBNull.Value;
          command.Parameters.Add(parameter);
        }
        var result = new ExtendedDataSet();
        using (var reader = command.ExecuteReader())
        {
          do
          {
            if (reader.FieldCount == 0) continue;
            var table = result.Tables.Add();
            for (int i = 0; i < reader.FieldCount; i++)
            {
              table.Columns.Add(reader.GetName(i), reader.GetFieldType(i));
            }
            while (reader.Read())
            {
              var row = new object[reader.FieldCount];
              reader.GetValues(row);
              table.Rows.Add(row);
            }
          } while (reader.NextResult());
        }
        return result;
      }
    }
  }
}

namespace GlobalLibrary.ToolClasses
{
  using System.IO;
  using System.Text;

  public static class IOFunctions
  {
    public static string ReadFile(string path, bool utf8)
    {
      return File.ReadAllText(path, utf8 ? Encoding.UTF8 : Encoding.Default);
    }

    public static void SaveFile(string path, string content, bool utf8)
    {
      File.WriteAllText(path, content, utf8 ? Encoding.UTF8 : Encoding.Default);
    }
  }
}

// Namespaces that src/ imports without using a member of them: an empty marker makes each exist.
namespace GlobalLibrary.Common.Tools { internal static class Marker { } }
namespace GlobalLibrary.Common.Extensions { internal static class Marker { } }
namespace GlobalLibrary.Objects.BaseObjects { internal static class Marker { } }
