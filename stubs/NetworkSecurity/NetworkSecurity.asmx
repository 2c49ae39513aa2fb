<%@ WebService Language="C#" Class="NetworkSecurity.NetworkSecurity" %>
