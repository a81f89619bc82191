-- Tables of the data layer (stubs/DG, stubs/ApplicationCompliance) in the demo company database.
USE rt_demo;

-- DGProtectedData: protected values (user passwords) as salted PBKDF2 hashes, one row per
-- category, key and type; failed checks are counted in ProtectedDataFailures (db/12-company.sql).
CREATE TABLE ProtectedData (
    Category VARCHAR(20) NOT NULL,
    DataKey VARCHAR(100) NOT NULL,
    Type VARCHAR(20) NOT NULL,
    Salt VARCHAR(64) NOT NULL,
    Hash VARCHAR(128) NOT NULL,
    Iterations INT NOT NULL,
    LastUpdate DATETIME NOT NULL,
    PRIMARY KEY (Category, DataKey, Type)
);

-- DG.DB.Utils.Core.GetCounter: the next ID of a table's key column (columns that are not
-- AUTO_INCREMENT). A missing row is created from the column's highest value.
CREATE TABLE CoCounters (
    TableName VARCHAR(100) NOT NULL,
    ColumnName VARCHAR(100) NOT NULL,
    NextValue INT NOT NULL,
    PRIMARY KEY (TableName, ColumnName)
);

-- ApplicationCompliance.ApplicationVersionCheck: the application versions (Major.Minor) this
-- database accepts; no MaxVersion means no upper bound.
CREATE TABLE AppVersions (
    AppName VARCHAR(50) NOT NULL PRIMARY KEY,
    MinVersion VARCHAR(20) NOT NULL,
    MaxVersion VARCHAR(20) NULL
);

INSERT INTO AppVersions (AppName, MinVersion, MaxVersion) VALUES ('RemoteTechServer', '23.0', NULL);
