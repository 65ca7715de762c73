<%@ Page Language="C#" Inherits="SyriRen.GoogleHotelFinder.Default" %><% try { var includes = WriteIncludes(); var html = WriteHtml(); var scripts = WriteScripts(); %>document.write('<%= HttpUtility.JavaScriptStringEncode(includes) %>');
document.write('<%= HttpUtility.JavaScriptStringEncode(html) %>');
<%= scripts %>
<% } catch (Exception ex) { ShowError(ex.Message); } %>
