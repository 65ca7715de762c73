<%@ Page Language="C#" Inherits="SyriRen.QuickBook.Example" %>
<!DOCTYPE html>
<html>
<head><title>Example</title></head>
<body>
  <form id="form1" runat="server">
    <div></div>
  </form>
</body>
</html>
