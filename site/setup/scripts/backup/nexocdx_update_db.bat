REM Update: applies the SQL statements of the file given (%1) to database nexosmdr
mysql -uroot -pYOUR_DB_PASSWORD nexosmdr < %1
