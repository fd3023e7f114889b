<%@ Page Language="C#" Inherits="EvvaTia.EditStationsPage" ClassName="EditStationsPage" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <title>Estaciones</title>
</head>
<body>
  <form id="form1" runat="server">
    <h3>Estaciones</h3>
    <asp:DataGrid ID="DataGrid1" runat="server" AutoGenerateColumns="false" OnItemCommand="DataGrid1_ItemCommand" OnEditCommand="DataGrid1_EditCommand" OnUpdateCommand="DataGrid1_UpdateCommand" OnCancelCommand="DataGrid1_CancelCommand">
      <Columns>
        <asp:TemplateColumn HeaderText="Estación">
          <ItemTemplate><asp:Literal ID="tcStation" runat="server" Text='<%# Eval("station") %>' /></ItemTemplate>
          <EditItemTemplate><asp:Literal ID="tcStation" runat="server" Text='<%# Eval("station") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="Nombre">
          <ItemTemplate><%# Eval("first_name") %></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="tcFirst" runat="server" Text='<%# Eval("first_name") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="Apellido">
          <ItemTemplate><%# Eval("last_name") %></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="tcLast" runat="server" Text='<%# Eval("last_name") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:EditCommandColumn EditText="Editar" UpdateText="Guardar" CancelText="Cancelar" />
        <asp:TemplateColumn>
          <ItemTemplate><asp:LinkButton runat="server" CommandName="Delete" Text="Eliminar" /></ItemTemplate>
        </asp:TemplateColumn>
      </Columns>
    </asp:DataGrid>
    <table id="HtmlTable1" runat="server">
      <tr><td>Estación</td><td><asp:TextBox ID="tbStation" runat="server" /></td></tr>
      <tr><td>Nombre</td><td><asp:TextBox ID="tbFirst" runat="server" /></td></tr>
      <tr><td>Apellido</td><td><asp:TextBox ID="tbLast" runat="server" /></td></tr>
      <tr><td colspan="2"><asp:Button runat="server" Text="Agregar" OnClick="DoAddDataRow" ValidationGroup="add" /></td></tr>
    </table>
    <table id="HtmlTable2" runat="server">
      <tr><td>
        <asp:Label ID="reval5" runat="server" />
        <asp:RequiredFieldValidator ID="rfval1" runat="server" ControlToValidate="tbStation" ErrorMessage="Ingrese la estación" Display="Dynamic" EnableClientScript="false" ValidationGroup="add" />
        <asp:RegularExpressionValidator ID="reval1" runat="server" ControlToValidate="tbStation" ValidationExpression="\d{1,10}" ErrorMessage="La estación debe ser numérica" Display="Dynamic" EnableClientScript="false" ValidationGroup="add" />
      </td></tr>
    </table>
  </form>
</body>
</html>
