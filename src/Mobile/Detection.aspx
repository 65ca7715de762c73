<%@ Page Language="C#" Inherits="SyriRen.Mobile.Detection" %><% var mobileUrl = WriteScripts(true); if (mobileUrl != "") { %>var mobileUrl = '<%= HttpUtility.JavaScriptStringEncode(mobileUrl) %>';
function getCookie(name) { var m = document.cookie.match(new RegExp('(?:^|; )' + name + '=([^;]*)')); return m ? decodeURIComponent(m[1]) : null; }
function writeCookie(name, value) { document.cookie = name + '=' + encodeURIComponent(value) + '; path=/'; }
<%= WriteRedirect() %>
<% } %>
