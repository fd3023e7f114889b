<%@ WebService Language="C#" Class="WSClassLibrary.wsGroupsWebService" %>
