-- Database nexosmdr: every table and column the code uses (MariaDB, utf8).
-- Column order matters where the code inserts without a column list or reads rows by index:
-- call_cost, cargos, destinos_loc, destinos_nac, bandas, bandas_tbx, codigos_loc.

DROP DATABASE IF EXISTS nexosmdr;
CREATE DATABASE IF NOT EXISTS nexosmdr CHARACTER SET utf8 COLLATE utf8_general_ci;
USE nexosmdr;

-- ---------------------------------------------------------------- core / security
CREATE TABLE setting (
  name   VARCHAR(64)  NOT NULL,
  value  VARCHAR(255) NOT NULL DEFAULT '',
  PRIMARY KEY (name)
) ENGINE=InnoDB;

CREATE TABLE smdr_user_groups (
  user_group_id   INT          NOT NULL AUTO_INCREMENT,
  user_group_name VARCHAR(50)  NOT NULL,
  security_level  INT          NOT NULL DEFAULT 0,      -- 20/40/60/80 (gu_seguridad)
  PRIMARY KEY (user_group_id),
  UNIQUE KEY uq_user_group_name (user_group_name)       -- REPLACE/UPDATE/DELETE by name
) ENGINE=InnoDB;

CREATE TABLE smdr_users (
  username      VARCHAR(30)  NOT NULL,
  password      VARCHAR(100) NOT NULL DEFAULT '',       -- PASSWORD() hash = 41 chars
  name          VARCHAR(100) NOT NULL DEFAULT '',
  user_group_id INT          NOT NULL,
  user_security VARCHAR(10)  NOT NULL DEFAULT '',       -- '' or security_level copied at login
  PRIMARY KEY (username)
) ENGINE=InnoDB;

CREATE TABLE smdr_reports (
  report_id       INT          NOT NULL AUTO_INCREMENT,
  report_name     VARCHAR(100) NOT NULL,                -- runtime page class name
  report_desc     VARCHAR(255) NOT NULL DEFAULT '',
  report_security INT          NOT NULL DEFAULT 0,      -- 20/40/60/80
  PRIMARY KEY (report_id),
  UNIQUE KEY uq_report_name (report_name)
) ENGINE=InnoDB;

-- ---------------------------------------------------------------- stations / groups
CREATE TABLE smdr_stations (
  station    VARCHAR(10) NOT NULL,
  first_name VARCHAR(50) NULL,
  last_name  VARCHAR(50) NULL,
  PRIMARY KEY (station)
) ENGINE=InnoDB;

CREATE TABLE smdr_groups (
  group_id   INT          NOT NULL AUTO_INCREMENT,
  group_name VARCHAR(50)  NOT NULL,
  group_desc VARCHAR(255) NOT NULL DEFAULT '',
  everyone   TINYINT      NOT NULL DEFAULT 0,           -- 1 only for the default group 1
  PRIMARY KEY (group_id)
) ENGINE=InnoDB;

CREATE TABLE group_station_map (
  group_id INT         NOT NULL,
  station  VARCHAR(10) NOT NULL,                        -- code binds it as OdbcType.Int
  PRIMARY KEY (group_id, station),
  KEY ix_gsm_station (station)
) ENGINE=InnoDB;

CREATE TABLE group_cost_period (
  group_id            INT          NOT NULL,
  cost_period_name    VARCHAR(100) NOT NULL DEFAULT '',
  cost_begin_datetime DATETIME     NOT NULL,
  cost_end_datetime   DATETIME     NULL DEFAULT NULL,   -- NULL = open check-in
  KEY ix_gcp_group (group_id, cost_end_datetime)
) ENGINE=InnoDB;

-- ---------------------------------------------------------------- call records
CREATE TABLE calls (
  call_type        CHAR(2)     NOT NULL,                -- 'IN' / 'OB'
  begin_date       DATE        NOT NULL,                -- compared with 'yyyy/M/d' strings
  begin_datetime   DATETIME    NOT NULL,
  end_datetime     DATETIME    NULL DEFAULT NULL,       -- read only, never written by the code
  duration_seconds INT         NOT NULL DEFAULT 0,
  duration_minutes INT         NOT NULL DEFAULT 0,
  station          VARCHAR(10) NOT NULL DEFAULT '',
  trunk_line       SMALLINT    NOT NULL DEFAULT 0,
  number_dialed    VARCHAR(20) NOT NULL DEFAULT '',
  account_number   VARCHAR(16) NOT NULL DEFAULT '',
  UNIQUE KEY uq_calls (begin_datetime, station, trunk_line, number_dialed, duration_seconds),
  KEY ix_calls_begin_date (begin_date),
  KEY ix_calls_station (station)
) ENGINE=InnoDB;

-- ---------------------------------------------------------------- simple tariff (call_cost)
CREATE TABLE call_cost (                                -- order used by SELECT * -> values[0..3]
  area_code_pattern VARCHAR(20)   NOT NULL,             -- '@' = default tariff
  tier              SMALLINT      NOT NULL,             -- 1 = first block, 2 = following blocks
  cost              DECIMAL(10,4) NOT NULL DEFAULT 0,
  seconds           SMALLINT      NOT NULL DEFAULT 0,   -- tier 2 must be > 0 (loop)
  description       VARCHAR(255)  NOT NULL DEFAULT '',
  PRIMARY KEY (area_code_pattern, tier)
) ENGINE=InnoDB;

-- ---------------------------------------------------------------- detailed tariff (wmx*)
CREATE TABLE cargos (                                   -- positional INSERT, 18 columns
  cargo VARCHAR(10)   NOT NULL,
  cin   DECIMAL(10,4) NOT NULL DEFAULT 0,
  tin   INT           NOT NULL DEFAULT 0,
  fin   INT           NOT NULL DEFAULT 0,
  cir   DECIMAL(10,4) NOT NULL DEFAULT 0,
  tir   INT           NOT NULL DEFAULT 0,
  fir   INT           NOT NULL DEFAULT 0,
  csn   DECIMAL(10,4) NOT NULL DEFAULT 0,
  tsn   INT           NOT NULL DEFAULT 0,                -- must be > 0 (loop)
  fsn   INT           NOT NULL DEFAULT 0,
  csr   DECIMAL(10,4) NOT NULL DEFAULT 0,
  tsr   INT           NOT NULL DEFAULT 0,                -- must be > 0 (loop)
  fsr   INT           NOT NULL DEFAULT 0,
  cmin  DECIMAL(10,4) NOT NULL DEFAULT 0,
  tmin  INT           NOT NULL DEFAULT 0,
  modo  CHAR(1)       NOT NULL DEFAULT 'N',
  tipo  CHAR(1)       NOT NULL DEFAULT '',
  dscr  VARCHAR(50)   NOT NULL DEFAULT '',
  PRIMARY KEY (cargo)
) ENGINE=InnoDB;

CREATE TABLE destinos (                                 -- kind 'D'; no code writes it
  carac VARCHAR(20) NOT NULL,
  cargo VARCHAR(10) NOT NULL DEFAULT '',
  banda VARCHAR(4)  NOT NULL DEFAULT '0',
  PRIMARY KEY (carac)
) ENGINE=InnoDB;

CREATE TABLE destinos_loc (                             -- positional INSERT, 7 columns
  carac VARCHAR(20)  NOT NULL,
  cargo VARCHAR(10)  NOT NULL DEFAULT '',
  banda VARCHAR(4)   NOT NULL DEFAULT '0',
  ref   VARCHAR(20)  NOT NULL DEFAULT '',
  tipo  VARCHAR(10)  NOT NULL DEFAULT 'L',
  ppcel INT          NOT NULL DEFAULT 0,
  dscr  VARCHAR(100) NOT NULL DEFAULT '',
  PRIMARY KEY (carac)
) ENGINE=InnoDB;

CREATE TABLE destinos_nac (                             -- positional INSERT + dr[0..8], 12 columns
  provincia VARCHAR(100) NOT NULL DEFAULT '',
  ciudad    VARCHAR(100) NOT NULL DEFAULT '',
  carac     VARCHAR(20)  NOT NULL,
  tipo      VARCHAR(10)  NOT NULL DEFAULT '',           -- 'a' = primary area code of the city
  latigra   INT          NOT NULL DEFAULT 0,
  latimin   INT          NOT NULL DEFAULT 0,
  longigra  INT          NOT NULL DEFAULT 0,
  longimin  INT          NOT NULL DEFAULT 0,
  verdad    VARCHAR(5)   NOT NULL DEFAULT '1',
  cargo     VARCHAR(10)  NOT NULL DEFAULT '',
  banda     VARCHAR(4)   NOT NULL DEFAULT '1',
  ppcel     INT          NOT NULL DEFAULT 0,
  KEY ix_dn_carac (carac, tipo),
  KEY ix_dn_place (provincia, ciudad)
) ENGINE=InnoDB;

CREATE TABLE destinos_int (
  carac VARCHAR(20)  NOT NULL,
  cargo VARCHAR(10)  NOT NULL DEFAULT '',
  banda VARCHAR(4)   NOT NULL DEFAULT '0',
  ref   VARCHAR(20)  NOT NULL DEFAULT '',
  tipo  VARCHAR(10)  NOT NULL DEFAULT 'I',
  ppcel INT          NOT NULL DEFAULT 0,
  dscr  VARCHAR(100) NOT NULL DEFAULT '',               -- country name
  PRIMARY KEY (carac)
) ENGINE=InnoDB;

CREATE TABLE destinos_esp (
  carac VARCHAR(20)  NOT NULL,
  cargo VARCHAR(10)  NOT NULL DEFAULT '',
  banda VARCHAR(4)   NOT NULL DEFAULT '0',
  tipo  VARCHAR(10)  NOT NULL DEFAULT '',               -- 'C' = cell-phone prefix row
  dscr  VARCHAR(100) NOT NULL DEFAULT '',
  PRIMARY KEY (carac)
) ENGINE=InnoDB;

CREATE TABLE codigos_loc (                              -- read by index: dr[0]..dr[3]; no code writes it
  Localidad VARCHAR(100) NOT NULL DEFAULT '',           -- name not in code (dr[0]); = destinos_nac.ciudad
  Codigo    VARCHAR(10)  NOT NULL,                      -- area code without leading 0
  Tipo      VARCHAR(10)  NOT NULL DEFAULT '',           -- 'CPP'/'MPP' rows are skipped
  Carac     VARCHAR(20)  NOT NULL,                      -- local prefix
  KEY ix_cl_codigo (Codigo)
) ENGINE=InnoDB;

CREATE TABLE bandas (                                   -- positional INSERT, 7 columns
  tbh    VARCHAR(4)  NOT NULL,                          -- = destinos_*.banda
  orden  INT         NOT NULL,
  desde  TIME        NOT NULL,
  hasta  TIME        NOT NULL,
  tipo   CHAR(1)     NOT NULL DEFAULT 'N',              -- N normal / R reducida
  aplica CHAR(1)     NOT NULL DEFAULT 'L',              -- L lun-vie / S sab / D dom+fer
  ref    VARCHAR(4)  NOT NULL DEFAULT '',
  PRIMARY KEY (tbh, orden)
) ENGINE=InnoDB;

CREATE TABLE bandas_tbx (                               -- positional INSERT, 11 columns
  tbh    VARCHAR(4)  NOT NULL,
  orden  INT         NOT NULL,
  desde  TIME        NOT NULL,
  hasta  TIME        NOT NULL,
  tipo   CHAR(1)     NOT NULL DEFAULT 'N',
  aplica CHAR(1)     NOT NULL DEFAULT 'L',
  ref    VARCHAR(4)  NOT NULL DEFAULT '',
  ci     VARCHAR(20) NOT NULL DEFAULT '',
  cp     VARCHAR(20) NOT NULL DEFAULT '',
  xi     VARCHAR(20) NOT NULL DEFAULT '',
  xp     VARCHAR(20) NOT NULL DEFAULT '',
  PRIMARY KEY (tbh, orden)
) ENGINE=InnoDB;

CREATE TABLE prefijos (
  prefijo  VARCHAR(20)  NOT NULL,                       -- '@' = default kind
  tipo     VARCHAR(10)  NOT NULL DEFAULT '',            -- 1st char = kind D/L/N/I/E
  selector VARCHAR(20)  NOT NULL DEFAULT '',
  accion   VARCHAR(20)  NOT NULL DEFAULT '',
  dscr     VARCHAR(100) NOT NULL DEFAULT '',
  PRIMARY KEY (prefijo)
) ENGINE=InnoDB;

CREATE TABLE carriers (
  carrier  VARCHAR(20)  NOT NULL,
  tipo     VARCHAR(10)  NOT NULL DEFAULT '',
  selector VARCHAR(20)  NOT NULL DEFAULT '',
  base     INT          NOT NULL DEFAULT 0,             -- offset added to cargo number
  dscr     VARCHAR(100) NOT NULL DEFAULT '',
  PRIMARY KEY (carrier)
) ENGINE=InnoDB;

CREATE TABLE lineas (
  linea   VARCHAR(10)  NOT NULL,                        -- = calls.trunk_line; '@' = default
  tipo    VARCHAR(10)  NOT NULL DEFAULT '',
  numero  VARCHAR(30)  NOT NULL DEFAULT '',
  carrier VARCHAR(20)  NOT NULL DEFAULT '',
  dscr    VARCHAR(100) NOT NULL DEFAULT '',
  PRIMARY KEY (linea)
) ENGINE=InnoDB;

CREATE TABLE feriados (
  dd     VARCHAR(2)   NOT NULL,                         -- zero-padded day '05'
  mm     VARCHAR(2)   NOT NULL,                         -- zero-padded month '01'
  activo CHAR(1)      NOT NULL DEFAULT '1',
  dscr   VARCHAR(100) NOT NULL DEFAULT '',
  PRIMARY KEY (dd, mm)
) ENGINE=InnoDB;
