<%@ Page Language="C#" Inherits="RenneBexFrontEnd.NumberStatisticsResultPage" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <title>Ranking estadístico por números</title>
</head>
<body>
  <h3>Ranking estadístico por números</h3>
  <p><asp:Label ID="label_result_info" runat="server" /></p>
  <asp:DataGrid ID="dgrControl" runat="server" AutoGenerateColumns="true" />
</body>
</html>
