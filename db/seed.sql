-- Rows the code needs to run (database nexosmdr). Login: admin / admin.
USE nexosmdr;

-- settings read by wmGetSettingValue (cdx_import_* are only ever updated by the import)
INSERT INTO setting (name, value) VALUES
  ('smdr_db_year',    CAST(YEAR(CURDATE()) AS CHAR)),
  ('cdx_rate_system', 'STD'),
  ('cdx_import_date', '-'),
  ('cdx_import_time', '-'),
  ('cdx_import_recs', '0');

-- one admin user in an admin user group
INSERT INTO smdr_user_groups (user_group_id, user_group_name, security_level) VALUES
  (1, 'Administradores', 80);
INSERT INTO smdr_users (username, password, name, user_group_id, user_security) VALUES
  ('admin', PASSWORD('admin'), 'Administrador', 1, '');

-- station group 1, the default group that the pages protect
INSERT INTO smdr_groups (group_id, group_name, group_desc, everyone) VALUES
  (1, 'Todos', 'Grupo default (todas las estaciones)', 1);

-- one row per page that runs the access check: ASP.<ClassName of its @Page>
INSERT INTO smdr_reports (report_name, report_desc, report_security) VALUES
  -- back end (EvvaTia)
  ('ASP.CreateTablesPage',       'Generar destinos loc/nac',      80),
  ('ASP.ConfigWizardPage',       'Asistente de cargos',           80),
  ('ASP.ToolsWizardPage',        'Herramientas',                  80),
  ('ASP.DataBaseServicePage',    'Backup / restore / update',     80),
  ('ASP.EditSettingsPage',       'Parametros',                    80),
  ('ASP.EditReportSecurityPage', 'Seguridad de reportes',         80),
  ('ASP.EditCallCostPage',       'Tarifa simple (call_cost)',     80),
  ('ASP.EditCargosPage',         'Cargos',                        80),
  ('ASP.EditBandasPage',         'Bandas horarias',               80),
  ('ASP.EditBandasTbxPage',      'Bandas horarias TBX',           80),
  ('ASP.EditCarriersPage',       'Carriers',                      80),
  ('ASP.EditLineasPage',         'Lineas',                        80),
  ('ASP.EditPrefijosPage',       'Prefijos',                      80),
  ('ASP.EditFeriadosPage',       'Feriados',                      80),
  ('ASP.EditDestinosLocPage',    'Destinos locales',              80),
  ('ASP.EditDestinosNacPage',    'Destinos nacionales',           80),
  ('ASP.EditDestinosIntPage',    'Destinos internacionales',      80),
  ('ASP.EditDestinosEspPage',    'Destinos especiales',           80),
  ('ASP.EditStationsPage',       'Estaciones',                    80),
  ('ASP.EditSMDRGroupsPage',     'Grupos de estaciones',          80),
  ('ASP.EditGroupStationsPage',  'Estaciones del grupo',          80),
  ('ASP.EditUsersPage',          'Usuarios',                      80),
  ('ASP.EditUserGroupsPage',     'Grupos de usuarios',            80),
  -- import / interfaces (MiroVo)
  ('ASP.InterfaceServicePage',   'Interfaces TCPIP / serie',      80),
  ('ASP.ImportDataPage',         'Importacion de datos',          80),
  ('ASP.ImportInfoPage',         'Info de importacion',           80),
  -- front end (RenneBexFrontEnd)
  ('ASP.QuickSearchPage',        'Consulta rapida (cdxrep21)',    20),
  ('ASP.CallDetailPage',         'Detalle de llamadas (cdxrep31)',20),
  ('ASP.CostByStationPage',      'Costo por estacion (cdxrep41)', 20),
  ('ASP.CostByStationGroupPage', 'Costo por grupo (cdxrep51)',    20),
  ('ASP.StationSummaryPage',     'Resumenes (cdxrep61)',          20),
  ('ASP.StationStatisticsPage',  'Ranking estadistico',           20),
  ('ASP.TotalSummaryPage',       'Resumen total',                 20),
  ('ASP.VisualStatisticsPage',   'Estadistica visual',            20),
  ('ASP.QueryCostByNumberPage',  'Costo por numero',              20),
  ('ASP.QueryCostByDestLocPage', 'Costo destino local',           20),
  ('ASP.QueryCostByDestNacPage', 'Costo destino nacional',        20),
  ('ASP.QueryCostByDestIntPage', 'Costo destino internacional',   20);

-- the '@' default rows
INSERT INTO call_cost (area_code_pattern, tier, cost, seconds, description) VALUES
  ('@', 1, 0.1000, 60, 'Tarifa default'),
  ('@', 2, 0.1000, 60, '');
INSERT INTO carriers (carrier, tipo, selector, base, dscr) VALUES ('@', '', '', 0, 'DEFAULT');
INSERT INTO lineas (linea, tipo, numero, carrier, dscr) VALUES ('@', '', '', '@', 'DEFAULT');
INSERT INTO prefijos (prefijo, tipo, selector, accion, dscr) VALUES ('@', 'L', '', '', 'DEFAULT LOCAL');
