<%@ Page Language="C#" Inherits="EvvaTia.EditGroupStationsPage" ClassName="EditGroupStationsPage" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <title>Estaciones del grupo</title>
</head>
<body>
  <form id="form1" runat="server">
    <h3>Estaciones del grupo</h3>
    <asp:Label ID="label_group_info" runat="server" />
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
          <ItemTemplate><asp:LinkButton runat="server" CommandName="Delete" Text="Quitar del grupo" /></ItemTemplate>
        </asp:TemplateColumn>
      </Columns>
    </asp:DataGrid>
    <table id="HtmlTable1" runat="server">
      <tr><td>Estación</td><td><asp:DropDownList ID="dd_group_id" runat="server" DataTextField="station_text" DataValueField="station" /></td></tr>
      <tr><td colspan="2">
        <asp:Button runat="server" Text="Agregar al grupo" OnClick="DoAddDataRow" ValidationGroup="add" />
        <asp:TextBox ID="h_group_id" runat="server" Visible="false" />
        <asp:TextBox ID="tbStation" runat="server" Visible="false" />
        <asp:TextBox ID="tbFirst" runat="server" Visible="false" />
        <asp:TextBox ID="tbLast" runat="server" Visible="false" />
      </td></tr>
    </table>
    <table id="HtmlTable2" runat="server">
      <tr><td>
        <asp:Label ID="reval5" runat="server" />
        <asp:RequiredFieldValidator ID="rfval1" runat="server" ControlToValidate="dd_group_id" ErrorMessage="No hay estaciones para agregar" Display="Dynamic" EnableClientScript="false" ValidationGroup="add" />
        <asp:RegularExpressionValidator ID="reval1" runat="server" ControlToValidate="dd_group_id" ValidationExpression="\d{1,10}" ErrorMessage="La estación debe ser numérica" Display="Dynamic" EnableClientScript="false" ValidationGroup="add" />
      </td></tr>
    </table>
  </form>
</body>
</html>
