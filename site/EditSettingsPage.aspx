<%@ Page Language="C#" Inherits="EvvaTia.EditSettingsPage" ClassName="EditSettingsPage" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <title>Parámetros</title>
</head>
<body>
  <form id="form1" runat="server">
    <h3>Parámetros</h3>
    <asp:DataGrid ID="DataGrid1" runat="server" AutoGenerateColumns="false" OnItemCommand="DataGrid1_ItemCommand" OnEditCommand="DataGrid1_EditCommand" OnUpdateCommand="DataGrid1_UpdateCommand" OnCancelCommand="DataGrid1_CancelCommand">
      <Columns>
        <asp:TemplateColumn HeaderText="Nombre">
          <ItemTemplate><asp:Literal ID="Literal1" runat="server" Text='<%# Eval("name") %>' /></ItemTemplate>
          <EditItemTemplate><asp:Literal ID="Literal1" runat="server" Text='<%# Eval("name") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="Valor">
          <ItemTemplate><%# Eval("value") %></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="TextBox1" runat="server" Text='<%# Eval("value") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:EditCommandColumn EditText="Editar" UpdateText="Guardar" CancelText="Cancelar" />
        <asp:TemplateColumn>
          <ItemTemplate><asp:LinkButton runat="server" CommandName="Delete" Text="Eliminar" /></ItemTemplate>
        </asp:TemplateColumn>
      </Columns>
    </asp:DataGrid>
    <table id="HtmlTable1" runat="server">
      <tr><td>Nombre</td><td><asp:TextBox ID="Textbox3" runat="server" /></td></tr>
      <tr><td>Valor</td><td><asp:TextBox ID="Textbox4" runat="server" /></td></tr>
      <tr><td colspan="2"><asp:Button runat="server" Text="Agregar" OnClick="DoAddDataRow" ValidationGroup="add" /></td></tr>
    </table>
    <table id="HtmlTable2" runat="server">
      <tr><td>
        <asp:Label ID="reval5" runat="server" />
        <asp:RequiredFieldValidator ID="Requiredfieldvalidator1" runat="server" ControlToValidate="Textbox3" ErrorMessage="Ingrese el nombre" Display="Dynamic" EnableClientScript="false" ValidationGroup="add" />
        <asp:RequiredFieldValidator ID="Requiredfieldvalidator2" runat="server" ControlToValidate="Textbox4" ErrorMessage="Ingrese el valor" Display="Dynamic" EnableClientScript="false" ValidationGroup="add" />
        <asp:RegularExpressionValidator ID="Regularexpressionvalidator1" runat="server" ControlToValidate="Textbox3" ValidationExpression="\w{1,64}" ErrorMessage="Nombre: letras, números o '_', hasta 64" Display="Dynamic" EnableClientScript="false" ValidationGroup="add" />
      </td></tr>
    </table>
  </form>
</body>
</html>
