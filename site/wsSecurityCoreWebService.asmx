<%@ WebService Language="C#" Class="BelneMex.wsSecurityCoreWebService" %>
