-- Tables and stored procedures that the DataAccess library (src/) reads and writes.
-- Batches are separated by GO lines; stubs/SqlServer loads this script at its start.

CREATE TABLE S_HeartEveryDay (
    HeartDay nvarchar(20) NOT NULL PRIMARY KEY,
    HeartContent nvarchar(500) NULL,
    OrderID int NULL
)
GO

CREATE TABLE S_Module (
    ModuleCode nvarchar(20) NOT NULL PRIMARY KEY,
    FileCode nvarchar(50) NULL,
    ModuleName nvarchar(50) NULL
)
GO

CREATE TABLE S_ModuleOperation (
    ModuleCode nvarchar(20) NOT NULL,
    OperationCode nvarchar(20) NOT NULL,
    OperationName nvarchar(50) NULL,
    PRIMARY KEY (ModuleCode, OperationCode)
)
GO

CREATE TABLE S_Notice (
    ID int NOT NULL PRIMARY KEY,
    Content nvarchar(2000) NULL,
    People nvarchar(50) NULL,
    PublishTime datetime NULL
)
GO

INSERT INTO S_Notice (ID, Content, People, PublishTime) VALUES (1, '', '', NULL)
GO

CREATE TABLE S_Permission (
    UserCode nvarchar(20) NOT NULL,
    ModuleCode nvarchar(20) NOT NULL,
    OperationCode nvarchar(20) NOT NULL,
    PRIMARY KEY (UserCode, ModuleCode, OperationCode)
)
GO

CREATE TABLE S_WaitDealwithThing (
    ThingsID int IDENTITY(1,1) PRIMARY KEY,
    Title nvarchar(100) NULL,
    Content nvarchar(2000) NULL,
    AcceptUserCode nvarchar(20) NULL,
    AcceptPeople nvarchar(50) NULL,
    SeenMark bit NOT NULL DEFAULT 0,
    FromUserCode nvarchar(20) NULL,
    FromPeople nvarchar(50) NULL,
    SendTime datetime NULL
)
GO

CREATE TABLE S_WaitThingHandler (
    ThingsID int NOT NULL,
    UserCode nvarchar(20) NOT NULL,
    PRIMARY KEY (ThingsID, UserCode)
)
GO

CREATE TABLE Sys_ProjectType (
    ID int NOT NULL PRIMARY KEY,
    TypeName nvarchar(50) NULL
)
GO

CREATE TABLE Ust_ProjectInfo (
    ProjectID int IDENTITY(1,1) PRIMARY KEY,
    ProjectNumber nvarchar(50) NULL,
    ProjectNumber_Client nvarchar(50) NULL,
    ProjectName nvarchar(100) NULL,
    ProjectTotalMoney decimal(18,2) NULL,
    ClientCompany nvarchar(100) NULL,
    ClientLink nvarchar(100) NULL,
    City nvarchar(50) NULL,
    ContractTime datetime NULL,
    MainSupervise nvarchar(50) NULL,
    AidanceSupervise nvarchar(50) NULL,
    IfInvoiced bit NULL,
    InvoiceNumber nvarchar(50) NULL,
    IfMoneyAccepted bit NULL,
    EncourageDetract decimal(18,2) NULL,
    PayNumber nvarchar(50) NULL,
    Note nvarchar(500) NULL,
    PayrollPrint_Local bit NULL,
    PayrollPrint_Fare bit NULL,
    Budget_IsAudit bit NOT NULL DEFAULT 0,
    Budget_Auditor nvarchar(50) NULL,
    FareWipe_IsAudit bit NOT NULL DEFAULT 0,
    FareWipe_Auditor nvarchar(50) NULL,
    LocalWipe_IsAudit bit NOT NULL DEFAULT 0,
    LocalWipe_Auditor nvarchar(50) NULL
)
GO

CREATE TABLE Ust_ProjectInfo_ChildType (
    ID int NOT NULL,
    ProjectID int NOT NULL,
    OrderID int NULL,
    ProjectType nvarchar(50) NULL,
    SampleNumber int NULL,
    UnitPrice decimal(18,2) NULL,
    ChildMoney decimal(18,2) NULL,
    Note nvarchar(500) NULL,
    PRIMARY KEY (ID, ProjectID)
)
GO

CREATE TABLE Ust_FareWipeInfo (
    WInfoID int IDENTITY(1,1) PRIMARY KEY,
    ProjectID int NULL,
    ProjectNumber nvarchar(50) NULL,
    ProjectName nvarchar(100) NULL,
    TravelCity nvarchar(50) NULL,
    SampleNumber int NULL,
    Leader nvarchar(50) NULL,
    MainSupervise nvarchar(50) NULL,
    AidanceSupervise nvarchar(50) NULL,
    Visitor nvarchar(200) NULL,
    StartDate datetime NULL,
    EndDate datetime NULL,
    DayNumber int NULL,
    IsAudit bit NOT NULL DEFAULT 0
)
GO

CREATE TABLE Ust_FareWipe_LongTraffic (
    ID int NOT NULL,
    WInfoID int NOT NULL,
    OrderID int NULL,
    TravelDate datetime NULL,
    Personnel nvarchar(100) NULL,
    StartPoint nvarchar(50) NULL,
    EndPoint nvarchar(50) NULL,
    ThingPurpose nvarchar(200) NULL,
    Transport nvarchar(50) NULL,
    Number int NULL,
    UnitPrice decimal(18,2) NULL,
    PayMoney decimal(18,2) NULL,
    Note nvarchar(500) NULL,
    PRIMARY KEY (ID, WInfoID)
)
GO

CREATE TABLE Ust_FareWipe_InCity (
    ID int NOT NULL,
    WInfoID int NOT NULL,
    OrderID int NULL,
    TravelDate datetime NULL,
    Personnel nvarchar(100) NULL,
    StartPoint nvarchar(50) NULL,
    EndPoint nvarchar(50) NULL,
    ThingPurpose nvarchar(200) NULL,
    Transport nvarchar(50) NULL,
    PayMoney decimal(18,2) NULL,
    Note nvarchar(500) NULL,
    PRIMARY KEY (ID, WInfoID)
)
GO

CREATE TABLE Ust_FareWipe_Other (
    ID int NOT NULL,
    WInfoID int NOT NULL,
    OrderID int NULL,
    Personnel nvarchar(100) NULL,
    Subject nvarchar(100) NULL,
    Number int NULL,
    UnitPrice decimal(18,2) NULL,
    PayMoney decimal(18,2) NULL,
    Note nvarchar(500) NULL,
    PRIMARY KEY (ID, WInfoID)
)
GO

CREATE TABLE Ust_FareWipe_Operation (
    ID int NOT NULL,
    WInfoID int NOT NULL,
    OrderID int NULL,
    Subject nvarchar(100) NULL,
    UnitPrice decimal(18,2) NULL,
    Number int NULL,
    PayMoney decimal(18,2) NULL,
    Note nvarchar(500) NULL,
    PRIMARY KEY (ID, WInfoID)
)
GO

CREATE TABLE Ust_FareWipe_Payroll (
    ID int NOT NULL,
    WInfoID int NOT NULL,
    OrderID int NULL,
    Name nvarchar(50) NULL,
    SampleNumber int NULL,
    UnitPrice decimal(18,2) NULL,
    BlankOutNumber int NULL,
    RegularNumber int NULL,
    ShouldPay decimal(18,2) NULL,
    DetractTax decimal(18,2) NULL,
    DetractOtherMoney decimal(18,2) NULL,
    EncourageMoney decimal(18,2) NULL,
    ConfirePay decimal(18,2) NULL,
    SignAccept nvarchar(50) NULL,
    Note nvarchar(500) NULL,
    PRIMARY KEY (ID, WInfoID)
)
GO

CREATE TABLE Ust_PayrollWipe (
    ProjectID int NOT NULL,
    OrderID int NOT NULL,
    Name nvarchar(50) NOT NULL,
    FareWipeSumPay decimal(18,2) NOT NULL DEFAULT 0,
    RemoteWipeSumPay decimal(18,2) NOT NULL DEFAULT 0,
    PRIMARY KEY (ProjectID, Name)
)
GO

CREATE TABLE Ust_MonthRep (
    MonthRepID uniqueidentifier NOT NULL PRIMARY KEY,
    StartTime datetime NOT NULL,
    EndTime datetime NOT NULL
)
GO

CREATE TABLE Ust_Month_YGYJ (
    ID int IDENTITY(1,1) PRIMARY KEY,
    MonthRepID uniqueidentifier NOT NULL,
    Employee nvarchar(50) NULL,
    ProjectCount int NULL,
    ProjectMoney decimal(18,2) NULL,
    SuperviseFare decimal(18,2) NULL,
    Note nvarchar(500) NULL
)
GO

-- 差旅野外核查费：按人员汇总项目各报销单工资行的实发金额
CREATE PROCEDURE p_StaFareWipeSumPay
    @ProjectID int
AS
INSERT INTO Ust_PayrollWipe (ProjectID, OrderID, Name, FareWipeSumPay, RemoteWipeSumPay)
SELECT @ProjectID,
       COALESCE((SELECT MAX(OrderID) FROM Ust_PayrollWipe WHERE ProjectID = @ProjectID), 0)
           + ROW_NUMBER() OVER (ORDER BY MIN(f.WInfoID), MIN(p.OrderID)),
       p.Name, 0, 0
FROM Ust_FareWipe_Payroll p INNER JOIN Ust_FareWipeInfo f ON f.WInfoID = p.WInfoID
WHERE f.ProjectID = @ProjectID
  AND p.Name NOT IN (SELECT Name FROM Ust_PayrollWipe WHERE ProjectID = @ProjectID)
GROUP BY p.Name;
UPDATE Ust_PayrollWipe
SET FareWipeSumPay = COALESCE((SELECT SUM(p.ConfirePay)
                               FROM Ust_FareWipe_Payroll p INNER JOIN Ust_FareWipeInfo f ON f.WInfoID = p.WInfoID
                               WHERE f.ProjectID = @ProjectID AND p.Name = Ust_PayrollWipe.Name), 0)
WHERE ProjectID = @ProjectID;
GO

-- 差旅野外核查费——驻外：只计出差城市不是项目所在城市的报销单
CREATE PROCEDURE p_StaRemoteWipeSumPay
    @ProjectID int
AS
INSERT INTO Ust_PayrollWipe (ProjectID, OrderID, Name, FareWipeSumPay, RemoteWipeSumPay)
SELECT @ProjectID,
       COALESCE((SELECT MAX(OrderID) FROM Ust_PayrollWipe WHERE ProjectID = @ProjectID), 0)
           + ROW_NUMBER() OVER (ORDER BY MIN(f.WInfoID), MIN(p.OrderID)),
       p.Name, 0, 0
FROM Ust_FareWipe_Payroll p INNER JOIN Ust_FareWipeInfo f ON f.WInfoID = p.WInfoID
     INNER JOIN Ust_ProjectInfo i ON i.ProjectID = f.ProjectID
WHERE f.ProjectID = @ProjectID AND f.TravelCity <> i.City
  AND p.Name NOT IN (SELECT Name FROM Ust_PayrollWipe WHERE ProjectID = @ProjectID)
GROUP BY p.Name;
UPDATE Ust_PayrollWipe
SET RemoteWipeSumPay = COALESCE((SELECT SUM(p.ConfirePay)
                                 FROM Ust_FareWipe_Payroll p INNER JOIN Ust_FareWipeInfo f ON f.WInfoID = p.WInfoID
                                      INNER JOIN Ust_ProjectInfo i ON i.ProjectID = f.ProjectID
                                 WHERE f.ProjectID = @ProjectID AND f.TravelCity <> i.City AND p.Name = Ust_PayrollWipe.Name), 0)
WHERE ProjectID = @ProjectID;
GO

-- 月工资：结束日期在期间内的报销单，按人员汇总
CREATE PROCEDURE p_QueryMonthPayroll
    @StartTime datetime,
    @EndTime datetime
AS
SELECT p.Name,
       SUM(p.ShouldPay) AS ShouldPay,
       SUM(p.DetractTax) AS DetractTax,
       SUM(p.DetractOtherMoney) AS DetractOtherMoney,
       SUM(p.EncourageMoney) AS EncourageMoney,
       SUM(p.ConfirePay) AS ConfirePay
FROM Ust_FareWipe_Payroll p INNER JOIN Ust_FareWipeInfo f ON f.WInfoID = p.WInfoID
WHERE f.EndDate >= @StartTime AND f.EndDate <= @EndTime
GROUP BY p.Name
ORDER BY p.Name;
GO

-- 月业绩：按主监理统计合同时间在月报期间内的项目
CREATE PROCEDURE p_StaMonthYGYJ
    @MonthRepID uniqueidentifier
AS
DELETE FROM Ust_Month_YGYJ WHERE MonthRepID = @MonthRepID;
INSERT INTO Ust_Month_YGYJ (MonthRepID, Employee, ProjectCount, ProjectMoney, SuperviseFare, Note)
SELECT @MonthRepID, i.MainSupervise, COUNT(*), COALESCE(SUM(i.ProjectTotalMoney), 0), 0, ''
FROM Ust_ProjectInfo i INNER JOIN Ust_MonthRep r ON r.MonthRepID = @MonthRepID
WHERE i.ContractTime >= r.StartTime AND i.ContractTime <= r.EndTime
GROUP BY i.MainSupervise;
GO
