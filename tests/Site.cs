/*
 * Wraps HTTP requests to the program at a fixed local address, and direct queries on its MySQL
 * database, for the test classes. Get builds one request with optional Referer and User-Agent
 * headers and blocks on the response. Text adds a 200 check and returns the body. Rows runs
 * parameterised SQL and collects every row.
 */
namespace SyriRen.Tests
{
  using System;
  using System.Collections.Generic;
  using System.Net;
  using System.Net.Http;
  using MySqlConnector;

  /// <summary>
  /// The running program (./run.sh) and its database.
  /// </summary>
  public static class Site
  {
    public const string Url = "http://127.0.0.1:8080";

    public static HttpResponseMessage Get(string path, string referer = null, string userAgent = null)
    {
      // Cookies are turned off so that Set-Cookie headers stay on the response for tests to read;
      // each call creates its own client.
      var client = new HttpClient(new HttpClientHandler { UseCookies = false });
      var request = new HttpRequestMessage(HttpMethod.Get, Url + path);
      if (referer != null) request.Headers.Referrer = new Uri(referer);
      // TryAddWithoutValidation lets through agent strings that the typed header parser might
      // reject.
      if (userAgent != null) request.Headers.TryAddWithoutValidation("User-Agent", userAgent);
      return client.SendAsync(request).Result;
    }

    public static string Text(string path, string referer = null, string userAgent = null)
    {
      var response = Get(path, referer, userAgent);
      Assert200(response);
      return response.Content.ReadAsStringAsync().Result;
    }

    private static void Assert200(HttpResponseMessage response)
    {
      // The exception text carries the status and the body, so a server error page shows up in the
      // test failure.
      if (response.StatusCode != HttpStatusCode.OK)
        throw new Exception(response.StatusCode + ": " + response.Content.ReadAsStringAsync().Result);
    }

    /// <summary>
    /// The rows of a query, each as its columns' values.
    /// </summary>
    public static List<object[]> Rows(string sql, params object[] values)
    {
      using (var connection = new MySqlConnection("Server=127.0.0.1;Database=dbo;User ID=syriren;Password=syriren"))
      {
        connection.Open();
        var command = new MySqlCommand(sql, connection);
        // Values bind to @p0, @p1 and so on by position, so the SQL must name its parameters that
        // way.
        for (int i = 0; i < values.Length; i++) command.Parameters.AddWithValue("@p" + i, values[i]);
        var rows = new List<object[]>();
        using (var reader = command.ExecuteReader())
        {
          while (reader.Read())
          {
            var row = new object[reader.FieldCount];
            // GetValues copies the row's column values into the array, so the list still holds all
            // rows after the reader closes.
            reader.GetValues(row);
            rows.Add(row);
          }
        }
        return rows;
      }
    }
  }
}
