<%@ WebService Language="C#" Class="Fenrofen.Web.NodeEngine.NetworkNode" %>
