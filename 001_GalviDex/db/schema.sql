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
CREATE TABLE Parts (ID INTEGER PRIMARY KEY, Nr BIGINT, Descript VARCHAR(100), ZMin FLOAT, MID VARCHAR(50), Adapt VARCHAR(50),
    UID VARCHAR(50), UNr INT, Cutter BIT, UMDate DATETIME, USign VARCHAR(50), OwnerNr SMALLINT, MeasurePoint BIT,
    SpinArc FLOAT, SpinDir SMALLINT, NeckDia FLOAT, UseLength FLOAT, InfoLink1 VARCHAR(255), InfoLink2 VARCHAR(255),
    InfoLink3 VARCHAR(255), WearPart BIT, PackageSize SMALLINT, IsUnique BIT, YInfluence FLOAT, ArcInfluenceX SMALLINT,
    ArcInfluenceZ SMALLINT, MasksSubNr SMALLINT, InfoLink VARCHAR(255), UClass INT, GroupID INT, PartPicID INT);
CREATE TABLE PartRevisions (Nr INTEGER PRIMARY KEY, PartID INT);
CREATE TABLE Sites (Nr INT PRIMARY KEY, Name VARCHAR(50));
CREATE TABLE SiteParts (Nr INTEGER PRIMARY KEY, SiteNr INT, PartID INT, Stock SMALLINT, Available SMALLINT, Preferred BIT,
    PSUsed BIT);
CREATE TABLE Accounts (Nr INT PRIMARY KEY, SiteNr INT);
CREATE TABLE Commissions (Nr INT PRIMARY KEY);
CREATE TABLE Actions (Nr INTEGER PRIMARY KEY, ActionTypeNr INT, State INT, PartID INT, AccountNrFrom INT, AccountNrTo INT,
    Value INT, Debit INT, CommissionNr INT);
INSERT INTO LangCaptions (App, Form, Control, Text) VALUES ('WTML', 'MaterialForm', 'btnOK', 'OK'), ('WTML', 'MaterialForm', 'btnEsc', 'Cancel');
