<%@ WebService Language="C#" Class="WSClassLibrary.wsImportWebService" %>
