<%@ Page Language="C#" Inherits="SyriRen.QuickBook.Buchen" %>
<!DOCTYPE html>
<html>
<head><title>Buchen</title></head>
<body>
  <form id="form1" runat="server">
    <div></div>
  </form>
</body>
</html>
