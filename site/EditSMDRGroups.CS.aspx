<%@ Page Language="C#" Inherits="EvvaTia.EditSMDRGroupsPage" ClassName="EditSMDRGroupsPage" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <title>Grupos de estaciones</title>
</head>
<body>
  <form id="form1" runat="server">
    <h3>Grupos de estaciones</h3>
    <asp:DataGrid ID="DataGrid1" runat="server" AutoGenerateColumns="false" OnItemCommand="DataGrid1_ItemCommand" OnEditCommand="DataGrid1_EditCommand" OnUpdateCommand="DataGrid1_UpdateCommand" OnCancelCommand="DataGrid1_CancelCommand">
      <Columns>
        <asp:TemplateColumn HeaderText="Grupo">
          <ItemTemplate><asp:Literal ID="Literal0" runat="server" Text='<%# Eval("group_id") %>' /></ItemTemplate>
          <EditItemTemplate><asp:Literal ID="Literal0" runat="server" Text='<%# Eval("group_id") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="Nombre">
          <ItemTemplate><%# Eval("group_name") %></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="TextBox0" runat="server" Text='<%# Eval("group_name") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="Descripción">
          <ItemTemplate><%# Eval("group_desc") %></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="TextBox1" runat="server" Text='<%# Eval("group_desc") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn>
          <ItemTemplate><%# Eval("report_link") %></ItemTemplate>
        </asp:TemplateColumn>
        <asp:EditCommandColumn EditText="Editar" UpdateText="Guardar" CancelText="Cancelar" />
        <asp:TemplateColumn>
          <ItemTemplate><asp:LinkButton runat="server" CommandName="Delete" Text="Eliminar" /></ItemTemplate>
        </asp:TemplateColumn>
      </Columns>
    </asp:DataGrid>
    <table id="HtmlTable1" runat="server">
      <tr><td>Nombre</td><td><asp:TextBox ID="Textbox3" runat="server" /></td></tr>
      <tr><td>Descripción</td><td><asp:TextBox ID="Textbox4" runat="server" /></td></tr>
      <tr><td colspan="2"><asp:Button runat="server" Text="Agregar" OnClick="DoAddDataRow" ValidationGroup="add" /></td></tr>
    </table>
    <table id="HtmlTable2" runat="server">
      <tr><td>
        <asp:Label ID="reval5" runat="server" />
        <asp:RequiredFieldValidator ID="Requiredfieldvalidator1" runat="server" ControlToValidate="Textbox3" ErrorMessage="Ingrese el nombre" Display="Dynamic" EnableClientScript="false" ValidationGroup="add" />
        <asp:RequiredFieldValidator ID="Requiredfieldvalidator2" runat="server" ControlToValidate="Textbox4" ErrorMessage="Ingrese la descripción" Display="Dynamic" EnableClientScript="false" ValidationGroup="add" />
        <asp:RegularExpressionValidator ID="Regularexpressionvalidator1" runat="server" ControlToValidate="Textbox3" ValidationExpression=".{1,50}" ErrorMessage="Nombre de hasta 50 caracteres" Display="Dynamic" EnableClientScript="false" ValidationGroup="add" />
      </td></tr>
    </table>
  </form>
</body>
</html>
