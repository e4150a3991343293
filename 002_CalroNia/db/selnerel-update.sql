-- The update server's database, selnerel-update: what DataMod, App and MainWindow read.

CREATE TABLE IF NOT EXISTS CLIENT (
    PK INT NOT NULL PRIMARY KEY,
    CLIENT_ID VARCHAR(50) NOT NULL,
    WINTAX CHAR(1) NOT NULL DEFAULT 'N',
    ACCOUNT_STATUS CHAR(1) NOT NULL DEFAULT 'N'
);

-- TYPE: 1040, 1040CS, FIDUC or PTNR; app_version is compared with the text of NewVersion.dta.
CREATE TABLE IF NOT EXISTS program_version_update_2016 (
    PK INT NOT NULL PRIMARY KEY,
    TYPE VARCHAR(10) NOT NULL,
    app_version VARCHAR(20) NOT NULL,
    enabled CHAR(1) NOT NULL DEFAULT 'Y'
);

-- download_folder is '' for a file that goes straight into PatchFiles.
CREATE TABLE IF NOT EXISTS program_version_update_files_2016 (
    PK INT NOT NULL PRIMARY KEY,
    program_version_pk INT NOT NULL,
    file_version DECIMAL(10,2) NOT NULL,
    file_name VARCHAR(255) NOT NULL,
    download_folder VARCHAR(255) NOT NULL DEFAULT '',
    link_url VARCHAR(1024) NOT NULL
);

-- The last primary key given out for each table, for NEXTVALUE.
CREATE TABLE IF NOT EXISTS PK_COUNTER (
    TABLE_NAME VARCHAR(64) NOT NULL PRIMARY KEY,
    LAST_VALUE INT NOT NULL
);

DROP FUNCTION IF EXISTS NEXTVALUE;
DELIMITER //
CREATE FUNCTION NEXTVALUE(tableName VARCHAR(64)) RETURNS INT
    MODIFIES SQL DATA
BEGIN
    INSERT INTO PK_COUNTER (TABLE_NAME, LAST_VALUE) VALUES (tableName, 1)
        ON DUPLICATE KEY UPDATE LAST_VALUE = LAST_VALUE + 1;
    RETURN (SELECT LAST_VALUE FROM PK_COUNTER WHERE TABLE_NAME = tableName);
END //
DELIMITER ;
