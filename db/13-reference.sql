-- The reference rows the application assumes in the demo company database.
USE rt_demo;

-- Features of the administrator's feature tree (FeatureConfig.aspx): RTFeatureID =
-- Globals.Constants.RTFeatures, Name = the enum member (caption AdminStrings MENU_<NAME>),
-- Category = the tree node (MENU_<CATEGORY>). Features 57-62 (RemoteTech, EquipmentAutomation,
-- PrintActivitiesTimesheet, ShowDetWithRlp, ShowDirections, ShowPosturePic) have options but no
-- page of their own in the tree, so they have no row here.
INSERT INTO RTFeatures (RTFeatureID, Name, Category) VALUES
    (1, 'AllowLaborEdit', 'ServiceCalls'),
    (2, 'PopupOdometers', 'ServiceCalls'),
    (3, 'AllowCallCreate', 'CallCreation'),
    (4, 'ShowCallType', 'CallCreation'),
    (5, 'AllowFieldTransfer', 'InventoryManagement'),
    (6, 'AllowLinkedPartsDelete', 'InventoryManagement'),
    (7, 'AllowLiveMeterForce', 'MeterReadings'),
    (8, 'ShowMeterCredits', 'MeterReadings'),
    (9, 'ShowLastMeter', 'MeterReadings'),
    (10, 'AllowCallReassignment', 'ServiceCalls'),
    (11, 'AllowNonManagerCallSearch', 'ServiceCalls'),
    (12, 'AllowLocationRemarksEdit', 'ServiceCalls'),
    (13, 'AllowEquipmentReplace', 'EquipmentSwapping'),
    (15, 'AllowInventoryRequests', 'InventoryManagement'),
    (16, 'AllowWHTransfers', 'InventoryManagement'),
    (17, 'AllowEquipmentSwap', 'EquipmentSwapping'),
    (18, 'SortCallsByCallOrder', 'ServiceCalls'),
    (19, 'AllowCustomerOnSiteWHTransfers', 'InventoryManagement'),
    (20, 'ShowAvgMonthlyVolumeInfo', 'MeterReadings'),
    (21, 'UseCustomListConfig', 'ListsAndCodes'),
    (22, 'RTAdministrator', 'Administration'),
    (23, 'ShowCallNotes', 'ServiceCalls'),
    (24, 'AllowDescriptionEdit', 'ServiceCalls'),
    (25, 'AllowReceivedTimeEdit', 'ServiceCalls'),
    (26, 'AllowUnknownEquipment', 'CallCreation'),
    (29, 'RequireCompleteSwaps', 'EquipmentSwapping'),
    (30, 'CompletionOptions', 'ServiceCalls'),
    (31, 'EmailSettings', 'Administration'),
    (34, 'AllowUnknownMaterials', 'InventoryManagement'),
    (35, 'ShowItemPrices', 'InventoryManagement'),
    (36, 'AllowIPAddressEdit', 'ServiceCalls'),
    (37, 'AllowMACAddressEdit', 'ServiceCalls'),
    (38, 'ExtendedWarehouseSupport', 'InventoryManagement'),
    (39, 'ExtendedInventorySupport', 'InventoryManagement'),
    (40, 'ShowPMInformation', 'ServiceCalls'),
    (41, 'AllowAssists', 'ServiceCalls'),
    (42, 'AllowTimeEntry', 'Miscellaneous'),
    (44, 'LCOverrides_OnHoldCodes', 'ListsAndCodes'),
    (45, 'LineDescriptionEdit', 'InventoryManagement'),
    (46, 'LineNotesEdit', 'InventoryManagement'),
    (47, 'AdvancedLaborOptions', 'ServiceCalls'),
    (48, 'BypassMeterReadingRequirement', 'MeterReadings'),
    (49, 'AllowGroupView', 'ServiceCalls'),
    (50, 'AllowQuickLabor', 'ServiceCalls'),
    (51, 'LCOverrides_CallTypes', 'ListsAndCodes'),
    (52, 'AllowCallTypeChange', 'ServiceCalls'),
    (53, 'BarcodingSupport', 'Miscellaneous'),
    (54, 'AllowAttachments', 'Miscellaneous'),
    (55, 'EnumerateMissingRights', 'Administration'),
    (56, 'SendTextMessages', 'Miscellaneous');

-- The global option rows (TechnicianID NULL): Enabled for every feature (only the technician
-- interface itself, 57, is on) and each option the pages and the application read.
INSERT INTO RTFeatureOptions (RTFeatureID, TechnicianID, Name, Value) VALUES
    (1, NULL, 'Enabled', '0'),
    (1, NULL, 'OwnLaborOnly', '0'),
    (2, NULL, 'Enabled', '0'),
    (3, NULL, 'Enabled', '0'),
    (4, NULL, 'Enabled', '0'),
    (5, NULL, 'Enabled', '0'),
    (6, NULL, 'Enabled', '0'),
    (7, NULL, 'Enabled', '0'),
    (8, NULL, 'Enabled', '0'),
    (9, NULL, 'Enabled', '0'),
    (10, NULL, 'Enabled', '0'),
    (10, NULL, 'TechIDs', ''),
    (10, NULL, 'AllowOnHoldReassignment', '0'),
    (10, NULL, 'AllowGroupReassignment', '0'),
    (11, NULL, 'Enabled', '0'),
    (12, NULL, 'Enabled', '0'),
    (13, NULL, 'Enabled', '0'),
    (15, NULL, 'Enabled', '0'),
    (16, NULL, 'Enabled', '0'),
    (17, NULL, 'Enabled', '0'),
    (18, NULL, 'Enabled', '0'),
    (18, NULL, 'VisibleCallsLimit', '0'),
    (18, NULL, 'EditableCallsLimit', '0'),
    (18, NULL, 'ShowScheduledSeparately', '0'),
    (18, NULL, 'ShowOnHoldCalls', '1'),
    (18, NULL, 'ShowOnlyReleasableOnHold', '0'),
    (19, NULL, 'Enabled', '0'),
    (20, NULL, 'Enabled', '0'),
    (21, NULL, 'Enabled', '0'),
    (21, NULL, 'Filename', ''),
    (21, NULL, 'UseColors', '0'),
    (22, NULL, 'Enabled', '0'),
    (23, NULL, 'Enabled', '0'),
    (23, NULL, 'Call', '0'),
    (23, NULL, 'CallPrimaryNoteEdit', '0'),
    (23, NULL, 'CallNoteCount', '0'),
    (23, NULL, 'CallAddNotes', '0'),
    (23, NULL, 'CallEditNotes', '0'),
    (23, NULL, 'WorkOrder', '0'),
    (23, NULL, 'WorkOrderPrimaryNoteEdit', '0'),
    (23, NULL, 'WorkOrderNoteCount', '0'),
    (23, NULL, 'WorkOrderAddNotes', '0'),
    (23, NULL, 'WorkOrderEditNotes', '0'),
    (23, NULL, 'Equipment', '0'),
    (23, NULL, 'EquipmentPrimaryNoteEdit', '0'),
    (23, NULL, 'EquipmentNoteCount', '0'),
    (23, NULL, 'EquipmentAddNotes', '0'),
    (23, NULL, 'EquipmentEditNotes', '0'),
    (23, NULL, 'Model', '0'),
    (23, NULL, 'ModelPrimaryNoteEdit', '0'),
    (23, NULL, 'ModelNoteCount', '0'),
    (23, NULL, 'ModelAddNotes', '0'),
    (23, NULL, 'ModelEditNotes', '0'),
    (23, NULL, 'Make', '0'),
    (23, NULL, 'MakePrimaryNoteEdit', '0'),
    (23, NULL, 'MakeNoteCount', '0'),
    (23, NULL, 'MakeAddNotes', '0'),
    (23, NULL, 'MakeEditNotes', '0'),
    (23, NULL, 'Customer', '0'),
    (23, NULL, 'CustomerPrimaryNoteEdit', '0'),
    (23, NULL, 'CustomerNoteCount', '0'),
    (23, NULL, 'CustomerAddNotes', '0'),
    (23, NULL, 'CustomerEditNotes', '0'),
    (23, NULL, 'CallerContact', '0'),
    (23, NULL, 'CallerContactPrimaryNoteEdit', '0'),
    (23, NULL, 'CallerContactNoteCount', '0'),
    (23, NULL, 'CallerContactAddNotes', '0'),
    (23, NULL, 'CallerContactEditNotes', '0'),
    (23, NULL, 'Contract', '0'),
    (23, NULL, 'ContractPrimaryNoteEdit', '0'),
    (23, NULL, 'ContractNoteCount', '0'),
    (23, NULL, 'ContractAddNotes', '0'),
    (23, NULL, 'ContractEditNotes', '0'),
    (23, NULL, 'Technician', '0'),
    (23, NULL, 'TechnicianPrimaryNoteEdit', '0'),
    (23, NULL, 'TechnicianNoteCount', '0'),
    (23, NULL, 'TechnicianAddNotes', '0'),
    (23, NULL, 'TechnicianEditNotes', '0'),
    (24, NULL, 'Enabled', '0'),
    (25, NULL, 'Enabled', '0'),
    (25, NULL, 'AllowForwardDating', '0'),
    (25, NULL, 'MaxHours', '0'),
    (26, NULL, 'Enabled', '0'),
    (29, NULL, 'Enabled', '0'),
    (30, NULL, 'Enabled', '0'),
    (30, NULL, 'AttachmentTemplate', ''),
    (30, NULL, 'SQLProcedure', ''),
    (30, NULL, 'IncludePriceInformation', '0'),
    (30, NULL, 'RequestSignature', ''),
    (30, NULL, 'SaveSummaryAsAttachment', '0'),
    (30, NULL, 'SendSummaryToCustomer', '0'),
    (30, NULL, 'SummaryBccAddresses', ''),
    (30, NULL, 'Subject', ''),
    (30, NULL, 'Body', ''),
    (31, NULL, 'Enabled', '0'),
    (34, NULL, 'Enabled', '0'),
    (35, NULL, 'Enabled', '0'),
    (35, NULL, 'EditPrice', '0'),
    (35, NULL, 'EditDiscount', '0'),
    (35, NULL, 'MaxDiscount', '0'),
    (35, NULL, 'EditBill', '0'),
    (36, NULL, 'Enabled', '0'),
    (37, NULL, 'Enabled', '0'),
    (38, NULL, 'Enabled', '0'),
    (38, NULL, 'AllowCustomerOnSite', '0'),
    (39, NULL, 'Enabled', '0'),
    (39, NULL, 'OverAllocationWarning', ''),
    (39, NULL, 'ShowItemCategory', '0'),
    (39, NULL, 'AllowExpenseItems', '0'),
    (39, NULL, 'AllowNonInventoriedItems', '0'),
    (39, NULL, 'AllowPreOrder', '0'),
    (40, NULL, 'Enabled', '0'),
    (41, NULL, 'Enabled', '0'),
    (41, NULL, 'EditAssistants', '0'),
    (42, NULL, 'Enabled', '0'),
    (42, NULL, 'AssistanceFillingGaps', '0'),
    (42, NULL, 'AllowGapFillSkipping', '0'),
    (42, NULL, 'FillMaxGapLength', '0'),
    (42, NULL, 'FillActivityCode', '4'),
    (44, NULL, 'Enabled', '0'),
    (44, NULL, 'ExtendRTSettable', '0'),
    (44, NULL, 'SettableCodes', ''),
    (44, NULL, 'ExtendRTReleasable', '0'),
    (44, NULL, 'ReleasableCodes', ''),
    (45, NULL, 'Enabled', '0'),
    (46, NULL, 'Enabled', '0'),
    (47, NULL, 'Enabled', '0'),
    (47, NULL, 'UndispatchPreArrival', '0'),
    (47, NULL, 'UndispatchPostCompletion', '0'),
    (47, NULL, 'PartialLaborOption', '0'),
    (47, NULL, 'ReplacementActivityCodeID', '4'),
    (47, NULL, 'ReDispatch', '0'),
    (47, NULL, 'ReArrivalAndDeparture', '0'),
    (48, NULL, 'Enabled', '0'),
    (49, NULL, 'Enabled', '0'),
    (50, NULL, 'Enabled', '0'),
    (50, NULL, 'ActivityCodeCategories', ''),
    (50, NULL, 'NoteTypeID', '1'),
    (51, NULL, 'Enabled', '0'),
    (51, NULL, 'AvailableTypes', ''),
    (52, NULL, 'Enabled', '0'),
    (53, NULL, 'Enabled', '0'),
    (53, NULL, 'ArrivalDepartureScan', '0'),
    (53, NULL, 'AddMaterialScan', '0'),
    (53, NULL, 'BarcodeFormatOptions', ''),
    (53, NULL, 'BarcodeFormats', ''),
    (54, NULL, 'Enabled', '0'),
    (54, NULL, 'CanAdd', '0'),
    (54, NULL, 'ServiceCalls', '0'),
    (54, NULL, 'Customers', '0'),
    (54, NULL, 'Models', '0'),
    (54, NULL, 'Items', '0'),
    (54, NULL, 'Contracts', '0'),
    (54, NULL, 'Equipments', '0'),
    (55, NULL, 'Enabled', '0'),
    (56, NULL, 'Enabled', '0'),
    (56, NULL, 'SendEmailIfNoMessagingDevice', '0'),
    (56, NULL, 'MessageTechTriggeringEvent', '0'),
    (57, NULL, 'Enabled', '1'),
    (58, NULL, 'Enabled', '0'),
    (59, NULL, 'Enabled', '0'),
    (59, NULL, 'SQLProcedure', ''),
    (59, NULL, 'AttachmentTemplate', ''),
    (60, NULL, 'Enabled', '0'),
    (61, NULL, 'Enabled', '0'),
    (62, NULL, 'Enabled', '0');

-- E-mail settings, updated (never inserted) by the e-mail settings page.
INSERT INTO RTCoOptions (Name, Value) VALUES
    ('FromAddress', ''), ('SmtpServer', ''), ('SmtpPort', '25'), ('EnableSSL', '0'),
    ('SmtpUser', ''), ('SmtpPassword', ''), ('SmtpDomain', '');

-- Registry keys: 'Shell', 'Config', 'Config\S/C', 'Config\I/C', 'RemoteTech'. Type 'I' = integer,
-- 'S' = string. The counters (CO, RQ, TO) are created at 1 by the data layer when first used.
INSERT INTO CoRegKeys (KeyID, ParentID, SubKey) VALUES
    (1, 0, 'Shell'), (2, 0, 'Config'), (3, 2, 'S/C'), (4, 2, 'I/C'), (12, 0, 'RemoteTech');

INSERT INTO CoRegValues (KeyID, Name, Type, Value) VALUES
    (1, 'InterruptHours', 'I', '0'),
    (2, 'EnforceStrongPassword', 'I', '0'),
    (3, 'WarnLaborHours', 'I', '0'),
    (3, 'WarnMileage', 'I', '0'),
    (3, 'WarnResponseHours', 'I', '0'),
    (3, 'DelayCodeResponseHours', 'I', '0'),
    (3, 'RequireEquipOnCallsPriorToInvoicing', 'I', '0'),
    (3, 'ShowCallRemarksOnServiceInvoice', 'I', '0'),
    (12, 'UnassignedTech', 'I', '1'),
    (12, 'AutoAssignUnassignedTechToRescheduledCall', 'I', '0');

-- The home currency.
INSERT INTO SHCurrencies (CurrencyID, Currency, CurrencySymbol, MinorUnits, ExchangeRate) VALUES
    (1, 'US Dollar', '$', 2, 1);

-- Call statuses (SCCalls.Status); the call list joins every call with its status row.
INSERT INTO SCCallStatusTypes (TypeID, Type, Description) VALUES
    (1, 'P', 'Pending'), (2, 'S', 'Scheduled'), (3, 'D', 'Dispatched'), (4, 'H', 'On hold'),
    (5, 'CMP', 'Complete'), (6, 'C', 'Closed'), (7, 'OKB', 'OK to invoice'), (8, 'I', 'Invoiced'),
    (9, 'X', 'Cancelled');

-- On-hold codes: 2 WP needs a needed (pre-order) material, 4 BADSYNCH is set by the device
-- synchronisation only.
INSERT INTO SHOnHoldCodes (OnHoldCodeID, OnHoldCode, Description, Active, AllowTechAssign, AllowTechRelease, UseReleaseTimeForResponseCalc) VALUES
    (1, 'CH', 'Customer hold', 1, 1, 1, 0),
    (2, 'WP', 'Waiting for parts', 1, 0, 1, 0),
    (3, 'WAuth', 'Waiting for authorization', 1, 1, 1, 0),
    (4, 'BADSYNCH', 'Unresolved synchronisation data', 1, 0, 0, 0),
    (5, 'PA', 'Pending approval', 1, 1, 1, 0);

INSERT INTO SCUsageStatuses (UsageStatusID, UsageStatus) VALUES
    (1, 'Used'), (2, 'Needed'), (3, 'Pending');

INSERT INTO SHNoteEntities (EntityTypeID, Entity) VALUES
    (1, 'Call'), (2, 'WorkOrder'), (3, 'Equipment'), (4, 'Model'), (5, 'Make'), (6, 'Customer'),
    (7, 'CallerContact'), (8, 'Contract'), (9, 'Technician');

-- Note type 1 receives the previous text of a replaced primary note.
INSERT INTO SHNoteTypes (NoteTypeID, NoteType, Description, IsEditable, IsSelectable, Active, IsEncrypted, PermitAllUsers) VALUES
    (1, 'GENERAL', 'General note', 1, 1, 1, 0, 1);

-- Activity codes 4 (service travel, used by the time-card queries) and 5 (holiday).
INSERT INTO PRActivityCodeCategories (ActivityCodeCategoryID, ActivityCodeCategory, Description, Active, UseInServiceCalls, UseInTimeCardEntry, PaidTime, Billable, WorkTime) VALUES
    (1, 'SERVICE', 'Service work', 1, 1, 1, 1, 1, 1),
    (2, 'TRAVEL', 'Travel', 1, 1, 1, 1, 1, 1),
    (3, 'ABSENCE', 'Paid absence', 1, 0, 1, 1, 0, 0);

INSERT INTO PRActivityCodes (ActivityCodeID, ActivityCode, Description, Active, ActivityCodeCategoryID) VALUES
    (4, 'TRAVEL', 'Service travel', 1, 2),
    (5, 'HOLIDAY', 'Holiday', 1, 3);

INSERT INTO ICStockTypes (StockTypeID, StockType) VALUES
    (1, 'Standard'), (2, 'Defective'), (3, 'Unavailable');

INSERT INTO ICWarehouseTypes (WarehouseTypeID, WarehouseType) VALUES
    (1, 'Company Site'), (2, 'Technician'), (3, 'Fixed Asset');

INSERT INTO ICServiceCodes (ServiceCodeID, Category) VALUES
    (1, 'P'), (2, 'S');

INSERT INTO SHChangeOrderStatuses (ChangeOrderStatusID, ChangeOrderStatus, Description) VALUES
    (1, 'Open', 'Open');

-- The unassigned technician (registry RemoteTech\UnassignedTech = 1): the queue of calls that no
-- technician has yet, kept in the main warehouse.
INSERT INTO ICWarehouses (WarehouseID, Warehouse, Description, BranchID, WarehouseTypeID) VALUES
    (1, 'MAIN', 'Main warehouse', 1, 1);

INSERT INTO ICBins (BinID, Bin, Description, WarehouseID, StockTypeID) VALUES
    (1, 'MAIN', 'Main stock', 1, 1);

INSERT INTO SHAgents (AgentID, AgentNumber, PrefFullName, PrefName, UserID, Active) VALUES
    (1, 'UNASSIGNED', 'Unassigned', 'Unassigned', NULL, 1);

INSERT INTO SCTechnicians (TechnicianID, Active, WarehouseID, BinID) VALUES
    (1, 1, 1, 1);
