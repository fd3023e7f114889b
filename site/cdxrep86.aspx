<%@ Page Language="C#" Inherits="RenneBexFrontEnd.StationStatisticsResultPage" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <title>Ranking estadístico por estaciones</title>
</head>
<body>
  <h3>Ranking estadístico por estaciones</h3>
  <p><asp:Label ID="label_result_info" runat="server" /></p>
  <asp:DataGrid ID="dgrControl" runat="server" AutoGenerateColumns="true" />
</body>
</html>
