-- CoSystem: the companies, the users shared by every company and the licence tables.
CREATE DATABASE IF NOT EXISTS CoSystem;
USE CoSystem;

-- One row per company; CompanyID is what the login page sends (lower-cased), DBName its database.
CREATE TABLE CoCompanies (
    CompanyID VARCHAR(50) NOT NULL PRIMARY KEY,
    DBName VARCHAR(64) NOT NULL
);

-- The users. The password is not here: the protected-data store of the data layer holds it.
CREATE TABLE CoUsers (
    UserID VARCHAR(50) NOT NULL PRIMARY KEY,
    Active TINYINT(1) NOT NULL DEFAULT 1,
    RequireLoginPasswordChange TINYINT(1) NULL DEFAULT 0,
    PasswordExpirationDate DATETIME NULL,
    RequireStrongPassword TINYINT(1) NULL DEFAULT 0,
    PasswordAgeLimitDays INT NULL
);

-- Licence settings written by server activation (LicenseManager): '1' customer number,
-- '2' product key, '3' next refresh, '4' licence key, '5' last refresh, '6' licensing URL.
CREATE TABLE RTSysOptions (
    Name VARCHAR(10) NOT NULL PRIMARY KEY,
    Value TEXT NULL
);

-- Licence leases of the users, one per user and licensed feature.
CREATE TABLE RTLeases (
    UserID VARCHAR(50) NOT NULL,
    FeatureID INT NOT NULL,
    IssueTime DATETIME NOT NULL,
    ExpirationTime DATETIME NOT NULL,
    LastUpdate DATETIME NOT NULL,
    UniqueID VARCHAR(100) NOT NULL,
    CompanyID VARCHAR(50) NOT NULL,
    ClientType VARCHAR(10) NOT NULL,
    Active TINYINT(1) NOT NULL,
    RowHash VARCHAR(255) NULL,
    PRIMARY KEY (UserID, FeatureID)
);

-- The creation date of each Co* database, which the licence code's server-info query reads
-- (SQL Server keeps it in master.dbo.sysdatabases.crdate; MariaDB keeps none).
CREATE TABLE CoDatabases (
    name VARCHAR(64) NOT NULL PRIMARY KEY,
    crdate DATETIME NOT NULL
);
INSERT INTO CoDatabases (name, crdate) VALUES ('CoSystem', NOW());
