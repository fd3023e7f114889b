<%@ Page Language="C#" Inherits="EvvaTia.EditDestinosIntPage" ClassName="EditDestinosIntPage" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <title>Destinos internacionales</title>
</head>
<body>
  <form id="form1" runat="server">
    <h3>Destinos internacionales</h3>
    <asp:Label ID="label_result_info" runat="server" />
    <asp:DataGrid ID="DataGrid1" runat="server" AutoGenerateColumns="false" OnItemCommand="DataGrid1_ItemCommand" OnEditCommand="DataGrid1_EditCommand" OnUpdateCommand="DataGrid1_UpdateCommand" OnCancelCommand="DataGrid1_CancelCommand">
      <Columns>
        <asp:TemplateColumn HeaderText="Característica">
          <ItemTemplate><asp:Literal ID="lc2" runat="server" Text='<%# Eval("carac") %>' /></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="tc2" runat="server" ReadOnly="true" Text='<%# Eval("carac") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="Cargo">
          <ItemTemplate><%# Eval("cargo") %></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="tc3" runat="server" Text='<%# Eval("cargo") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="Banda">
          <ItemTemplate><%# Eval("banda") %></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="tc4" runat="server" Text='<%# Eval("banda") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="Referencia">
          <ItemTemplate><%# Eval("ref") %></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="tc5" runat="server" Text='<%# Eval("ref") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="Descripción">
          <ItemTemplate><%# Eval("dscr") %></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="tc8" runat="server" Text='<%# Eval("dscr") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:EditCommandColumn EditText="Editar" UpdateText="Guardar" CancelText="Cancelar" />
        <asp:TemplateColumn>
          <ItemTemplate><asp:LinkButton runat="server" CommandName="Delete" Text="Eliminar" /></ItemTemplate>
        </asp:TemplateColumn>
      </Columns>
    </asp:DataGrid>
    <table id="HtmlTable1" runat="server">
      <tr><td>Característica</td><td><asp:TextBox ID="tb2" runat="server" /></td></tr>
      <tr><td>Cargo</td><td><asp:TextBox ID="tb3" runat="server" /></td></tr>
      <tr><td>Banda</td><td><asp:TextBox ID="tb4" runat="server" /></td></tr>
      <tr><td>Referencia</td><td><asp:TextBox ID="tb5" runat="server" /></td></tr>
      <tr><td>Descripción</td><td><asp:TextBox ID="tb8" runat="server" /></td></tr>
      <tr><td colspan="2"><asp:Button runat="server" Text="Agregar" OnClick="DoAddDataRow" ValidationGroup="add" /></td></tr>
    </table>
    <table id="HtmlTable2" runat="server">
      <tr><td>
        <asp:Label ID="reval5" runat="server" />
        <asp:RequiredFieldValidator ID="rfval3" runat="server" ControlToValidate="tb2" ErrorMessage="Ingrese característica" Display="Dynamic" EnableClientScript="false" ValidationGroup="add" />
        <asp:RequiredFieldValidator ID="rfval4" runat="server" ControlToValidate="tb3" ErrorMessage="Ingrese cargo" Display="Dynamic" EnableClientScript="false" ValidationGroup="add" />
        <asp:RequiredFieldValidator ID="rfval5" runat="server" ControlToValidate="tb4" ErrorMessage="Ingrese banda" Display="Dynamic" EnableClientScript="false" ValidationGroup="add" />
        <asp:RegularExpressionValidator ID="reval1" runat="server" ControlToValidate="tb2" ValidationExpression="\d{1,20}" ErrorMessage="Característica: numérica" Display="Dynamic" EnableClientScript="false" ValidationGroup="add" />
      </td></tr>
    </table>
  </form>
</body>
</html>
