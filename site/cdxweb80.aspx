<%@ Page Language="C#" Inherits="RenneBexFrontEnd.VisualStatisticsResultPage" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <title>Estadística visual</title>
</head>
<body>
  <h3><asp:Label ID="label_report_name" runat="server" /></h3>
  <p><asp:Label ID="label_result_info" runat="server" /></p>
  <asp:DataGrid ID="dgrControl" runat="server" AutoGenerateColumns="true" />
</body>
</html>
