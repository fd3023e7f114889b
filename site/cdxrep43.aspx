<%@ Page Language="C#" Inherits="RenneBexFrontEnd.GroupCostPage" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <title>Costo por grupo</title>
</head>
<body>
  <h3>Costo por grupo</h3>
  <p><asp:Label ID="label_group_info" runat="server" /></p>
  <p><asp:Label ID="label_check_info" runat="server" /></p>
  <p><asp:Label ID="label_total_info" runat="server" /></p>
  <asp:DataGrid ID="dgrd1" runat="server" AutoGenerateColumns="true" />
</body>
</html>
