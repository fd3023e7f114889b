<%@ Page Language="C#" Inherits="RenneBexFrontEnd.FrontEndDefault" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <title></title>
</head>
<body>
  <h3>Reportes</h3>
  <ul>
    <li><a href="cdxrep20.aspx">Consulta rápida</a></li>
    <li><a href="cdxrep30.aspx">Detalle de llamadas</a></li>
    <li><a href="cdxrep40.aspx">Costo por estación</a></li>
    <li><a href="cdxrep50.aspx">Costo por grupo</a></li>
    <li><a href="cdxrep61.aspx?func=extension_summary">Resumen por estación</a></li>
    <li><a href="cdxrep61.aspx?func=group_summary">Resumen por grupo</a></li>
    <li><a href="cdxrep61.aspx?func=trunk_summary">Resumen por línea</a></li>
    <li><a href="station_statistics.aspx?func=most_active">Números más llamados</a></li>
    <li><a href="station_statistics.aspx?func=most_active_stations">Estaciones más activas</a></li>
    <li><a href="station_statistics.aspx?func=longest_calls">Llamadas más largas</a></li>
    <li><a href="total_summary.aspx?func=total_summary">Resumen de costos por grupo</a></li>
    <li><a href="visual_statistics.aspx?func=most_active">Estadística visual: números más llamados</a></li>
    <li><a href="visual_statistics.aspx?func=most_active_stations">Estadística visual: estaciones más activas</a></li>
    <li><a href="visual_statistics.aspx?func=longest_calls">Estadística visual: llamadas más largas</a></li>
    <li><a href="query_cost_by_number.aspx">Costo por número</a></li>
    <li><a href="query_cost_by_loc_dest.aspx">Costo por destino local</a></li>
    <li><a href="query_cost_by_nac_dest.aspx">Costo por destino nacional</a></li>
    <li><a href="query_cost_by_int_dest.aspx">Costo por destino internacional</a></li>
  </ul>
  <h3>Administración</h3>
  <ul>
    <li><a href="cdxcfg01.aspx">Estaciones</a></li>
    <li><a href="EditSMDRGroups.CS.aspx">Grupos de estaciones</a></li>
    <li><a href="EditUsers.CS.aspx">Usuarios</a></li>
    <li><a href="EditUserGroups.CS.aspx">Grupos de usuarios</a></li>
    <li><a href="EditReportSecurityPage.aspx">Seguridad de reportes</a></li>
    <li><a href="EditSettingsPage.aspx">Parámetros</a></li>
    <li><a href="EditCallCostPage.aspx">Tarifa simple</a></li>
    <li><a href="EditCargosPage.aspx">Cargos</a></li>
    <li><a href="EditBandasPage.aspx">Bandas horarias</a></li>
    <li><a href="EditBandasTbxPage.aspx">Bandas horarias TBX</a></li>
    <li><a href="EditCarriersPage.aspx">Carriers</a></li>
    <li><a href="EditLineasPage.aspx">Líneas</a></li>
    <li><a href="EditPrefijosPage.aspx">Prefijos</a></li>
    <li><a href="EditFeriadosPage.aspx">Feriados</a></li>
    <li><a href="EditDestinosLocPage.aspx">Destinos locales</a></li>
    <li><a href="EditDestinosNacPage.aspx">Destinos nacionales</a></li>
    <li><a href="EditDestinosIntPage.aspx">Destinos internacionales</a></li>
    <li><a href="EditDestinosEspPage.aspx">Destinos especiales</a></li>
    <li><a href="ConfigWizardPage.aspx">Asistente de cargos</a></li>
    <li><a href="ToolsWizardPage.aspx">Herramientas</a></li>
    <li><a href="CreateTablesPage.aspx">Tablas de destinos</a></li>
    <li><a href="DataBaseServicePage.aspx">Base de datos</a></li>
  </ul>
  <h3>Importación e interfaces</h3>
  <ul>
    <li><a href="cdxcfg10.aspx">Importar datos SMDR</a></li>
    <li><a href="wm11data.aspx">Última importación</a></li>
    <li><a href="cdxlog01.aspx">Registro de actividad</a></li>
    <li><a href="wm22.aspx">Escribir en el registro</a></li>
    <li><a href="wm19base.aspx">Interfaces</a></li>
  </ul>
</body>
</html>
