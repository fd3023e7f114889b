REM Restore: loads the dump in the file given (%1) back into database nexosmdr
mysql -uroot -pYOUR_DB_PASSWORD nexosmdr < %1
