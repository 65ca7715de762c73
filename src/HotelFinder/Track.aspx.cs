/*
 * Each request to this page appends a line with the time, client address and full URL to a per-day
 * log file. It then passes eight query-string values to WidgetExtensions.Track and answers with a
 * freshly drawn 1×1 PNG image.
 */
using SyriRen.Objects;
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace SyriRen.HotelFinder {
	public class Track : System.Web.UI.Page {
		#region Events

		protected void Page_Load(object sender, EventArgs e) {
			// Failures while creating the folder or writing the log are caught and dropped, so the
			// tracking call and the image response still run.
			try {
				System.IO.DirectoryInfo dInfo = new System.IO.DirectoryInfo(@"D:\domains\AppData\de.lanlavik.ibe\Logs\Landingpage\Log\tracking");
				if (!dInfo.Exists) {
					dInfo.Create();
				}
				string sUrl = Request.Url.ToString();
				string sIP = Request.UserHostAddress;
				// The file name carries the local date as yyyyMMdd, so a new file starts each day;
				// AppendAllText creates the file on its first write.
				System.IO.File.AppendAllText(
					string.Format(@"{0}\tracking_{1}.log", dInfo.FullName, DateTime.Now.ToString("yyyyMMdd")),
					string.Format("{0}, {1}: {2}{3}", DateTime.Now, sIP, sUrl, Environment.NewLine));
			} catch (Exception) {
			}

			
			// Get parameters

			string referrerUrl = (Request.QueryString["r"] ?? "").Replace("!", "?").Replace("$", "&");
			// The r parameter carries a URL with ! and $ in place of ? and &, restored before
			// recording; a request without r records an empty referrer.
			WidgetExtensions.Track(Request.QueryString["t"], Request.QueryString["p"], referrerUrl, Request.QueryString["v"], Request.QueryString["a"], Request.QueryString["d"], Request.QueryString["b"], Request.QueryString["c"]);

			System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(1, 1);
			System.IO.MemoryStream ms = new System.IO.MemoryStream();
			bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
			bitmap.Dispose();
			Response.ContentType = "image/png";
			Response.BinaryWrite(ms.ToArray());
			ms.Dispose();
			ms.Flush();
			ms.Close();
		}

		#endregion
	}
}
