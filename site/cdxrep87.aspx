<%@ Page Language="C#" Inherits="RenneBexFrontEnd.DurationStatisticsResultPage" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <title>Ranking estadístico por duración</title>
</head>
<body>
  <h3>Ranking estadístico por duración</h3>
  <p><asp:Label ID="label_result_info" runat="server" /></p>
  <asp:DataGrid ID="dgrControl" runat="server" AutoGenerateColumns="true" />
</body>
</html>
