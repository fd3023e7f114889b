<%@ WebService Language="C#" Class="WSClassLibrary.wsPlatformWebService" %>
