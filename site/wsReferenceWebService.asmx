<%@ WebService Language="C#" Class="WSClassLibrary.wsReferenceWebService" %>
