USE rt_demo;
-- Demo rows of the call workflow (keys 1100-1199): a second call type with its own
-- activity code; a contract with its own bill code on the copier (equipment 1); a second customer
-- with a standard adjustment and its copier without contract; an item that is serviced at a
-- location; a hold code that technicians may set but not release; the technicians' message
-- addresses; two calls of tech1 (1100 with a material line, 1101 at the second customer with
-- report amounts); and the feature options that the workflow's rights read.

INSERT INTO PRActivityCodes (ActivityCodeID, ActivityCode, Description, Active, ActivityCodeCategoryID) VALUES
    (1100, 'INSTALL', 'Installation labor', 1, 1);
INSERT INTO SCCallTypes (CallTypeID, CallType, Description, Category, ActivityCodeID, SortOrder) VALUES
    (1100, 'INSTALL', 'Installation call', 'Install', 1100, 1);

INSERT INTO SCBillCodes (BillCodeID, BillCode, Description) VALUES (1100, 'CONTRACT', 'Covered by contract');
INSERT INTO SCContractCodes (ContractCodeID, ContractCode) VALUES (1100, 'FSMA');
INSERT INTO SCContracts (ContractID, ContractCodeID, ContractNumber, CustomerID, BillCodeID, StartDate, ExpirationDate, Active) VALUES
    (1100, 1100, 'K1100', 1, 1100, DATE_SUB(CURDATE(), INTERVAL 1 YEAR), DATE_ADD(CURDATE(), INTERVAL 1 YEAR), 1);
INSERT INTO SCContractEquipments (ContractID, EquipmentID) VALUES (1100, 1);

-- A second customer (1100) with its service location (1101) and a standard adjustment: 10 % of
-- material and labor plus 5, between 0 and 100.
INSERT INTO SCAdjustment (AdjustmentID, Description, Type, BaseRate, PercentOfTotal, MinimumFee, MaximumFee, Flags) VALUES
    (1100, 'Service surcharge', 0, 5, 0.1, 0, 100, 3);
INSERT INTO ARCustomers (CustomerID, CustomerNumber, CustomerName, Address, City, State, Zip, Country, Phone1, Email, TermID, TerritoryID, TechnicianID, LocationID, AdjustmentID) VALUES
    (1100, 'C1100', 'Beta Print Shop', '9 Mill Road', 'Springfield', 'IL', '62702', 'USA', '555-0300', 'desk@beta.example', 1, 1, 3, NULL, 1100),
    (1101, 'C1100-01', 'Beta Print Shop - Front desk', '9 Mill Road', 'Springfield', 'IL', '62702', 'USA', '555-0301', NULL, 1, 1, 3, 1100, NULL);

INSERT INTO SCEquipments (EquipmentID, EquipmentNumber, SerialNumber, ItemID, ModelID, CustomerID, LocationID, Location, Address, City, State, Zip, Contact, ContactPhone, TechnicianID, InstallDate, Active, BillCodeID) VALUES
    (1100, 'EQ1100', 'SN1100', 1, 1, 1100, 1101, 'Mail room', '9 Mill Road', 'Springfield', 'IL', '62702', 'Bea Desk', '555-0302', 3, DATE_SUB(CURDATE(), INTERVAL 6 MONTH), 1, 1);

INSERT INTO ICItems (ItemID, Item, Description, Serialized, IsReturnable, StandardQty, Allocated, InventoryCodeID, EquipmentCodeID, CategoryID, ServiceCodeID, UMID, ModelID, ServiceableAsItem) VALUES
    (1100, 'SHRED-S', 'Office shredder', 0, 0, 0, 0, NULL, NULL, 2, 2, 1, NULL, 1);

INSERT INTO SHOnHoldCodes (OnHoldCodeID, OnHoldCode, Description, Active, AllowTechAssign, AllowTechRelease, UseReleaseTimeForResponseCalc) VALUES
    (1100, 'MGR', 'Manager review', 1, 1, 0, 0);

-- Text messages go to the technicians' message addresses (the local SMTP server takes any).
UPDATE SHAgents SET TextMessageAddress = 'tom.sms@demo.example', Email = 'tom@demo.example' WHERE AgentID = 2;
UPDATE SHAgents SET TextMessageAddress = 'tina.sms@demo.example', Email = 'tina@demo.example' WHERE AgentID = 3;

-- Calls of tech1: 1100 pending on the copier with a used toner line (cannot be reassigned),
-- 1101 pending on the second customer's copier.
INSERT INTO SCWorkOrders (WorkOrderID, WorkOrderNumber) VALUES (1100, 'WO2100'), (1101, 'WO2101');
INSERT INTO SCCalls (CallID, CallNumber, WorkOrderID, Date, ReqDate, EstStartDate, CreateDate, LastUpdate, Description, Caller, CustomerID, LocationID, EquipmentID, ItemID, TechnicianID, Status, CallOrder, CallTypeID, PriorityID, ContractID, BillCodeID, AddressStreet, AddressCity, AddressState, AddressZip, AddressCountry) VALUES
    (1100, 'SC2100', 1100, NOW(), DATE_ADD(NOW(), INTERVAL 1 DAY), NULL, NOW(), NOW(), 'Toner smears', 'Ann Office', 1, 2, 1, 1, 2, 'P', 1100, 1, 2, 1100, 1100, '1 Main Street, Floor 2', 'Springfield', 'IL', '62701', 'USA'),
    (1101, 'SC2101', 1101, NOW(), DATE_ADD(NOW(), INTERVAL 2 DAY), NULL, NOW(), NOW(), 'Second copier noisy', 'Bea Desk', 1100, 1101, 1100, 1, 2, 'P', 1101, 1, 2, NULL, 1, '9 Mill Road', 'Springfield', 'IL', '62702', 'USA');
INSERT INTO SCQReports (CallID, ContractID, BillCodeID, TravelAmount, LaborAmount, MaterialAmount) VALUES
    (1100, 1100, 1100, 0, 0, 0),
    (1101, NULL, 1, 10, 100, 50);
INSERT INTO SCQReportMaterials (CallID, DetailID, ItemID, Quantity, UsageStatusID, Description, Price, PriceHome, Discount, Amount, AmountHome, Bill, CreatorID, CreateDate) VALUES
    (1100, 1, 2, 1, 1, 'Toner cartridge X100', 0, 0, 0, 0, 0, 0, 'tech1', NOW());
INSERT INTO SCQReportMaterialBins (CallID, DetailID, ItemID, Quantity, WarehouseID, BinID) VALUES
    (1100, 1, 2, 1, 2, 2);

-- The rights of the workflow's jobs, as the administrator sets them with FeatureConfig.
UPDATE RTFeatureOptions SET Value = '1' WHERE TechnicianID IS NULL AND Name = 'Enabled' AND RTFeatureID IN (
    3,   -- AllowCallCreate
    10,  -- AllowCallReassignment
    12,  -- AllowLocationRemarksEdit
    13,  -- AllowEquipmentReplace
    24,  -- AllowDescriptionEdit
    26,  -- AllowUnknownEquipment
    36,  -- AllowIPAddressEdit
    37,  -- AllowMACAddressEdit
    41,  -- AllowAssists
    52,  -- AllowCallTypeChange
    56); -- SendTextMessages
UPDATE RTFeatureOptions SET Value = 'all' WHERE RTFeatureID = 10 AND TechnicianID IS NULL AND Name = 'TechIDs';
UPDATE RTFeatureOptions SET Value = '1' WHERE RTFeatureID = 41 AND TechnicianID IS NULL AND Name = 'EditAssistants';
UPDATE RTFeatureOptions SET Value = '1' WHERE RTFeatureID = 56 AND TechnicianID IS NULL AND Name = 'MessageTechTriggeringEvent';
-- A hold set while dispatched undispatches the technician before arrival (AdvancedLaborOptions).
UPDATE RTFeatureOptions SET Value = '1' WHERE RTFeatureID = 47 AND TechnicianID IS NULL AND Name = 'UndispatchPreArrival';
