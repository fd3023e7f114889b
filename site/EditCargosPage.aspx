<%@ Page Language="C#" Inherits="EvvaTia.EditCargosPage" ClassName="EditCargosPage" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <title>Cargos</title>
</head>
<body>
  <form id="form1" runat="server">
    <h3>Cargos</h3>
    <asp:Label ID="label_result_info" runat="server" />
    <asp:DataGrid ID="DataGrid1" runat="server" AutoGenerateColumns="false" OnItemCommand="DataGrid1_ItemCommand" OnEditCommand="DataGrid1_EditCommand" OnUpdateCommand="DataGrid1_UpdateCommand" OnCancelCommand="DataGrid1_CancelCommand">
      <Columns>
        <asp:TemplateColumn HeaderText="Cargo">
          <ItemTemplate><asp:Literal ID="lc0" runat="server" Text='<%# Eval("cargo") %>' /></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="tc0" runat="server" ReadOnly="true" Text='<%# Eval("cargo") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="Costo inicial normal">
          <ItemTemplate><%# Eval("cin") %></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="tc1" runat="server" Text='<%# Eval("cin") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="Tiempo inicial normal">
          <ItemTemplate><%# Eval("tin") %></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="tc2" runat="server" Text='<%# Eval("tin") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="Fracción inicial normal">
          <ItemTemplate><%# Eval("fin") %></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="tc3" runat="server" Text='<%# Eval("fin") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="Costo inicial reducido">
          <ItemTemplate><%# Eval("cir") %></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="tc4" runat="server" Text='<%# Eval("cir") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="Tiempo inicial reducido">
          <ItemTemplate><%# Eval("tir") %></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="tc5" runat="server" Text='<%# Eval("tir") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="Fracción inicial reducido">
          <ItemTemplate><%# Eval("fir") %></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="tc6" runat="server" Text='<%# Eval("fir") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="Costo siguiente normal">
          <ItemTemplate><%# Eval("csn") %></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="tc7" runat="server" Text='<%# Eval("csn") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="Tiempo siguiente normal">
          <ItemTemplate><%# Eval("tsn") %></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="tc8" runat="server" Text='<%# Eval("tsn") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="Fracción siguiente normal">
          <ItemTemplate><%# Eval("fsn") %></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="tc9" runat="server" Text='<%# Eval("fsn") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="Costo siguiente reducido">
          <ItemTemplate><%# Eval("csr") %></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="tc10" runat="server" Text='<%# Eval("csr") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="Tiempo siguiente reducido">
          <ItemTemplate><%# Eval("tsr") %></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="tc11" runat="server" Text='<%# Eval("tsr") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="Fracción siguiente reducido">
          <ItemTemplate><%# Eval("fsr") %></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="tc12" runat="server" Text='<%# Eval("fsr") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="Costo mínimo">
          <ItemTemplate><%# Eval("cmin") %></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="tc13" runat="server" Text='<%# Eval("cmin") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="Tiempo mínimo">
          <ItemTemplate><%# Eval("tmin") %></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="tc14" runat="server" Text='<%# Eval("tmin") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="Modo">
          <ItemTemplate><%# Eval("modo") %></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="tc15" runat="server" Text='<%# Eval("modo") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="Tipo">
          <ItemTemplate><%# Eval("tipo") %></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="tc16" runat="server" Text='<%# Eval("tipo") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="Descripción">
          <ItemTemplate><%# Eval("dscr") %></ItemTemplate>
          <EditItemTemplate><asp:TextBox ID="tc17" runat="server" Text='<%# Eval("dscr") %>' /></EditItemTemplate>
        </asp:TemplateColumn>
        <asp:EditCommandColumn EditText="Editar" UpdateText="Guardar" CancelText="Cancelar" />
        <asp:TemplateColumn>
          <ItemTemplate><asp:LinkButton runat="server" CommandName="Delete" Text="Eliminar" /></ItemTemplate>
        </asp:TemplateColumn>
      </Columns>
    </asp:DataGrid>
    <table id="HtmlTable1" runat="server">
      <tr><td>Cargo</td><td><asp:TextBox ID="tb0" runat="server" /></td></tr>
      <tr><td>Costo inicial normal</td><td><asp:TextBox ID="tb1" runat="server" /></td></tr>
      <tr><td>Tiempo inicial normal</td><td><asp:TextBox ID="tb2" runat="server" /></td></tr>
      <tr><td>Fracción inicial normal</td><td><asp:TextBox ID="tb3" runat="server" /></td></tr>
      <tr><td>Costo inicial reducido</td><td><asp:TextBox ID="tb4" runat="server" /></td></tr>
      <tr><td>Tiempo inicial reducido</td><td><asp:TextBox ID="tb5" runat="server" /></td></tr>
      <tr><td>Fracción inicial reducido</td><td><asp:TextBox ID="tb6" runat="server" /></td></tr>
      <tr><td>Costo siguiente normal</td><td><asp:TextBox ID="tb7" runat="server" /></td></tr>
      <tr><td>Tiempo siguiente normal</td><td><asp:TextBox ID="tb8" runat="server" /></td></tr>
      <tr><td>Fracción siguiente normal</td><td><asp:TextBox ID="tb9" runat="server" /></td></tr>
      <tr><td>Costo siguiente reducido</td><td><asp:TextBox ID="tb10" runat="server" /></td></tr>
      <tr><td>Tiempo siguiente reducido</td><td><asp:TextBox ID="tb11" runat="server" /></td></tr>
      <tr><td>Fracción siguiente reducido</td><td><asp:TextBox ID="tb12" runat="server" /></td></tr>
      <tr><td>Costo mínimo</td><td><asp:TextBox ID="tb13" runat="server" /></td></tr>
      <tr><td>Tiempo mínimo</td><td><asp:TextBox ID="tb14" runat="server" /></td></tr>
      <tr><td>Modo</td><td><asp:TextBox ID="tb15" runat="server" /></td></tr>
      <tr><td>Tipo</td><td><asp:TextBox ID="tb16" runat="server" /></td></tr>
      <tr><td>Descripción</td><td><asp:TextBox ID="tb17" runat="server" /></td></tr>
      <tr><td colspan="2"><asp:Button runat="server" Text="Agregar" OnClick="DoAddDataRow" ValidationGroup="add" /></td></tr>
    </table>
    <table id="HtmlTable2" runat="server">
      <tr><td>
        <asp:Label ID="reval5" runat="server" />
        <asp:RequiredFieldValidator ID="rfval1" runat="server" ControlToValidate="tb0" ErrorMessage="Ingrese cargo" Display="Dynamic" EnableClientScript="false" ValidationGroup="add" />
        <asp:RequiredFieldValidator ID="rfval2" runat="server" ControlToValidate="tb1" ErrorMessage="Ingrese costo inicial normal" Display="Dynamic" EnableClientScript="false" ValidationGroup="add" />
        <asp:RequiredFieldValidator ID="rfval3" runat="server" ControlToValidate="tb2" ErrorMessage="Ingrese tiempo inicial normal" Display="Dynamic" EnableClientScript="false" ValidationGroup="add" />
        <asp:RequiredFieldValidator ID="rfval4" runat="server" ControlToValidate="tb3" ErrorMessage="Ingrese fracción inicial normal" Display="Dynamic" EnableClientScript="false" ValidationGroup="add" />
        <asp:RequiredFieldValidator ID="rfval5" runat="server" ControlToValidate="tb4" ErrorMessage="Ingrese costo inicial reducido" Display="Dynamic" EnableClientScript="false" ValidationGroup="add" />
        <asp:RegularExpressionValidator ID="reval1" runat="server" ControlToValidate="tb0" ValidationExpression="\d{1,10}" ErrorMessage="El cargo debe ser numérico" Display="Dynamic" EnableClientScript="false" ValidationGroup="add" />
      </td></tr>
    </table>
  </form>
</body>
</html>
