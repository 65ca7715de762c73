<%@ Page Language="C#" Inherits="SyriRen.Rates._Default" %><% try { var html = WriteHtml(); %>document.write('<%= HttpUtility.JavaScriptStringEncode(html) %>');
<% } catch (Exception ex) { ShowError(ex.Message); } %>
