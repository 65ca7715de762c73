<%@ Page Language="C#" Inherits="SyriRen.GoogleHotelFinder.Test" %>
<!DOCTYPE html>
<html>
<head><title>Test</title></head>
<body>
  <form id="form1" runat="server">
    <div></div>
  </form>
</body>
</html>
