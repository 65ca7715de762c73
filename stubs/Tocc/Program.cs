// Stand-in for the TOCC meta-search API (https://api.tocc.example/v1/metasearch/set), an outside
// server that can't be had here. It keeps each posted interchange as <folder>/<id>.json and answers
// with that new id, in the shape the hotel-finder page reads (Meta, Value). The start command serves
// it behind nginx over TLS.
//   mono Tocc.exe <listen prefix, e.g. http://127.0.0.1:8081/> <folder>
namespace Tocc
{
  using System;
  using System.IO;
  using System.Net;
  using System.Text;

  public static class Program
  {
    public static void Main(string[] args)
    {
      Directory.CreateDirectory(args[1]);
      var listener = new HttpListener();
      listener.Prefixes.Add(args[0]);
      listener.Start();
      while (true)
      {
        var context = listener.GetContext();
        var answer = "{\"Meta\":{\"HttpStatus\":\"404\",\"Host\":\"api.tocc.example\",\"IsValid\":false},\"Value\":null}";
        context.Response.StatusCode = 404;
        if (context.Request.HttpMethod == "POST" && context.Request.Url.AbsolutePath == "/v1/metasearch/set")
        {
          var id = Guid.NewGuid().ToString("N");
          using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
          {
            File.WriteAllText(Path.Combine(args[1], id + ".json"), reader.ReadToEnd());
          }
          answer = "{\"Meta\":{\"HttpStatus\":\"200\",\"Host\":\"api.tocc.example\",\"IsValid\":true},\"Value\":\"" + id + "\"}";
          context.Response.StatusCode = 200;
        }
        var body = Encoding.UTF8.GetBytes(answer);
        context.Response.ContentType = "application/json";
        context.Response.OutputStream.Write(body, 0, body.Length);
        context.Response.Close();
      }
    }
  }
}
