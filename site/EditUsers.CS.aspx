<%@ Page Language="C#" Inherits="EvvaTia.EditUsersPage" ClassName="EditUsersPage" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <title>Usuarios</title>
</head>
<body>
  <form id="form1" runat="server">
    <h3>Usuarios</h3>
    <asp:DataGrid ID="DataGrid1" runat="server" AutoGenerateColumns="false" OnItemCommand="DataGrid1_ItemCommand" OnEditCommand="DataGrid1_EditCommand" OnUpdateCommand="DataGrid1_UpdateCommand" OnCancelCommand="DataGrid1_CancelCommand">
      <Columns>
        <asp:TemplateColumn HeaderText="Usuario">
          <ItemTemplate><asp:Literal ID="TextBox1" runat="server" Text='<%# Eval("username") %>' /></ItemTemplate>
          <EditItemTemplate><asp:Literal ID="TextBox1" runat="server" Text='<%# Eval("username") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="Contraseña">
          <ItemTemplate>******</ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="TextBox2" runat="server" TextMode="Password" /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="Nombre">
          <ItemTemplate><%# Eval("name") %></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="TextBoxN" runat="server" Text='<%# Eval("name") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="Grupo">
          <ItemTemplate><%# wmGetUserGroupName(Eval("user_group_id").ToString()) %></ItemTemplate>
          <EditItemTemplate><asp:DropDownList ID="ddGU" runat="server" DataSource='<%# wmGetUserGroups() %>' DataTextField="user_group_name" DataValueField="user_group_id" SelectedValue='<%# Eval("user_group_id") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:EditCommandColumn EditText="Editar" UpdateText="Guardar" CancelText="Cancelar" />
        <asp:TemplateColumn>
          <ItemTemplate><asp:LinkButton runat="server" CommandName="Delete" Text="Eliminar" /></ItemTemplate>
        </asp:TemplateColumn>
      </Columns>
    </asp:DataGrid>
    <table id="HtmlTable1" runat="server">
      <tr><td>Usuario</td><td><asp:TextBox ID="Textbox3" runat="server" /></td></tr>
      <tr><td>Contraseña</td><td><asp:TextBox ID="Textbox4" runat="server" TextMode="Password" /></td></tr>
      <tr><td>Nombre</td><td><asp:TextBox ID="TextboxAN" runat="server" /></td></tr>
      <tr><td>Grupo</td><td><asp:DropDownList ID="DDgrupos" runat="server" DataTextField="user_group_name" DataValueField="user_group_id" /></td></tr>
      <tr><td colspan="2"><asp:Button runat="server" Text="Agregar" OnClick="DoAddDataRow" ValidationGroup="add" /></td></tr>
    </table>
    <table id="HtmlTable2" runat="server">
      <tr><td>
        <asp:Label ID="reval5" runat="server" />
        <asp:RequiredFieldValidator ID="Requiredfieldvalidator1" runat="server" ControlToValidate="Textbox3" ErrorMessage="Ingrese el usuario" Display="Dynamic" EnableClientScript="false" ValidationGroup="add" />
        <asp:RequiredFieldValidator ID="Requiredfieldvalidator2" runat="server" ControlToValidate="Textbox4" ErrorMessage="Ingrese la contraseña" Display="Dynamic" EnableClientScript="false" ValidationGroup="add" />
        <asp:RequiredFieldValidator ID="Requiredfieldvalidator3" runat="server" ControlToValidate="TextboxAN" ErrorMessage="Ingrese el nombre" Display="Dynamic" EnableClientScript="false" ValidationGroup="add" />
        <asp:RegularExpressionValidator ID="Regularexpressionvalidator1" runat="server" ControlToValidate="Textbox3" ValidationExpression="[\w\.\-]{1,30}" ErrorMessage="Usuario: letras, números, '.', '-' o '_', hasta 30" Display="Dynamic" EnableClientScript="false" ValidationGroup="add" />
        <asp:RegularExpressionValidator ID="Regularexpressionvalidator2" runat="server" ControlToValidate="Textbox4" ValidationExpression="\S{1,30}" ErrorMessage="Contraseña sin espacios, hasta 30 caracteres" Display="Dynamic" EnableClientScript="false" ValidationGroup="add" />
      </td></tr>
    </table>
  </form>
</body>
</html>
