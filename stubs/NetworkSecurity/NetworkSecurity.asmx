<%-- Stand-in for the CDX Network Authentication Service that cdxSecurity calls. --%>
<%@ WebService Language="C#" Class="NetworkSecurity.NetworkSecurity" %>
