<%@ WebService Language="C#" Class="WSClassLibrary.wsStationsWebService" %>
