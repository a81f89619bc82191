-- The company database of the demo company (CoCompanies 'demo' -> rt_demo): every table and
-- column the application reads or writes. Flags are TINYINT(1), quantities, hours and amounts
-- DOUBLE, identifiers signed INT; AUTO_INCREMENT where the application or a procedure needs the
-- new id. Audit columns: CreatorID/UpdatorID (user) and CreateDate/LastUpdate.
CREATE DATABASE IF NOT EXISTS rt_demo;
USE rt_demo;

-- ---------------------------------------------------------------------------------------------
-- Users, registry, protected data
-- ---------------------------------------------------------------------------------------------

-- The shared users, seen from the company database (the sign-in joins them with SHAgents and
-- the password change updates them).
CREATE VIEW CoUsers AS
    SELECT UserID, Active, RequireLoginPasswordChange, PasswordExpirationDate,
           RequireStrongPassword, PasswordAgeLimitDays
    FROM CoSystem.CoUsers;

-- Registry: a key tree (SubKey chains joined by '\' under ParentID 0) and its named values.
CREATE TABLE CoRegKeys (
    KeyID INT NOT NULL PRIMARY KEY,
    ParentID INT NOT NULL DEFAULT 0,
    SubKey VARCHAR(255) NOT NULL,
    UNIQUE KEY (ParentID, SubKey)
);

CREATE TABLE CoRegValues (
    KeyID INT NOT NULL,
    Name VARCHAR(100) NOT NULL,
    Type VARCHAR(2) NOT NULL DEFAULT 'S',
    Value VARCHAR(255) NULL,
    PRIMARY KEY (KeyID, Name)
);

-- Failed password checks per user and context, and the time the user may try again.
CREATE TABLE ProtectedDataFailures (
    Name VARCHAR(50) NOT NULL,
    Context VARCHAR(20) NOT NULL,
    FailCount INT NOT NULL DEFAULT 0,
    EnabledAfter DATETIME NULL,
    PRIMARY KEY (Name, Context)
);

-- ---------------------------------------------------------------------------------------------
-- RemoteTech configuration
-- ---------------------------------------------------------------------------------------------

CREATE TABLE RTFeatures (
    RTFeatureID INT NOT NULL PRIMARY KEY,
    Name VARCHAR(100) NOT NULL,
    Category VARCHAR(50) NOT NULL
);

-- TechnicianID NULL = the global row of an option.
CREATE TABLE RTFeatureOptions (
    RTFeatureID INT NOT NULL,
    TechnicianID INT NULL,
    Name VARCHAR(100) NOT NULL,
    Value VARCHAR(4000) NULL,
    KEY (RTFeatureID, TechnicianID, Name)
);

-- Warehouses (WarehouseID) or single bins (BinID) a technician may transfer to; NULL
-- TechnicianID = every technician.
CREATE TABLE RTFeatureOptions_AllowWHTransfers (
    TechnicianID INT NULL,
    WarehouseID INT NULL,
    BinID INT NULL,
    KEY (TechnicianID)
);

-- Note types shown for each note entity; NoteTypeID NULL = all types.
CREATE TABLE RTFeatureOptions_ShowCallNotes (
    TechnicianID INT NULL,
    EntityTypeID INT NOT NULL,
    NoteTypeID INT NULL,
    KEY (TechnicianID, EntityTypeID)
);

-- Extra warehouses whose bins a technician may use.
CREATE TABLE RTFeatureOptions_TechnicianWarehouses (
    TechnicianID INT NULL,
    WarehouseID INT NOT NULL,
    KEY (TechnicianID)
);

-- E-mail settings (FromAddress, SmtpServer, SmtpPort, EnableSSL, SmtpUser, SmtpPassword, SmtpDomain).
CREATE TABLE RTCoOptions (
    Name VARCHAR(50) NOT NULL PRIMARY KEY,
    Value VARCHAR(255) NULL
);

-- Home and foreign currencies; CurrencyID 1 is the home currency.
CREATE TABLE SHCurrencies (
    CurrencyID INT NOT NULL PRIMARY KEY,
    Currency VARCHAR(50) NOT NULL,
    CurrencySymbol VARCHAR(10) NOT NULL,
    MinorUnits INT NOT NULL DEFAULT 2,
    ExchangeRate DOUBLE NOT NULL DEFAULT 1
);

-- Where attachment files are kept and how large they may be (MaxSize in MB); one row.
CREATE TABLE DBFileSettings (
    MaxSize DOUBLE NOT NULL,
    LocationPath VARCHAR(255) NOT NULL
);

-- Attachment files (stored in NetworkFilePath as <name>_<DBFileID>_0<ext>) and the records they
-- are linked to (DBFileLinkTypeID = RemoteTechObj.LinkTypes, 2 service calls).
CREATE TABLE DBFiles (
    DBFileID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    DBFileTypeID INT NOT NULL DEFAULT 1,
    FileName VARCHAR(255) NOT NULL,
    Description VARCHAR(255) NULL,
    NetworkFilePath VARCHAR(255) NOT NULL,
    MimeHeader VARCHAR(100) NULL,
    FileSize VARCHAR(20) NULL,
    CreatorID VARCHAR(50) NULL,
    CreateDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UpdatorID VARCHAR(50) NULL,
    LastUpdate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE DBFileLinks (
    DBFileLinkID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    DBFileID INT NOT NULL,
    LinkID INT NOT NULL,
    DBFileLinkTypeID INT NOT NULL,
    KEY (LinkID, DBFileLinkTypeID),
    KEY (DBFileID)
);

-- ---------------------------------------------------------------------------------------------
-- Agents, employees, customers
-- ---------------------------------------------------------------------------------------------

CREATE TABLE SHAgents (
    AgentID INT NOT NULL PRIMARY KEY,
    AgentNumber VARCHAR(25) NOT NULL,
    PrefFullName VARCHAR(100) NOT NULL,
    PrefName VARCHAR(50) NOT NULL,
    UserID VARCHAR(50) NULL,
    Active TINYINT(1) NOT NULL DEFAULT 1,
    IsManager TINYINT(1) NULL DEFAULT 0,
    ManagerID INT NULL,
    BranchID INT NOT NULL DEFAULT 1,
    WorkPhone VARCHAR(30) NULL,
    Email VARCHAR(100) NULL,
    TextMessageAddress VARCHAR(100) NULL,
    Remarks VARCHAR(255) NULL,
    NoteID INT NULL,
    NoteFlag INT NOT NULL DEFAULT 0,
    KEY (UserID)
);

CREATE TABLE SCTechnicians (
    TechnicianID INT NOT NULL PRIMARY KEY,
    Active TINYINT(1) NOT NULL DEFAULT 1,
    WarehouseID INT NOT NULL,
    BinID INT NOT NULL,
    TerritoryID INT NULL,
    DeliveryMethodID INT NOT NULL DEFAULT 1
);

CREATE TABLE PREmployees (
    EmployeeID INT NOT NULL PRIMARY KEY,
    DeptID INT NULL,
    PayrollGroupID INT NOT NULL
);

CREATE TABLE ARSalesReps (
    SalesRepID INT NOT NULL PRIMARY KEY,
    Active TINYINT(1) NOT NULL DEFAULT 1
);

-- Customers and their service locations (LocationID = the parent customer of a location).
CREATE TABLE ARCustomers (
    CustomerID INT NOT NULL PRIMARY KEY,
    CustomerNumber VARCHAR(25) NOT NULL,
    CustomerName VARCHAR(100) NOT NULL,
    Address VARCHAR(255) NULL,
    City VARCHAR(50) NULL,
    State VARCHAR(20) NULL,
    Zip VARCHAR(20) NULL,
    Country VARCHAR(50) NULL,
    Phone1 VARCHAR(30) NULL,
    Phone2 VARCHAR(30) NULL,
    Email VARCHAR(100) NULL,
    Website VARCHAR(100) NULL,
    Prospect TINYINT(1) NOT NULL DEFAULT 0,
    Hold TINYINT(1) NOT NULL DEFAULT 0,
    OnHoldCodeID INT NULL,
    TermID INT NOT NULL,
    TerritoryID INT NULL,
    TechnicianID INT NULL,
    LocationID INT NULL,
    CompanyCustomer TINYINT(1) NOT NULL DEFAULT 0,
    OnSiteWarehouseID INT NULL,
    PriceLevelID INT NULL,
    AdjustmentID INT NULL,
    Active TINYINT(1) NOT NULL DEFAULT 1,
    Remarks VARCHAR(255) NULL,
    NoteID INT NULL,
    NoteFlag INT NOT NULL DEFAULT 0,
    KEY (CustomerNumber),
    KEY (LocationID)
);

CREATE TABLE CMContacts (
    ContactID INT NOT NULL PRIMARY KEY,
    Remarks VARCHAR(255) NULL,
    NoteID INT NULL,
    NoteFlag INT NOT NULL DEFAULT 0
);

-- ---------------------------------------------------------------------------------------------
-- Codes shared by the modules
-- ---------------------------------------------------------------------------------------------

CREATE TABLE SHOnHoldCodes (
    OnHoldCodeID INT NOT NULL PRIMARY KEY,
    OnHoldCode VARCHAR(25) NOT NULL,
    Description VARCHAR(100) NOT NULL,
    Active TINYINT(1) NOT NULL DEFAULT 1,
    AllowTechAssign TINYINT(1) NOT NULL DEFAULT 0,
    AllowTechRelease TINYINT(1) NOT NULL DEFAULT 0,
    UseReleaseTimeForResponseCalc TINYINT(1) NOT NULL DEFAULT 0,
    SortOrder INT NOT NULL DEFAULT 0,
    LastUpdate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE SHTerms (
    TermID INT NOT NULL PRIMARY KEY,
    Term VARCHAR(25) NOT NULL
);

CREATE TABLE SHTimeZoneTransitions (
    TimeZoneTransitionID INT NOT NULL PRIMARY KEY,
    StandardMonth INT NOT NULL,
    StandardDayOfWeek INT NOT NULL,
    StandardDay INT NOT NULL,
    StandardHour INT NOT NULL,
    StandardMinute INT NOT NULL,
    DaylightMonth INT NOT NULL,
    DaylightDayOfWeek INT NOT NULL,
    DaylightDay INT NOT NULL,
    DaylightHour INT NOT NULL,
    DaylightMinute INT NOT NULL
);

-- Biases in minutes.
CREATE TABLE SHTimeZoneCodes (
    TimeZoneCodeID INT NOT NULL PRIMARY KEY,
    StandardBias INT NOT NULL DEFAULT 0,
    DaylightBias INT NOT NULL DEFAULT 0,
    UsesDST TINYINT(1) NOT NULL DEFAULT 0,
    TimeZoneTransitionID INT NULL
);

-- Service-hour calendars (SCCalls.ServiceHourCodeID; code 1 prices labor): the business hours of
-- each weekday (DayOfWeek as DAYOFWEEK(): 1 Sunday .. 7 Saturday; IsOpen 0 = closed all day) and
-- holidays (closed, or open with their own hours). Time outside business hours is overtime.
CREATE TABLE SHServiceHourCodes (
    ServiceHourCodeID INT NOT NULL PRIMARY KEY,
    ServiceHourCode VARCHAR(25) NOT NULL,
    Description VARCHAR(100) NOT NULL,
    Active TINYINT(1) NOT NULL DEFAULT 1
);

CREATE TABLE SHServiceHours (
    ServiceHourCodeID INT NOT NULL,
    DayOfWeek INT NOT NULL,
    IsOpen TINYINT(1) NOT NULL DEFAULT 1,
    StartHour TIME NULL,
    EndHour TIME NULL,
    PRIMARY KEY (ServiceHourCodeID, DayOfWeek)
);

CREATE TABLE SHHolidays (
    ServiceHourCodeID INT NOT NULL,
    HolidayDate DATE NOT NULL,
    Description VARCHAR(100) NOT NULL,
    IsOpen TINYINT(1) NOT NULL DEFAULT 0,
    StartHour TIME NULL,
    EndHour TIME NULL,
    PRIMARY KEY (ServiceHourCodeID, HolidayDate)
);

-- The entities notes belong to (Globals.Constants.NoteEntities), for EntityTypeID.
CREATE TABLE SHNoteEntities (
    EntityTypeID INT NOT NULL PRIMARY KEY,
    Entity VARCHAR(25) NOT NULL
);

CREATE TABLE SHNoteTypes (
    NoteTypeID INT NOT NULL PRIMARY KEY,
    NoteType VARCHAR(50) NOT NULL,
    Description VARCHAR(100) NOT NULL,
    IsEditable TINYINT(1) NOT NULL DEFAULT 1,
    IsSelectable TINYINT(1) NOT NULL DEFAULT 1,
    Active TINYINT(1) NOT NULL DEFAULT 1,
    IsEncrypted TINYINT(1) NOT NULL DEFAULT 0,
    PermitAllUsers TINYINT(1) NOT NULL DEFAULT 1,
    PermittedUsers VARCHAR(1000) NULL
);

CREATE TABLE SHAgentUnavailableHistory (
    UnavailableHistoryID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    AgentID INT NOT NULL,
    Description VARCHAR(255) NULL,
    UnavailableFrom DATETIME NOT NULL,
    UnavailableTo DATETIME NOT NULL,
    ActivityCodeID INT NULL,
    UpdatorID VARCHAR(50) NULL,
    LastUpdate DATETIME NULL,
    KEY (AgentID)
);

CREATE TABLE SHChangeOrderTypes (
    ChangeOrderTypeID INT NOT NULL PRIMARY KEY,
    ChangeOrderType VARCHAR(25) NOT NULL,
    Description VARCHAR(100) NOT NULL,
    Active TINYINT(1) NOT NULL DEFAULT 1,
    LastUpdate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE SHChangeOrderStatuses (
    ChangeOrderStatusID INT NOT NULL PRIMARY KEY,
    ChangeOrderStatus VARCHAR(25) NOT NULL,
    Description VARCHAR(100) NOT NULL,
    Active TINYINT(1) NOT NULL DEFAULT 1,
    LastUpdate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

-- ChangeOrderID comes from the table counter, ChangeOrderNumber from the registry counter CO.
CREATE TABLE SHChangeOrders (
    ChangeOrderID INT NOT NULL PRIMARY KEY,
    ChangeOrderNumber VARCHAR(25) NOT NULL,
    Date DATETIME NOT NULL,
    ChangeOrderTypeID INT NULL,
    ChangeOrderStatusID INT NOT NULL,
    CustomerID INT NULL,
    Description VARCHAR(255) NULL,
    Remarks TEXT NULL,
    CreatorID VARCHAR(50) NULL,
    CreateDate DATETIME NULL,
    UpdatorID VARCHAR(50) NULL,
    LastUpdate DATETIME NULL
);

CREATE TABLE SHCOEquipmentMoveDetails (
    EquipmentMoveDetailID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    ChangeOrderID INT NOT NULL,
    DetailID INT NOT NULL,
    EquipmentID INT NOT NULL,
    Status VARCHAR(20) NOT NULL,
    SrcLocationID INT NULL,
    SrcLocationRemarks VARCHAR(255) NULL,
    DestLocationID INT NULL,
    DestLocationRemarks VARCHAR(255) NULL,
    ConjugateLinkedDetailID INT NULL,
    CreatorID VARCHAR(50) NULL,
    CreateDate DATETIME NULL,
    UpdatorID VARCHAR(50) NULL,
    LastUpdate DATETIME NULL,
    KEY (ChangeOrderID)
);

-- ---------------------------------------------------------------------------------------------
-- Service: codes
-- ---------------------------------------------------------------------------------------------

CREATE TABLE SCCallStatusTypes (
    TypeID INT NOT NULL PRIMARY KEY,
    Type CHAR(3) NOT NULL,
    Description VARCHAR(50) NOT NULL,
    UNIQUE KEY (Type)
);

CREATE TABLE SCCallTypes (
    CallTypeID INT NOT NULL PRIMARY KEY,
    CallType VARCHAR(25) NOT NULL,
    Description VARCHAR(100) NOT NULL,
    Category VARCHAR(25) NULL,
    Active TINYINT(1) NOT NULL DEFAULT 1,
    ActivityCodeID INT NOT NULL,
    SortOrder INT NOT NULL DEFAULT 0,
    BypassMeterReadings TINYINT(1) NOT NULL DEFAULT 0,
    LastUpdate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE SCPriorities (
    PriorityID INT NOT NULL PRIMARY KEY,
    Priority VARCHAR(25) NOT NULL,
    Rank INT NOT NULL
);

CREATE TABLE SCDelayCodes (
    DelayCodeID INT NOT NULL PRIMARY KEY,
    DelayCode VARCHAR(25) NOT NULL,
    Description VARCHAR(100) NOT NULL,
    Active TINYINT(1) NOT NULL DEFAULT 1
);

CREATE TABLE SCIncompleteCodes (
    IncompleteCodeID INT NOT NULL PRIMARY KEY,
    IncompleteCode VARCHAR(25) NOT NULL,
    Description VARCHAR(100) NOT NULL,
    Active TINYINT(1) NOT NULL DEFAULT 1,
    OnHoldCodeID INT NULL
);

CREATE TABLE SCInterruptCodes (
    InterruptCodeID INT NOT NULL PRIMARY KEY,
    InterruptCode VARCHAR(25) NOT NULL,
    Description VARCHAR(100) NOT NULL,
    Active TINYINT(1) NOT NULL DEFAULT 1
);

CREATE TABLE SCTerritories (
    TerritoryID INT NOT NULL PRIMARY KEY,
    Territory VARCHAR(25) NOT NULL,
    Description VARCHAR(100) NOT NULL,
    Active TINYINT(1) NOT NULL DEFAULT 1
);

CREATE TABLE SCProblemCodes (
    ProblemCodeID INT NOT NULL PRIMARY KEY,
    ProblemCode VARCHAR(25) NOT NULL,
    Description VARCHAR(100) NOT NULL,
    Active TINYINT(1) NOT NULL DEFAULT 1,
    SortOrder INT NOT NULL DEFAULT 0,
    LastUpdate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE SCRepairCodes (
    RepairCodeID INT NOT NULL PRIMARY KEY,
    RepairCode VARCHAR(25) NOT NULL,
    Description VARCHAR(100) NOT NULL,
    Active TINYINT(1) NOT NULL DEFAULT 1,
    SortOrder INT NOT NULL DEFAULT 0,
    LastUpdate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE SCBillCodes (
    BillCodeID INT NOT NULL PRIMARY KEY,
    BillCode VARCHAR(25) NOT NULL,
    Description VARCHAR(100) NOT NULL,
    Active TINYINT(1) NOT NULL DEFAULT 1,
    PartsCoverageCodeID INT NULL,
    SupplyCoverageCodeID INT NULL
);

CREATE TABLE SCBillingPartsCoverageCodeItemExceptions (
    PartsCoverageCodeID INT NOT NULL,
    ItemID INT NOT NULL,
    IsAllowed TINYINT(1) NOT NULL,
    PRIMARY KEY (PartsCoverageCodeID, ItemID)
);

CREATE TABLE SCBillingPartsCoverageCodeServiceCodeOptions (
    PartsCoverageCodeID INT NOT NULL,
    ServiceCodeID INT NOT NULL,
    IsAllowed TINYINT(1) NOT NULL,
    PRIMARY KEY (PartsCoverageCodeID, ServiceCodeID)
);

CREATE TABLE SCBillingSupplyCoverageCodeItemExceptions (
    SupplyCoverageCodeID INT NOT NULL,
    ItemID INT NOT NULL,
    IsAllowed TINYINT(1) NOT NULL,
    PRIMARY KEY (SupplyCoverageCodeID, ItemID)
);

CREATE TABLE SCBillingSupplyCoverageCodeServiceCodeOptions (
    SupplyCoverageCodeID INT NOT NULL,
    ServiceCodeID INT NOT NULL,
    IsAllowed TINYINT(1) NOT NULL,
    PRIMARY KEY (SupplyCoverageCodeID, ServiceCodeID)
);

CREATE TABLE SCContractCodes (
    ContractCodeID INT NOT NULL PRIMARY KEY,
    ContractCode VARCHAR(25) NOT NULL
);

CREATE TABLE SCContracts (
    ContractID INT NOT NULL PRIMARY KEY,
    ContractCodeID INT NOT NULL,
    ContractNumber VARCHAR(25) NULL,
    CustomerID INT NULL,
    BillCodeID INT NULL,
    StartDate DATETIME NULL,
    ExpirationDate DATETIME NULL,
    Active TINYINT(1) NOT NULL DEFAULT 1,
    RemarksInternal VARCHAR(255) NULL,
    NoteID INT NULL,
    NoteFlag INT NOT NULL DEFAULT 0
);

-- The equipment a contract covers.
CREATE TABLE SCContractEquipments (
    ContractID INT NOT NULL,
    EquipmentID INT NOT NULL,
    PRIMARY KEY (ContractID, EquipmentID),
    KEY (EquipmentID)
);

-- Standard adjustment: Type bit 2 = credit; Flags 1 material, 2 labor, 4 travel.
CREATE TABLE SCAdjustment (
    AdjustmentID INT NOT NULL PRIMARY KEY,
    Description VARCHAR(100) NOT NULL,
    Type INT NOT NULL DEFAULT 0,
    BaseRate DOUBLE NOT NULL DEFAULT 0,
    PercentOfTotal DOUBLE NOT NULL DEFAULT 0,
    MinimumFee DOUBLE NOT NULL DEFAULT 0,
    MaximumFee DOUBLE NOT NULL DEFAULT 0,
    Flags INT NOT NULL DEFAULT 0
);

-- ---------------------------------------------------------------------------------------------
-- Service: equipment, work orders, calls
-- ---------------------------------------------------------------------------------------------

CREATE TABLE SCEquipments (
    EquipmentID INT NOT NULL PRIMARY KEY,
    EquipmentNumber VARCHAR(25) NOT NULL,
    SerialNumber VARCHAR(50) NULL,
    ItemID INT NOT NULL,
    ModelID INT NOT NULL,
    CustomerID INT NOT NULL,
    LocationID INT NULL,
    Location VARCHAR(255) NULL,
    Remarks VARCHAR(255) NULL,
    Address VARCHAR(255) NULL,
    City VARCHAR(50) NULL,
    State VARCHAR(20) NULL,
    Zip VARCHAR(20) NULL,
    Contact VARCHAR(50) NULL,
    ContactPhone VARCHAR(30) NULL,
    OfficeOpen DATETIME NULL,
    OfficeClose DATETIME NULL,
    TechnicianID INT NOT NULL,
    InstallDate DATETIME NULL,
    WarrantyDate DATETIME NULL,
    Active TINYINT(1) NOT NULL DEFAULT 1,
    ParentID INT NULL,
    IsMetered TINYINT(1) NOT NULL DEFAULT 0,
    OnSiteWarehouseID INT NULL,
    BillCodeID INT NULL,
    IPAddress VARCHAR(50) NULL,
    MACAddress VARCHAR(50) NULL,
    NoteID INT NULL,
    NoteFlag INT NOT NULL DEFAULT 0,
    KEY (EquipmentNumber),
    KEY (CustomerID),
    KEY (LocationID)
);

CREATE TABLE SCWorkOrders (
    WorkOrderID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    WorkOrderNumber VARCHAR(25) NOT NULL,
    InvoiceTo VARCHAR(255) NULL,
    InvoiceMethod INT NULL,
    Remarks TEXT NULL,
    NoteID INT NULL,
    NoteFlag INT NOT NULL DEFAULT 0,
    UpdatorID VARCHAR(50) NULL,
    LastUpdate DATETIME NULL
);

-- Status: P pending, S scheduled, D dispatched, H on hold, CMP complete, C closed, OKB ok to
-- invoice, I invoiced, X cancelled (SCCallStatusTypes).
CREATE TABLE SCCalls (
    CallID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    CallNumber VARCHAR(25) NOT NULL,
    WorkOrderID INT NOT NULL,
    Date DATETIME NOT NULL,
    ReqDate DATETIME NULL,
    EstStartDate DATETIME NULL,
    EstDuration INT NULL,
    CloseDate DATETIME NULL,
    CreateDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    CreatorID VARCHAR(50) NULL,
    LastUpdate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UpdatorID VARCHAR(50) NULL,
    Description VARCHAR(255) NULL,
    Caller VARCHAR(50) NULL,
    CallerContactID INT NULL,
    CustomerPO VARCHAR(50) NULL,
    CustomerID INT NOT NULL,
    LocationID INT NOT NULL,
    EquipmentID INT NULL,
    ItemID INT NULL,
    EquipDescription VARCHAR(255) NULL,
    UnknownModelID INT NULL,
    UnknownSerialNumber VARCHAR(50) NULL,
    AutoGenerateEquipOnInvoice TINYINT(1) NULL,
    TechnicianID INT NOT NULL,
    Status CHAR(3) NOT NULL DEFAULT 'P',
    OnHoldCodeID INT NULL,
    OnHoldReleaseDate DATETIME NULL,
    OnHoldReleaserID VARCHAR(50) NULL,
    CallOrder INT NOT NULL DEFAULT 0,
    CallTypeID INT NOT NULL,
    PriorityID INT NOT NULL,
    StartPriorityID INT NULL,
    ContractID INT NULL,
    BillCodeID INT NULL,
    AddressStreet VARCHAR(255) NULL,
    AddressCity VARCHAR(50) NULL,
    AddressState VARCHAR(20) NULL,
    AddressZip VARCHAR(20) NULL,
    AddressCountry VARCHAR(50) NULL,
    Notes TEXT NULL,
    NoteID INT NULL,
    NoteFlag INT NOT NULL DEFAULT 0,
    SendInvoiceToTech INT NULL,
    CheckOutTime DATETIME NULL,
    CheckOutByDevice TINYINT(1) NOT NULL DEFAULT 0,
    RescheduledCallID INT NULL,
    MasterCallID INT NULL,
    BadSynchData VARCHAR(1024) NULL,
    DesiredResponseTime DOUBLE NULL,
    ServiceHourCodeID INT NOT NULL DEFAULT 1,
    CustomerTimeZoneCodeID INT NULL,
    UntilDueLastCalcDate DATETIME NULL,
    ResponseCalcOverrideDate DATETIME NULL,
    KEY (TechnicianID, Status),
    KEY (WorkOrderID)
);

-- The technician's current dispatch (at most one per technician).
CREATE TABLE SCDispatches (
    DispatchID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    TechnicianID INT NOT NULL,
    CallID INT NOT NULL,
    KEY (TechnicianID),
    KEY (CallID)
);

-- Technicians on a call; Assist = 1 for assisting technicians.
CREATE TABLE SCCallTechnicians (
    CallID INT NOT NULL,
    TechnicianID INT NOT NULL,
    Assist TINYINT(1) NOT NULL DEFAULT 0,
    CreatorID VARCHAR(50) NULL,
    CreateDate DATETIME NULL,
    UpdatorID VARCHAR(50) NULL,
    LastUpdate DATETIME NULL,
    PRIMARY KEY (CallID, TechnicianID)
);

-- The event history of a call (EventType = Globals.Constants.CallEventHistoryEntryTypes,
-- SourceApp 2 = RemoteTech), written by SC_CallRecordEventHistory.
CREATE TABLE SCCallEventHistory (
    EventHistoryID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    CallID INT NOT NULL,
    EventType INT NOT NULL,
    SourceApp INT NOT NULL DEFAULT 2,
    AdditionalNote VARCHAR(1024) NULL,
    Status CHAR(3) NULL,
    TechnicianID INT NULL,
    EventDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    KEY (CallID)
);

-- The test fax requests that the dispatch fax service sends; VWTestFaxQueue is where the
-- application puts them.
CREATE TABLE SCFaxQueue (
    FaxQueueID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    FaxNumber VARCHAR(30) NOT NULL,
    FaxType INT NOT NULL,
    CreatorID VARCHAR(50) NULL,
    CreateDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE VIEW VWTestFaxQueue AS
    SELECT FaxQueueID, FaxNumber, FaxType, CreatorID, CreateDate
    FROM SCFaxQueue;

-- ---------------------------------------------------------------------------------------------
-- Service: the open call's report (SCQ*), invoiced (SCR*) and historical (SCH*) reports
-- ---------------------------------------------------------------------------------------------

-- A report row starts with zero totals and response hours, whoever makes it.
CREATE TABLE SCQReports (
    CallID INT NOT NULL PRIMARY KEY,
    ContractID INT NULL,
    BillCodeID INT NULL,
    MeterDate DATETIME NULL,
    MeterReadingDate DATETIME NULL,
    MeterDisplay DOUBLE NULL,
    MeterActual DOUBLE NULL,
    MeterOverride TINYINT(1) NOT NULL DEFAULT 0,
    CopyCredits DOUBLE NOT NULL DEFAULT 0,
    TravelAmount DOUBLE NULL DEFAULT 0,
    LaborAmount DOUBLE NULL DEFAULT 0,
    MaterialAmount DOUBLE NULL DEFAULT 0,
    MiscAmount DOUBLE NULL DEFAULT 0,
    Tax DOUBLE NULL DEFAULT 0,
    ResponseHours DOUBLE NULL DEFAULT 0,
    DelayCodeID INT NULL,
    IncompleteCodeID INT NULL,
    IncompleteDescription VARCHAR(255) NULL,
    CloseDate DATETIME NULL,
    MiscDescription VARCHAR(255) NULL,
    PreventativeMaintenance TINYINT(1) NOT NULL DEFAULT 0,
    UseStandardAdjustment TINYINT(1) NOT NULL DEFAULT 0,
    UpdatorID VARCHAR(50) NULL,
    LastUpdate DATETIME NULL
);

-- ReportLaborID comes from the table counter or the dispatch procedures. Rates and amounts
-- (regular and overtime labor in Amount, travel in TravelAmount) are RT_SCCallCalcReportLabors's.
CREATE TABLE SCQReportLabors (
    ReportLaborID INT NOT NULL PRIMARY KEY,
    CallID INT NOT NULL,
    TechnicianID INT NOT NULL,
    DispatchID INT NULL,
    DispatchDate DATETIME NULL,
    ArrivalDate DATETIME NULL,
    DepartureDate DATETIME NULL,
    BeginOdometer DOUBLE NULL,
    EndOdometer DOUBLE NULL,
    Mileage DOUBLE NULL,
    TravelHours DOUBLE NULL,
    LaborHours DOUBLE NULL,
    OvertimeHours DOUBLE NULL,
    ActualHours DOUBLE NULL,
    InterruptHours DOUBLE NULL,
    LaborRate DOUBLE NULL,
    OvertimeRate DOUBLE NULL,
    TravelRate DOUBLE NULL,
    Amount DOUBLE NULL,
    TravelAmount DOUBLE NULL,
    ActivityCodeID INT NOT NULL,
    RecalcNeeded TINYINT(1) NOT NULL DEFAULT 1,
    Remarks VARCHAR(1024) NULL,
    Notes VARCHAR(1024) NULL,
    Assist TINYINT(1) NOT NULL DEFAULT 0,
    CreatorID VARCHAR(50) NULL,
    CreateDate DATETIME NULL,
    UpdatorID VARCHAR(50) NULL,
    LastUpdate DATETIME NULL,
    KEY (CallID),
    KEY (TechnicianID)
);

CREATE TABLE SCQReportInterrupts (
    ReportLaborID INT NOT NULL,
    DetailID INT NOT NULL,
    InterruptCodeID INT NOT NULL,
    Description VARCHAR(255) NULL,
    Hours DOUBLE NULL,
    CreatorID VARCHAR(50) NULL,
    CreateDate DATETIME NULL,
    UpdatorID VARCHAR(50) NULL,
    LastUpdate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    PRIMARY KEY (ReportLaborID, DetailID)
);

-- Usage of a material line (Globals.Constants.UsageStatusCodes), for UsageStatusID.
CREATE TABLE SCUsageStatuses (
    UsageStatusID INT NOT NULL PRIMARY KEY,
    UsageStatus VARCHAR(25) NOT NULL
);

-- UsageStatusID: 1 used, 2 needed (pre-order), 3 planned/pending.
CREATE TABLE SCQReportMaterials (
    CallID INT NOT NULL,
    DetailID INT NOT NULL,
    ItemID INT NOT NULL,
    Quantity DOUBLE NOT NULL DEFAULT 0,
    SerialNumber VARCHAR(50) NULL,
    UsageStatusID INT NOT NULL DEFAULT 1,
    DeliveryMethodID INT NULL,
    ReqDate DATETIME NULL,
    BackOrdered DOUBLE NULL,
    Description VARCHAR(255) NULL,
    UMID INT NULL,
    UM VARCHAR(4) NULL,
    ConvFactor DOUBLE NULL,
    Stocked INT NULL,
    DeptID INT NULL,
    TaxFlag INT NULL,
    Price DOUBLE NULL,
    PriceHome DOUBLE NULL,
    Discount DOUBLE NULL,
    Amount DOUBLE NULL,
    AmountHome DOUBLE NULL,
    SystemComputedPrice DOUBLE NULL,
    Bill TINYINT(1) NULL,
    MoveOrderDetail TINYINT(1) NOT NULL DEFAULT 0,
    MoveOrderLinkedDetailID INT NULL,
    EquipmentID INT NULL,
    DestLocationRemarks VARCHAR(255) NULL,
    CreatorID VARCHAR(50) NULL,
    CreateDate DATETIME NULL,
    UpdatorID VARCHAR(50) NULL,
    LastUpdate DATETIME NULL,
    PRIMARY KEY (CallID, DetailID)
);

CREATE TABLE SCQReportMaterialBins (
    CallMaterialBinID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    CallID INT NOT NULL,
    DetailID INT NOT NULL,
    ItemID INT NOT NULL,
    Quantity DOUBLE NOT NULL DEFAULT 0,
    WarehouseID INT NULL,
    BinID INT NULL,
    Notes VARCHAR(255) NULL,
    BackOrdered DOUBLE NULL,
    KEY (CallID, DetailID)
);

CREATE TABLE SCQReportMeterReadings (
    SCQMeterReadingID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    CallID INT NOT NULL,
    MeterID INT NOT NULL,
    Display DOUBLE NULL,
    Actual DOUBLE NULL,
    Credits DOUBLE NULL,
    Remarks VARCHAR(255) NULL,
    IsValid TINYINT(1) NOT NULL DEFAULT 1,
    KEY (CallID)
);

CREATE TABLE SCQReportProblemCodes (
    CallID INT NOT NULL,
    ProblemCodeID INT NOT NULL,
    CreatorID VARCHAR(50) NULL,
    CreateDate DATETIME NULL,
    PRIMARY KEY (CallID, ProblemCodeID)
);

CREATE TABLE SCQReportRepairCodes (
    CallID INT NOT NULL,
    RepairCodeID INT NOT NULL,
    CreatorID VARCHAR(50) NULL,
    CreateDate DATETIME NULL,
    PRIMARY KEY (CallID, RepairCodeID)
);

CREATE TABLE SCQReportHolds (
    ReportHoldID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    CallID INT NOT NULL,
    OnHoldCodeID INT NOT NULL,
    SetTime DATETIME NOT NULL,
    SetByUser VARCHAR(50) NULL,
    ReleaseTime DATETIME NULL,
    ReleasedByUser VARCHAR(50) NULL,
    ExcludeFromResponseTime TINYINT(1) NOT NULL DEFAULT 0,
    ExcludeFromResolutionTime TINYINT(1) NOT NULL DEFAULT 0,
    KEY (CallID)
);

CREATE TABLE SCReports (
    ReportID INT NOT NULL PRIMARY KEY,
    CallID INT NOT NULL,
    VoidID INT NULL,
    KEY (CallID)
);

CREATE TABLE SCReportLabors (
    ReportID INT NOT NULL,
    DetailID INT NOT NULL,
    TechnicianID INT NOT NULL,
    DispatchDate DATETIME NULL,
    ArrivalDate DATETIME NULL,
    DepartureDate DATETIME NULL,
    ActivityCodeID INT NOT NULL,
    DeptID INT NULL,
    BeginOdometer DOUBLE NULL,
    EndOdometer DOUBLE NULL,
    PRIMARY KEY (ReportID, DetailID)
);

CREATE TABLE SCReportProblemCodes (
    ReportID INT NOT NULL,
    ProblemCodeID INT NOT NULL,
    PRIMARY KEY (ReportID, ProblemCodeID)
);

CREATE TABLE SCReportRepairCodes (
    ReportID INT NOT NULL,
    RepairCodeID INT NOT NULL,
    PRIMARY KEY (ReportID, RepairCodeID)
);

CREATE TABLE SCHReports (
    ReportID INT NOT NULL PRIMARY KEY,
    CustomerID INT NULL,
    EquipmentID INT NULL,
    Contract VARCHAR(25) NULL,
    BillCode VARCHAR(25) NULL,
    CallDate DATETIME NOT NULL,
    CallNumber VARCHAR(25) NOT NULL,
    CallTypeDescription VARCHAR(100) NULL,
    CallDescription VARCHAR(255) NULL,
    PreventativeMaintenance TINYINT(1) NOT NULL DEFAULT 0,
    Term VARCHAR(25) NULL,
    PONumber VARCHAR(50) NULL,
    DueDate DATETIME NULL,
    MeterDisplay DOUBLE NULL,
    CallNotes TEXT NULL
);

CREATE TABLE SCHReportMaterials (
    ReportID INT NOT NULL,
    DetailID INT NOT NULL,
    ItemID INT NULL,
    Item VARCHAR(50) NULL,
    Quantity DOUBLE NULL,
    SerialNumber VARCHAR(50) NULL,
    Description VARCHAR(255) NULL,
    Price DOUBLE NULL,
    Discount DOUBLE NULL,
    Amount DOUBLE NULL,
    Bill TINYINT(1) NULL,
    SystemComputedPrice DOUBLE NULL,
    PRIMARY KEY (ReportID, DetailID)
);

CREATE TABLE SCHReportLabors (
    ReportID INT NOT NULL,
    DetailID INT NOT NULL,
    DispatchDate DATETIME NULL,
    ArrivalDate DATETIME NULL,
    DepartureDate DATETIME NULL,
    PRIMARY KEY (ReportID, DetailID)
);

CREATE TABLE SCHReportProblemCodes (
    ReportID INT NOT NULL,
    ProblemCode VARCHAR(25) NOT NULL,
    PRIMARY KEY (ReportID, ProblemCode)
);

CREATE TABLE SCHReportRepairCodes (
    ReportID INT NOT NULL,
    RepairCode VARCHAR(25) NOT NULL,
    PRIMARY KEY (ReportID, RepairCode)
);

-- ---------------------------------------------------------------------------------------------
-- Inventory (IC*) and purchasing links (PO*)
-- ---------------------------------------------------------------------------------------------

CREATE TABLE ICUnits (
    ID INT NOT NULL PRIMARY KEY,
    TextID VARCHAR(10) NOT NULL
);

CREATE TABLE ICCategories (
    CategoryID INT NOT NULL PRIMARY KEY,
    Category VARCHAR(50) NOT NULL
);

-- Category: 'P' part, 'S' supply.
CREATE TABLE ICServiceCodes (
    ServiceCodeID INT NOT NULL PRIMARY KEY,
    Category CHAR(1) NOT NULL
);

CREATE TABLE ICMakes (
    MakeID INT NOT NULL PRIMARY KEY,
    Make VARCHAR(50) NOT NULL,
    Description VARCHAR(100) NULL,
    Active TINYINT(1) NOT NULL DEFAULT 1,
    Remarks VARCHAR(255) NULL,
    NoteID INT NULL,
    NoteFlag INT NOT NULL DEFAULT 0
);

CREATE TABLE ICModelCategories (
    ModelCategoryID INT NOT NULL PRIMARY KEY,
    ModelCategory VARCHAR(50) NOT NULL,
    Active TINYINT(1) NOT NULL DEFAULT 1
);

CREATE TABLE ICModels (
    ModelID INT NOT NULL PRIMARY KEY,
    Model VARCHAR(50) NOT NULL,
    Description VARCHAR(100) NULL,
    MakeID INT NOT NULL,
    ModelCategoryID INT NULL,
    IsHost TINYINT(1) NOT NULL DEFAULT 1,
    IsAccessory TINYINT(1) NOT NULL DEFAULT 0,
    IsMetered TINYINT(1) NOT NULL DEFAULT 0,
    Active TINYINT(1) NOT NULL DEFAULT 1,
    Remarks VARCHAR(255) NULL,
    NoteID INT NULL,
    NoteFlag INT NOT NULL DEFAULT 0
);

-- Item type: InventoryCodeID set = inventory, ExpenseCodeID = expense, EquipmentCodeID =
-- non-inventory. ServiceCodeID NULL = not serviceable.
CREATE TABLE ICItems (
    ItemID INT NOT NULL PRIMARY KEY,
    Item VARCHAR(50) NOT NULL,
    Description VARCHAR(255) NULL,
    Serialized TINYINT(1) NOT NULL DEFAULT 0,
    IsReturnable TINYINT(1) NOT NULL DEFAULT 0,
    StandardQty DOUBLE NOT NULL DEFAULT 0,
    Allocated DOUBLE NOT NULL DEFAULT 0,
    PrefMfgNumber VARCHAR(50) NULL,
    InventoryCodeID INT NULL,
    ExpenseCodeID INT NULL,
    EquipmentCodeID INT NULL,
    CategoryID INT NOT NULL,
    ServiceCodeID INT NULL,
    UMID INT NOT NULL,
    BarCode VARCHAR(50) NULL,
    OEMNumber VARCHAR(50) NULL,
    ModelID INT NULL,
    Active TINYINT(1) NOT NULL DEFAULT 1,
    ServiceableAsItem TINYINT(1) NOT NULL DEFAULT 0,
    KEY (Item)
);

-- Price levels of customers (ARCustomers.PriceLevelID) and item prices: a price without a
-- price level is the item's list price; Quantity is the least quantity a price applies from.
CREATE TABLE ICPriceLevels (
    PriceLevelID INT NOT NULL PRIMARY KEY,
    PriceLevel VARCHAR(25) NOT NULL,
    Description VARCHAR(100) NULL
);

CREATE TABLE ICItemPrices (
    ItemPriceID INT NOT NULL PRIMARY KEY,
    ItemID INT NOT NULL,
    PriceLevelID INT NULL,
    Quantity DOUBLE NOT NULL DEFAULT 0,
    Price DOUBLE NOT NULL,
    KEY (ItemID)
);

CREATE TABLE ICItemVendors (
    ItemID INT NOT NULL,
    MfgNumber VARCHAR(50) NOT NULL,
    KEY (ItemID)
);

CREATE TABLE ICItemVendorMfgNumbers (
    ItemID INT NOT NULL,
    MfgNumber VARCHAR(50) NOT NULL,
    KEY (ItemID)
);

CREATE TABLE ICItemRelatedItems (
    ItemID INT NOT NULL,
    RelatedItemID INT NOT NULL,
    PRIMARY KEY (ItemID, RelatedItemID)
);

-- WarehouseType: 'Company Site', 'Technician', 'Fixed Asset'.
CREATE TABLE ICWarehouseTypes (
    WarehouseTypeID INT NOT NULL PRIMARY KEY,
    WarehouseType VARCHAR(50) NOT NULL
);

CREATE TABLE ICWarehouses (
    WarehouseID INT NOT NULL PRIMARY KEY,
    Warehouse VARCHAR(25) NOT NULL,
    Description VARCHAR(100) NOT NULL,
    Address VARCHAR(255) NULL,
    City VARCHAR(50) NULL,
    BranchID INT NULL,
    WarehouseTypeID INT NOT NULL,
    Active TINYINT(1) NOT NULL DEFAULT 1,
    SortOrder INT NOT NULL DEFAULT 0
);

-- StockType: 'Standard', 'Defective', 'Unavailable'.
CREATE TABLE ICStockTypes (
    StockTypeID INT NOT NULL PRIMARY KEY,
    StockType VARCHAR(25) NOT NULL
);

CREATE TABLE ICBins (
    BinID INT NOT NULL PRIMARY KEY,
    Bin VARCHAR(25) NOT NULL,
    Description VARCHAR(100) NOT NULL,
    WarehouseID INT NOT NULL,
    StockTypeID INT NOT NULL,
    Active TINYINT(1) NOT NULL DEFAULT 1,
    SortOrder INT NOT NULL DEFAULT 0,
    KEY (WarehouseID)
);

CREATE TABLE ICItemWarehouses (
    ItemID INT NOT NULL,
    WarehouseID INT NOT NULL,
    StandardQty DOUBLE NOT NULL DEFAULT 0,
    Allocated DOUBLE NOT NULL DEFAULT 0,
    DefectiveQty DOUBLE NOT NULL DEFAULT 0,
    UnavailableQty DOUBLE NOT NULL DEFAULT 0,
    PRIMARY KEY (ItemID, WarehouseID)
);

-- Stock per bin; SerialNumber '' for the rows of non-serialized items.
CREATE TABLE ICInventory (
    LookupID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    ItemID INT NOT NULL,
    WarehouseID INT NOT NULL,
    BinID INT NOT NULL,
    SerialNumber VARCHAR(50) NOT NULL DEFAULT '',
    Quantity DOUBLE NOT NULL DEFAULT 0,
    KEY (ItemID, BinID),
    KEY (BinID)
);

-- Substatus 'A' = allocated.
CREATE TABLE ICSerialNumbers (
    ItemID INT NOT NULL,
    SerialNumber VARCHAR(50) NOT NULL,
    Substatus CHAR(1) NULL,
    PRIMARY KEY (ItemID, SerialNumber)
);

CREATE TABLE ICTransferOrders (
    TOID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    TONumber VARCHAR(25) NOT NULL,
    AgentID INT NULL,
    BranchID INT NOT NULL DEFAULT 1,
    SourceWarehouseID INT NOT NULL,
    DestWarehouseID INT NULL,
    Date DATETIME NOT NULL,
    Description VARCHAR(255) NULL,
    ReqDate DATETIME NULL,
    Remarks VARCHAR(255) NULL,
    RTSourceTechnicianID INT NULL,
    RTDestTechnicianID INT NULL,
    CreatorID VARCHAR(50) NULL,
    CreateDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UpdatorID VARCHAR(50) NULL,
    LastUpdate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE ICTransferOrderDetails (
    TOID INT NOT NULL,
    DetailID INT NOT NULL,
    ItemID INT NOT NULL,
    Quantity DOUBLE NOT NULL DEFAULT 0,
    Transfered DOUBLE NOT NULL DEFAULT 0,
    Canceled DOUBLE NOT NULL DEFAULT 0,
    Picketed DOUBLE NOT NULL DEFAULT 0,
    UM VARCHAR(4) NULL,
    WarehouseID INT NULL,
    BinID INT NULL,
    SourceWarehouseID INT NULL,
    SerialNumber VARCHAR(50) NULL,
    LinkedTransactionNumber VARCHAR(50) NULL,
    CallMaterialBinID INT NULL,
    CreatorID VARCHAR(50) NULL,
    CreateDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UpdatorID VARCHAR(50) NULL,
    LastUpdate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    PRIMARY KEY (TOID, DetailID)
);

-- RequestID comes from the table counter, RequestNumber from the registry counter RQ.
CREATE TABLE ICRequests (
    RequestID INT NOT NULL PRIMARY KEY,
    RequestNumber VARCHAR(25) NOT NULL,
    Date DATETIME NOT NULL,
    Description VARCHAR(255) NULL,
    ReqDate DATETIME NULL,
    Remarks VARCHAR(255) NULL,
    AgentID INT NULL,
    BranchID INT NOT NULL DEFAULT 1,
    NoteFlag INT NOT NULL DEFAULT 0,
    CreatorID VARCHAR(50) NULL,
    CreateDate DATETIME NULL,
    UpdatorID VARCHAR(50) NULL,
    LastUpdate DATETIME NULL
);

CREATE TABLE ICRequestDetails (
    RequestID INT NOT NULL,
    DetailID INT NOT NULL,
    ItemID INT NOT NULL,
    Quantity DOUBLE NOT NULL DEFAULT 0,
    UM VARCHAR(4) NULL,
    WarehouseID INT NULL,
    BinID INT NULL,
    Picketed DOUBLE NOT NULL DEFAULT 0,
    Transfered DOUBLE NOT NULL DEFAULT 0,
    Canceled DOUBLE NOT NULL DEFAULT 0,
    PurchaseOrdered DOUBLE NOT NULL DEFAULT 0,
    TransferOrdered DOUBLE NOT NULL DEFAULT 0,
    CreatorID VARCHAR(50) NULL,
    CreateDate DATETIME NULL,
    UpdatorID VARCHAR(50) NULL,
    LastUpdate DATETIME NULL,
    PRIMARY KEY (RequestID, DetailID)
);

-- A user's pending ad-hoc bin transfer (AdHocID 1 = RemoteTech).
CREATE TABLE ICQTransfers (
    QTransferID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    UserID VARCHAR(50) NOT NULL,
    AdHocID INT NOT NULL
);

CREATE TABLE ICQTransferSources (
    ICQTransferSourceID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    QTransferID INT NOT NULL,
    ItemID INT NOT NULL,
    SerialNumber VARCHAR(50) NULL,
    BinID INT NOT NULL,
    Quantity DOUBLE NOT NULL DEFAULT 0
);

CREATE TABLE ICQTransferDestinations (
    ICQTransferDestinationID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    QTransferID INT NOT NULL,
    ItemID INT NOT NULL,
    SerialNumber VARCHAR(50) NULL,
    BinID INT NOT NULL,
    Quantity DOUBLE NOT NULL DEFAULT 0
);

CREATE TABLE POOrderDetailBins (
    OrderDetailBinID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    LinkedTransactionNumber VARCHAR(50) NULL,
    CallMaterialBinID INT NULL
);

CREATE TABLE POReceiptDetailBins (
    ReceiptDetailBinID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    LinkedTransactionNumber VARCHAR(50) NULL,
    CallMaterialBinID INT NULL
);

-- The bins a technician may use, as the view the data layer reads in place of SQL Server's
-- table-valued function fnRT_GetTechBins(TechnicianID, CallID): rows with CallID NULL are the
-- technician's default bins (own truck bin, active bins of the warehouses configured for the
-- technician in RTFeatureOptions_TechnicianWarehouses, or of the global ones when the
-- technician has none); rows with a CallID are the active bins of the on-site warehouses of
-- that call's customer, location and equipment, for the call's technician and assistants.
CREATE VIEW fnRT_GetTechBins AS
    SELECT t.TechnicianID, CAST(NULL AS INT) AS CallID, t.BinID
    FROM SCTechnicians t
    UNION
    SELECT t.TechnicianID, NULL, b.BinID
    FROM SCTechnicians t
        INNER JOIN RTFeatureOptions_TechnicianWarehouses tw ON tw.TechnicianID = t.TechnicianID
            OR (tw.TechnicianID IS NULL AND NOT EXISTS
                (SELECT 1 FROM RTFeatureOptions_TechnicianWarehouses o WHERE o.TechnicianID = t.TechnicianID))
        INNER JOIN ICBins b ON b.WarehouseID = tw.WarehouseID AND b.Active = 1
    UNION
    SELECT ct.TechnicianID, c.CallID, b.BinID
    FROM SCCalls c
        INNER JOIN (SELECT CallID, TechnicianID FROM SCCalls
                    UNION SELECT CallID, TechnicianID FROM SCCallTechnicians) ct ON ct.CallID = c.CallID
        LEFT JOIN SCEquipments e ON e.EquipmentID = c.EquipmentID
        INNER JOIN ARCustomers cu ON cu.CustomerID IN (c.CustomerID, c.LocationID)
        INNER JOIN ICBins b ON b.WarehouseID IN (cu.OnSiteWarehouseID, e.OnSiteWarehouseID) AND b.Active = 1;

-- ---------------------------------------------------------------------------------------------
-- Meters (MT*)
-- ---------------------------------------------------------------------------------------------

CREATE TABLE MTMeterTypes (
    MeterTypeID INT NOT NULL PRIMARY KEY,
    MeterType VARCHAR(50) NOT NULL
);

CREATE TABLE MTMeters (
    MeterID INT NOT NULL PRIMARY KEY,
    EquipmentID INT NOT NULL,
    Description VARCHAR(100) NOT NULL,
    MeterTypeID INT NOT NULL,
    MeterDigits INT NOT NULL DEFAULT 6,
    SequentialMeter TINYINT(1) NOT NULL DEFAULT 1,
    RequireReading TINYINT(1) NOT NULL DEFAULT 0,
    RequireMeterOnServiceCalls TINYINT(1) NOT NULL DEFAULT 0,
    MostRecentMeterReadingID INT NULL,
    KEY (EquipmentID)
);

CREATE TABLE MTMeterReadings (
    MeterReadingID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    MeterID INT NOT NULL,
    ReadingDate DATETIME NOT NULL,
    Display DOUBLE NOT NULL,
    Actual DOUBLE NOT NULL,
    Source VARCHAR(50) NULL,
    IsValid TINYINT(1) NOT NULL DEFAULT 1,
    KEY (MeterID)
);

-- ---------------------------------------------------------------------------------------------
-- Payroll and time cards (PR*)
-- ---------------------------------------------------------------------------------------------

CREATE TABLE PRActivityCodeCategories (
    ActivityCodeCategoryID INT NOT NULL PRIMARY KEY,
    ActivityCodeCategory VARCHAR(50) NOT NULL,
    Description VARCHAR(100) NOT NULL,
    Active TINYINT(1) NOT NULL DEFAULT 1,
    UseInServiceCalls TINYINT(1) NOT NULL DEFAULT 0,
    UseInTimeCardEntry TINYINT(1) NOT NULL DEFAULT 0,
    PaidTime TINYINT(1) NOT NULL DEFAULT 0,
    Billable TINYINT(1) NOT NULL DEFAULT 0,
    WorkTime TINYINT(1) NOT NULL DEFAULT 0
);

CREATE TABLE PRActivityCodes (
    ActivityCodeID INT NOT NULL PRIMARY KEY,
    ActivityCode VARCHAR(25) NOT NULL,
    Description VARCHAR(100) NOT NULL,
    Active TINYINT(1) NOT NULL DEFAULT 1,
    ActivityCodeCategoryID INT NOT NULL,
    RequireCustomer TINYINT(1) NOT NULL DEFAULT 0,
    RequireSalesRep TINYINT(1) NOT NULL DEFAULT 0,
    RequireDescription TINYINT(1) NOT NULL DEFAULT 0,
    DeptID INT NULL
);

-- Hourly labor rates by activity code (the row with ActivityCodeID NULL for every other code):
-- regular, overtime and travel hours; RT_SCCallCalcReportLabors prices the labor rows with them.
CREATE TABLE SCLaborRates (
    LaborRateID INT NOT NULL PRIMARY KEY,
    ActivityCodeID INT NULL,
    LaborRate DOUBLE NOT NULL DEFAULT 0,
    OvertimeRate DOUBLE NOT NULL DEFAULT 0,
    TravelRate DOUBLE NOT NULL DEFAULT 0,
    UNIQUE KEY (ActivityCodeID)
);

CREATE TABLE PRPayPeriods (
    PayPeriodID INT NOT NULL PRIMARY KEY,
    PayFromDate DATETIME NOT NULL,
    PayToDate DATETIME NOT NULL,
    Active TINYINT(1) NOT NULL DEFAULT 1,
    Description VARCHAR(100) NOT NULL,
    PayrollGroupID INT NOT NULL
);

-- Status 'Open' or 'Submitted'.
CREATE TABLE PRPayPeriodTimecards (
    TimeCardID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    AgentID INT NOT NULL,
    PayPeriodID INT NOT NULL,
    Status VARCHAR(20) NOT NULL DEFAULT 'Open',
    CreatorID VARCHAR(50) NULL,
    CreateDate DATETIME NULL,
    UpdatorID VARCHAR(50) NULL,
    LastUpdate DATETIME NULL,
    KEY (AgentID, PayPeriodID)
);

CREATE TABLE PRTimecardDays (
    DayID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    TimecardID INT NOT NULL,
    Day DATETIME NOT NULL,
    NormalHours DOUBLE NOT NULL DEFAULT 0,
    NonPayHours DOUBLE NOT NULL DEFAULT 0,
    Gaps INT NOT NULL DEFAULT 0,
    Conflicts INT NOT NULL DEFAULT 0,
    UNIQUE KEY (TimecardID, Day)
);

CREATE TABLE PRTimeCardTempEntries (
    TempEntryID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    TimeCardID INT NOT NULL,
    Day DATETIME NOT NULL,
    TimeIn DATETIME NOT NULL,
    TimeOut DATETIME NOT NULL,
    ActivityCodeID INT NOT NULL,
    DeptID INT NULL,
    CustomerID INT NULL,
    SalesRepID INT NULL,
    Description VARCHAR(255) NULL,
    BeginOdometer DOUBLE NULL,
    EndOdometer DOUBLE NULL,
    KEY (TimeCardID, Day)
);

-- Submitted entries; Source is the composite id of the origin (e.g. '0-17-TC').
CREATE TABLE PRTimeCards (
    TimeCardEntryID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    EmployeeID INT NOT NULL,
    TimeIn DATETIME NOT NULL,
    TimeOut DATETIME NOT NULL,
    Batch VARCHAR(20) NOT NULL DEFAULT '',
    ActivityCodeID INT NOT NULL,
    DeptID INT NULL,
    PayPeriodTimecardID INT NOT NULL,
    Source VARCHAR(50) NULL,
    Description VARCHAR(255) NULL,
    CustomerID INT NULL,
    SalesRepID INT NULL,
    BeginOdometer DOUBLE NULL,
    EndOdometer DOUBLE NULL,
    CreatorID VARCHAR(50) NULL,
    CreateDate DATETIME NULL,
    UpdatorID VARCHAR(50) NULL,
    LastUpdate DATETIME NULL,
    KEY (PayPeriodTimecardID)
);

-- ---------------------------------------------------------------------------------------------
-- Notes: for each entity a primary note (<P>Notes, linked from the entity's NoteID) and its
-- history/details (<P>NoteDetails, TypeID -> SHNoteTypes; type 1 keeps a replaced primary note).
-- ---------------------------------------------------------------------------------------------

CREATE TABLE SCCallNotes (
    NoteID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Note TEXT NULL,
    CreatorID VARCHAR(50) NULL,
    CreateDate DATETIME NULL,
    UpdatorID VARCHAR(50) NULL,
    LastUpdate DATETIME NULL
);

CREATE TABLE SCCallNoteDetails (
    NoteDetailID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    NoteID INT NOT NULL,
    Note TEXT NULL,
    TypeID INT NOT NULL,
    CreatorID VARCHAR(50) NULL,
    CreateDate DATETIME NULL,
    UpdatorID VARCHAR(50) NULL,
    LastUpdate DATETIME NULL,
    KEY (NoteID)
);

CREATE TABLE SCWorkOrderNotes (
    NoteID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Note TEXT NULL,
    CreatorID VARCHAR(50) NULL,
    CreateDate DATETIME NULL,
    UpdatorID VARCHAR(50) NULL,
    LastUpdate DATETIME NULL
);

CREATE TABLE SCWorkOrderNoteDetails (
    NoteDetailID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    NoteID INT NOT NULL,
    Note TEXT NULL,
    TypeID INT NOT NULL,
    CreatorID VARCHAR(50) NULL,
    CreateDate DATETIME NULL,
    UpdatorID VARCHAR(50) NULL,
    LastUpdate DATETIME NULL,
    KEY (NoteID)
);

CREATE TABLE SCEquipmentNotes (
    NoteID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Note TEXT NULL,
    CreatorID VARCHAR(50) NULL,
    CreateDate DATETIME NULL,
    UpdatorID VARCHAR(50) NULL,
    LastUpdate DATETIME NULL
);

CREATE TABLE SCEquipmentNoteDetails (
    NoteDetailID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    NoteID INT NOT NULL,
    Note TEXT NULL,
    TypeID INT NOT NULL,
    CreatorID VARCHAR(50) NULL,
    CreateDate DATETIME NULL,
    UpdatorID VARCHAR(50) NULL,
    LastUpdate DATETIME NULL,
    KEY (NoteID)
);

CREATE TABLE ICModelNotes (
    NoteID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Note TEXT NULL,
    CreatorID VARCHAR(50) NULL,
    CreateDate DATETIME NULL,
    UpdatorID VARCHAR(50) NULL,
    LastUpdate DATETIME NULL
);

CREATE TABLE ICModelNoteDetails (
    NoteDetailID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    NoteID INT NOT NULL,
    Note TEXT NULL,
    TypeID INT NOT NULL,
    CreatorID VARCHAR(50) NULL,
    CreateDate DATETIME NULL,
    UpdatorID VARCHAR(50) NULL,
    LastUpdate DATETIME NULL,
    KEY (NoteID)
);

CREATE TABLE ICMakeNotes (
    NoteID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Note TEXT NULL,
    CreatorID VARCHAR(50) NULL,
    CreateDate DATETIME NULL,
    UpdatorID VARCHAR(50) NULL,
    LastUpdate DATETIME NULL
);

CREATE TABLE ICMakeNoteDetails (
    NoteDetailID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    NoteID INT NOT NULL,
    Note TEXT NULL,
    TypeID INT NOT NULL,
    CreatorID VARCHAR(50) NULL,
    CreateDate DATETIME NULL,
    UpdatorID VARCHAR(50) NULL,
    LastUpdate DATETIME NULL,
    KEY (NoteID)
);

CREATE TABLE ARCustomerNotes (
    NoteID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Note TEXT NULL,
    CreatorID VARCHAR(50) NULL,
    CreateDate DATETIME NULL,
    UpdatorID VARCHAR(50) NULL,
    LastUpdate DATETIME NULL
);

CREATE TABLE ARCustomerNoteDetails (
    NoteDetailID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    NoteID INT NOT NULL,
    Note TEXT NULL,
    TypeID INT NOT NULL,
    CreatorID VARCHAR(50) NULL,
    CreateDate DATETIME NULL,
    UpdatorID VARCHAR(50) NULL,
    LastUpdate DATETIME NULL,
    KEY (NoteID)
);

CREATE TABLE CMContactNotes (
    NoteID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Note TEXT NULL,
    CreatorID VARCHAR(50) NULL,
    CreateDate DATETIME NULL,
    UpdatorID VARCHAR(50) NULL,
    LastUpdate DATETIME NULL
);

CREATE TABLE CMContactNoteDetails (
    NoteDetailID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    NoteID INT NOT NULL,
    Note TEXT NULL,
    TypeID INT NOT NULL,
    CreatorID VARCHAR(50) NULL,
    CreateDate DATETIME NULL,
    UpdatorID VARCHAR(50) NULL,
    LastUpdate DATETIME NULL,
    KEY (NoteID)
);

CREATE TABLE SCContractNotes (
    NoteID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Note TEXT NULL,
    CreatorID VARCHAR(50) NULL,
    CreateDate DATETIME NULL,
    UpdatorID VARCHAR(50) NULL,
    LastUpdate DATETIME NULL
);

CREATE TABLE SCContractNoteDetails (
    NoteDetailID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    NoteID INT NOT NULL,
    Note TEXT NULL,
    TypeID INT NOT NULL,
    CreatorID VARCHAR(50) NULL,
    CreateDate DATETIME NULL,
    UpdatorID VARCHAR(50) NULL,
    LastUpdate DATETIME NULL,
    KEY (NoteID)
);

CREATE TABLE SHAgentNotes (
    NoteID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Note TEXT NULL,
    CreatorID VARCHAR(50) NULL,
    CreateDate DATETIME NULL,
    UpdatorID VARCHAR(50) NULL,
    LastUpdate DATETIME NULL
);

CREATE TABLE SHAgentNoteDetails (
    NoteDetailID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    NoteID INT NOT NULL,
    Note TEXT NULL,
    TypeID INT NOT NULL,
    CreatorID VARCHAR(50) NULL,
    CreateDate DATETIME NULL,
    UpdatorID VARCHAR(50) NULL,
    LastUpdate DATETIME NULL,
    KEY (NoteID)
);
