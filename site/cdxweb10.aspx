<%@ Page Language="C#" Inherits="EvvaTia.CheckDatabasePage" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <title>Auto-diagnóstico</title>
</head>
<body>
  <h3>Auto-diagnóstico</h3>
  <p><asp:Label ID="label_result_info" runat="server" /></p>
  <p><a href="setup/cdxtsh01.htm">Códigos de error</a></p>
</body>
</html>
