/*
 * Code-behind of a test page whose Page_Load handler is empty and does no work.
 */
using System;

using Newtonsoft.Json;

using LORLAZO_NewLibrary.Objects.MetaSearch;

namespace SyriRen.GoogleHotelFinder
{
    public partial class Test : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
