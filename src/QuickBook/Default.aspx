<%@ Page Language="C#" Inherits="SyriRen.QuickBook._Default" %><% try { var scripts = WriteScripts(); var html = WriteHtml(); %>document.write('<%= HttpUtility.JavaScriptStringEncode(scripts) %>');
document.write('<%= HttpUtility.JavaScriptStringEncode(html) %>');
<%= WriteStyles() %>
<% } catch (Exception ex) { ShowError(ex.Message); } %>
