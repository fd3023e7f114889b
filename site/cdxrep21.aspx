<%@ Page Language="C#" Inherits="RenneBexFrontEnd.QuickSearchResultPage" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <title>Consulta rápida</title>
</head>
<body>
  <h3>Consulta rápida</h3>
  <p><asp:Label ID="label_result_info" runat="server" /></p>
  <asp:DataGrid ID="dgrControl" runat="server" AutoGenerateColumns="true" />
</body>
</html>
