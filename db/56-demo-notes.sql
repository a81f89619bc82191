-- Demo rows of the notes, look-up, change-order, invoice-request and test-fax jobs (keys
-- 1600-1699): note types and notes on the entities of call 1 (with a caller contact and a
-- contract on it), company stock and a second location of customer 1 with equipment, change-order
-- types, statuses and a change order with one equipment move, invoice requests of tech1's calls in
-- each state, and the options these pages read.
USE rt_demo;

-- Note types: 1600 selectable, 1601 written by the office only (not selectable, not editable),
-- 1602 encrypted for tech2 only, 1603 encrypted for tech1 and tech2. PermittedUsers is stored
-- encrypted (WebApp.Crypt NoteTypeEncryptor), as is the text of encrypted notes (keyed on their
-- creator).
INSERT INTO SHNoteTypes (NoteTypeID, NoteType, Description, IsEditable, IsSelectable, Active, IsEncrypted, PermitAllUsers, PermittedUsers) VALUES
    (1600, 'CALLBACK', 'Call the customer back', 1, 1, 1, 0, 1, NULL),
    (1601, 'OFFICE', 'Written by the office', 0, 0, 1, 0, 1, NULL),
    (1602, 'BILLING', 'Billing dispute (tech2 only)', 1, 1, 1, 1, 0, 'IAluWJlgJKqOluvl+YdCkkynQtUxhy/sc2n00T3hU+4='),
    (1603, 'ACCESS', 'Site access codes', 1, 1, 1, 1, 0, 'Abkmf8A9N0Z5ZidmeNQykVGOBD7tVNYkSLCID4U9FJk=');

-- Every entity shows every active type that is not encrypted (global rows, NoteTypeID NULL).
INSERT INTO RTFeatureOptions_ShowCallNotes (TechnicianID, EntityTypeID, NoteTypeID) VALUES
    (NULL, 1, NULL), (NULL, 2, NULL), (NULL, 3, NULL), (NULL, 4, NULL), (NULL, 5, NULL),
    (NULL, 6, NULL), (NULL, 7, NULL), (NULL, 8, NULL), (NULL, 9, NULL);

-- The caller contact and the contract of call 1.
INSERT INTO CMContacts (ContactID, Remarks) VALUES (1600, NULL);
INSERT INTO SCContractCodes (ContractCodeID, ContractCode) VALUES (1600, 'FULL');
INSERT INTO SCContracts (ContractID, ContractCodeID, RemarksInternal) VALUES (1600, 1600, NULL);
UPDATE SCCalls SET CallerContactID = 1600, ContractID = 1600 WHERE CallID = 1;

-- Primary notes of call 1, its work order, the copier (equipment 1), the location 2, the caller
-- contact and the contract.
INSERT INTO SCCallNotes (NoteID, Note, CreatorID, CreateDate, UpdatorID, LastUpdate) VALUES
    (1600, 'Customer asks for a call 30 minutes before arrival.', 'dispatch', DATE_SUB(NOW(), INTERVAL 2 DAY), 'dispatch', DATE_SUB(NOW(), INTERVAL 2 DAY));
UPDATE SCCalls SET NoteID = 1600, NoteFlag = 1 WHERE CallID = 1;
INSERT INTO SCWorkOrderNotes (NoteID, Note, CreatorID, CreateDate, UpdatorID, LastUpdate) VALUES
    (1600, 'Bill labour to the service contract.', 'dispatch', DATE_SUB(NOW(), INTERVAL 2 DAY), 'dispatch', DATE_SUB(NOW(), INTERVAL 2 DAY));
UPDATE SCWorkOrders SET NoteID = 1600, NoteFlag = 1, Remarks = 'PO pending from the customer.' WHERE WorkOrderID = 1;
INSERT INTO SCEquipmentNotes (NoteID, Note, CreatorID, CreateDate, UpdatorID, LastUpdate) VALUES
    (1600, 'Tray 2 guide replaced last year.', 'tech1', DATE_SUB(NOW(), INTERVAL 30 DAY), 'tech1', DATE_SUB(NOW(), INTERVAL 30 DAY));
UPDATE SCEquipments SET NoteID = 1600, NoteFlag = 1, Remarks = 'Tray 2 guide replaced last year.' WHERE EquipmentID = 1;
INSERT INTO ARCustomerNotes (NoteID, Note, CreatorID, CreateDate, UpdatorID, LastUpdate) VALUES
    (1600, 'Reception on floor 2 signs the service report.', 'dispatch', DATE_SUB(NOW(), INTERVAL 60 DAY), 'dispatch', DATE_SUB(NOW(), INTERVAL 60 DAY));
UPDATE ARCustomers SET NoteID = 1600, NoteFlag = 1, Remarks = 'Reception on floor 2 signs the service report.' WHERE CustomerID = 2;
INSERT INTO CMContactNotes (NoteID, Note, CreatorID, CreateDate, UpdatorID, LastUpdate) VALUES
    (1600, 'Ann prefers e-mail.', 'dispatch', DATE_SUB(NOW(), INTERVAL 10 DAY), 'dispatch', DATE_SUB(NOW(), INTERVAL 10 DAY));
UPDATE CMContacts SET NoteID = 1600, NoteFlag = 1, Remarks = 'Ann prefers e-mail.' WHERE ContactID = 1600;
INSERT INTO SCContractNotes (NoteID, Note, CreatorID, CreateDate, UpdatorID, LastUpdate) VALUES
    (1600, 'Toner included, paper excluded.', 'dispatch', DATE_SUB(NOW(), INTERVAL 90 DAY), 'dispatch', DATE_SUB(NOW(), INTERVAL 90 DAY));
UPDATE SCContracts SET NoteID = 1600, NoteFlag = 1, RemarksInternal = 'Toner included, paper excluded.' WHERE ContractID = 1600;

-- Note details of call 1: general, callback, an office note (not editable), tech2's encrypted
-- billing note (hidden from tech1) and tech1's encrypted access note; one on the copier.
INSERT INTO SCCallNoteDetails (NoteDetailID, NoteID, Note, TypeID, CreatorID, CreateDate, UpdatorID, LastUpdate) VALUES
    (1600, 1600, 'Paper jams began after the toner change.', 1, 'dispatch', DATE_SUB(NOW(), INTERVAL 5 HOUR), 'dispatch', DATE_SUB(NOW(), INTERVAL 5 HOUR)),
    (1601, 1600, 'Call Ann on 555-0202 when done.', 1600, 'dispatch', DATE_SUB(NOW(), INTERVAL 4 HOUR), 'dispatch', DATE_SUB(NOW(), INTERVAL 4 HOUR)),
    (1602, 1600, 'Customer approved up to 2 hours labour.', 1601, 'office', DATE_SUB(NOW(), INTERVAL 3 HOUR), 'office', DATE_SUB(NOW(), INTERVAL 3 HOUR)),
    (1603, 1600, 'GFGMRPnVX3FTLhJ1sRNDdhjCn7W5fS0ZIukbftnsRZtj/QqvI+r8LCQ+3qG/MyEk1Y34UO4auwpW4N9v/iddYj+xTqyQ9Pgn0P+c+mJRTxk=', 1602, 'tech2', DATE_SUB(NOW(), INTERVAL 2 HOUR), 'tech2', DATE_SUB(NOW(), INTERVAL 2 HOUR)),
    (1604, 1600, '+U84G0k0wuun6yfgG3sT4jkVkcAOFMJcc+1sEgR6HZL/GGVFOjPY3fNQ9sBMBFRnEZCm+JcrA9mjxDM6lNl8sQ==', 1603, 'tech1', DATE_SUB(NOW(), INTERVAL 1 HOUR), 'tech1', DATE_SUB(NOW(), INTERVAL 1 HOUR));
INSERT INTO SCEquipmentNoteDetails (NoteDetailID, NoteID, Note, TypeID, CreatorID, CreateDate, UpdatorID, LastUpdate) VALUES
    (1600, 1600, 'Feed rollers worn, order ROLLER-X at next visit.', 1, 'tech1', DATE_SUB(NOW(), INTERVAL 30 DAY), 'tech1', DATE_SUB(NOW(), INTERVAL 30 DAY));

-- Company stock (1600) and a third floor of customer 1 (1601); customer 1 is its own location.
INSERT INTO ARCustomers (CustomerID, CustomerNumber, CustomerName, Address, City, State, Zip, Country, Phone1, TermID, TerritoryID, TechnicianID, LocationID, CompanyCustomer) VALUES
    (1600, 'STOCK', 'Demo Service Co. - stock', '9 Depot Road', 'Springfield', 'IL', '62702', 'USA', '555-0900', 1, 1, NULL, NULL, 1),
    (1601, 'C0001-02', 'Acme Offices - Floor 3', '1 Main Street, Floor 3', 'Springfield', 'IL', '62701', 'USA', '555-0203', 1, 1, 2, 1, 0);

-- A loaner copier C2 in tech2's truck (company stock, serialized, unmetered: equipment to exchange),
-- a printer and a fax at customer 1 (the fax is on change order 1600).
INSERT INTO ICModels (ModelID, Model, Description, MakeID, ModelCategoryID, IsHost, IsMetered) VALUES
    (1600, 'C2', 'Loaner copier C2', 1, 1, 1, 0);
INSERT INTO ICItems (ItemID, Item, Description, Serialized, IsReturnable, StandardQty, Allocated, InventoryCodeID, EquipmentCodeID, CategoryID, ServiceCodeID, UMID, ModelID, ServiceableAsItem) VALUES
    (1600, 'LOANER-C2', 'Loaner copier C2', 1, 0, 1, 0, 1, 1, 1, 2, 1, 1600, 0);
INSERT INTO ICItemWarehouses (ItemID, WarehouseID, StandardQty) VALUES (1600, 3, 1);
INSERT INTO ICInventory (ItemID, WarehouseID, BinID, SerialNumber, Quantity) VALUES (1600, 3, 3, 'SN1600', 1);
INSERT INTO ICSerialNumbers (ItemID, SerialNumber, Substatus) VALUES (1600, 'SN1600', 'I');
INSERT INTO SCEquipments (EquipmentID, EquipmentNumber, SerialNumber, ItemID, ModelID, CustomerID, LocationID, Location, Address, City, State, Zip, Contact, ContactPhone, TechnicianID, InstallDate, Active, BillCodeID) VALUES
    (1600, 'EQ1600', 'SN1600', 1600, 1600, 1600, 1600, 'Truck TRUCK2', '9 Depot Road', 'Springfield', 'IL', '62702', NULL, NULL, 3, NULL, 1, 1),
    (1601, 'EQ1601', 'SN1601', 1, 1, 1, 1, 'Front desk', '1 Main Street', 'Springfield', 'IL', '62701', 'Bob Front', '555-0200', 2, DATE_SUB(CURDATE(), INTERVAL 2 YEAR), 1, 1),
    (1602, 'EQ1602', 'SN1602', 1, 1, 1, 1, 'Mail room', '1 Main Street', 'Springfield', 'IL', '62701', 'Bob Front', '555-0200', 2, DATE_SUB(CURDATE(), INTERVAL 2 YEAR), 1, 1);

-- Change-order types (1 = equipment move, which goes on to its moves; 1601 inactive) and
-- statuses; change order 1600 moves the fax EQ1602 from customer 1 to floor 3.
INSERT INTO SHChangeOrderTypes (ChangeOrderTypeID, ChangeOrderType, Description, Active) VALUES
    (1, 'EQMOVE', 'Equipment move', 1),
    (1600, 'CONTACT', 'Contact change', 1),
    (1601, 'BILLING', 'Billing change (retired)', 0);
INSERT INTO SHChangeOrderStatuses (ChangeOrderStatusID, ChangeOrderStatus, Description) VALUES
    (1600, 'Closed', 'Closed');
INSERT INTO SHChangeOrders (ChangeOrderID, ChangeOrderNumber, Date, ChangeOrderTypeID, ChangeOrderStatusID, CustomerID, Description, Remarks, CreatorID, CreateDate, UpdatorID, LastUpdate) VALUES
    (1600, 'CO1600', NOW(), 1, 1, 1, 'Move the fax to floor 3', NULL, 'tech1', NOW(), 'tech1', NOW());
INSERT INTO SHCOEquipmentMoveDetails (EquipmentMoveDetailID, ChangeOrderID, DetailID, EquipmentID, Status, SrcLocationID, SrcLocationRemarks, DestLocationID, DestLocationRemarks, CreatorID, CreateDate, UpdatorID, LastUpdate) VALUES
    (1600, 1600, 1, 1602, 'Pending', 1, 'Mail room', 1601, 'Next to the printer', 'tech1', NOW(), 'tech1', NOW());

-- Invoice requests of tech1's calls: call 1 pending by e-mail, call 2 failed by fax, call 3
-- sent by e-mail.
UPDATE SCWorkOrders SET InvoiceMethod = 2, InvoiceTo = 'office@acme.example' WHERE WorkOrderID = 1;
UPDATE SCWorkOrders SET InvoiceMethod = 3, InvoiceTo = '(555) 020-0299' WHERE WorkOrderID = 2;
UPDATE SCWorkOrders SET InvoiceMethod = 2, InvoiceTo = 'bob@acme.example' WHERE WorkOrderID = 3;
UPDATE SCCalls SET SendInvoiceToTech = 1 WHERE CallID = 1;
UPDATE SCCalls SET SendInvoiceToTech = 2 WHERE CallID = 2;
UPDATE SCCalls SET SendInvoiceToTech = 3 WHERE CallID = 3;

-- Options (feature 23 ShowCallNotes, global rows): notes on, every entity shown with its primary
-- note editable, the latest 2 notes listed, adding and editing allowed; technician notes are
-- read only. The test fax task is on (invoicing from RemoteTech already is).
UPDATE RTFeatureOptions SET Value = '1'
WHERE RTFeatureID = 23 AND TechnicianID IS NULL
    AND (Name = 'Enabled' OR Name IN ('Call', 'WorkOrder', 'Equipment', 'Model', 'Make', 'Customer', 'CallerContact', 'Contract', 'Technician')
        OR Name LIKE '%PrimaryNoteEdit' OR Name LIKE '%AddNotes' OR Name LIKE '%EditNotes');
UPDATE RTFeatureOptions SET Value = '2' WHERE RTFeatureID = 23 AND TechnicianID IS NULL AND Name LIKE '%NoteCount';
UPDATE RTFeatureOptions SET Value = '0'
WHERE RTFeatureID = 23 AND TechnicianID IS NULL AND Name IN ('TechnicianPrimaryNoteEdit', 'TechnicianAddNotes', 'TechnicianEditNotes');
UPDATE RTCoOptions SET Value = '1' WHERE Name = 'FaxTestEnabled';
