<%@ Page Language="C#" Inherits="RenneBexFrontEnd.StationSummaryResultPage" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <title>Resumen por estación</title>
</head>
<body>
  <h3>Resumen por estación</h3>
  <p><asp:Label ID="label_result_info" runat="server" /></p>
  <asp:DataGrid ID="dgrControl" runat="server" AutoGenerateColumns="true" />
</body>
</html>
