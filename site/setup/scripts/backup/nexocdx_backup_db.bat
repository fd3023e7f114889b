REM Backup: dumps database nexosmdr to the file given (%1)
mysqldump -uroot -pYOUR_DB_PASSWORD nexosmdr > %1
