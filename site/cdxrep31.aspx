<%@ Page Language="C#" Inherits="RenneBexFrontEnd.CallDetailResultPage" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <title>Detalle de llamadas</title>
</head>
<body>
  <h3>Detalle de llamadas</h3>
  <p><asp:Label ID="label_result_info" runat="server" /></p>
  <asp:DataGrid ID="dgrControl" runat="server" AutoGenerateColumns="true" />
</body>
</html>
