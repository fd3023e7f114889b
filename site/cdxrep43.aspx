<%@ Page Language="C#" Inherits="RenneBexFrontEnd.GroupCostSResultPage" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <title>Costo por grupo</title>
</head>
<body>
  <h3>Costo por grupo</h3>
  <p><asp:Label ID="label_station_info" runat="server" /></p>
  <p><asp:Label ID="label_total_info" runat="server" /></p>
  <asp:DataGrid ID="dgrControl" runat="server" AutoGenerateColumns="true" />
</body>
</html>
