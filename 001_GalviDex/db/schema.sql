-- GalviDex database (SQLite): sqlite3 wt.db < schema.sql
PRAGMA user_version = 10;

CREATE TABLE Users (Nr INTEGER PRIMARY KEY, Name VARCHAR(50));
CREATE TABLE UserRights (UserNr INT, RightName VARCHAR(50));
CREATE TABLE LangMessages (Nr INT PRIMARY KEY, Text VARCHAR(255));
CREATE TABLE LangCaptions (App VARCHAR(20), Form VARCHAR(50), Control VARCHAR(50), Text VARCHAR(255));

CREATE TABLE ToolLists (Nr INTEGER PRIMARY KEY, RCState INT, Ident VARCHAR(50), GDate DATETIME, GSign VARCHAR(50),
    MDate DATETIME, MSign VARCHAR(50), Descript VARCHAR(100), Who VARCHAR(50), MachineNr INT, NCP VARCHAR(50),
    [Order] VARCHAR(30), MatClassNr INT, MaterialNr INT);
CREATE TABLE ToolList (Nr INTEGER PRIMARY KEY, ToolListNr INT, ToolNr INT, T INT, Revolver INT, Pos INT, D INT, H INT,
    OperatingTime FLOAT, Station INT, Orientation INT, Rem VARCHAR(255));
CREATE TABLE Tools (Nr INT PRIMARY KEY);
CREATE TABLE machines (Nr INT PRIMARY KEY, Name VARCHAR(50), TRelation INT, DisableToolLists BIT DEFAULT 0);
CREATE TABLE MatClasses (Nr INT PRIMARY KEY, DMC VARCHAR(50));
CREATE TABLE Materials (Nr INT PRIMARY KEY, MatClassNr INT, Description VARCHAR(100), Quality VARCHAR(50), Norm VARCHAR(50));

CREATE TABLE ActionTypes (Nr INT PRIMARY KEY);
CREATE TABLE RoleActionAccounts (Nr INTEGER PRIMARY KEY, ActionTypeNr INT);
INSERT INTO LangMessages (Nr, Text) VALUES (186, 'There is no record to reload.');
