-- Demo rows of a call's materials and equipment exchanges: a serialized part with serial numbers
-- in tech1's truck (one of them used on call 2), prices (list prices and a price level of the
-- customer), the coverage of bill code 1 (parts billed, supplies not), a second copier at the
-- customer and an exchange unit of the company, the move-order warehouse, on-site stock at the
-- customer's location, and the options of the material and exchange jobs.
USE rt_demo;

-- The serialized part LASER-X (a returnable laser unit) with three serial numbers in tech1's truck bin.
INSERT INTO ICItems (ItemID, Item, Description, Serialized, IsReturnable, StandardQty, Allocated, PrefMfgNumber, InventoryCodeID, EquipmentCodeID, CategoryID, ServiceCodeID, UMID, ModelID, ServiceableAsItem) VALUES
    (1400, 'LASER-X', 'Laser unit X100', 1, 1, 3, 0, 'AC-LU-100', 1, NULL, 2, 1, 1, NULL, 0);
INSERT INTO ICItemWarehouses (ItemID, WarehouseID, StandardQty) VALUES (1400, 2, 3);
INSERT INTO ICInventory (LookupID, ItemID, WarehouseID, BinID, SerialNumber, Quantity) VALUES
    (1400, 1400, 2, 2, 'LSR1400', 1), (1401, 1400, 2, 2, 'LSR1401', 1), (1402, 1400, 2, 2, 'LSR1402', 1);
INSERT INTO ICSerialNumbers (ItemID, SerialNumber, Substatus) VALUES
    (1400, 'LSR1400', NULL), (1400, 'LSR1401', NULL), (1400, 'LSR1402', NULL);

-- List prices and the prices of the price level PREFERRED, which customer 1 has.
INSERT INTO ICPriceLevels (PriceLevelID, PriceLevel, Description) VALUES (1400, 'PREFERRED', 'Preferred customers');
UPDATE ARCustomers SET PriceLevelID = 1400 WHERE CustomerID = 1;
INSERT INTO ICItemPrices (ItemPriceID, ItemID, PriceLevelID, Quantity, Price) VALUES
    (1400, 2, NULL, 0, 40.00),
    (1401, 3, NULL, 0, 25.00),
    (1402, 3, 1400, 0, 22.50),
    (1403, 1400, NULL, 0, 150.00),
    (1404, 1400, 1400, 0, 135.00);

-- Bill code 1 (STD) bills parts (service code 1, P: ROLLER-X, LASER-X) and not supplies (service
-- code 2, S: TONER-X).
UPDATE SCBillCodes SET PartsCoverageCodeID = 1400, SupplyCoverageCodeID = 1400 WHERE BillCodeID = 1;
INSERT INTO SCBillingPartsCoverageCodeServiceCodeOptions (PartsCoverageCodeID, ServiceCodeID, IsAllowed) VALUES (1400, 1, 1);
INSERT INTO SCBillingSupplyCoverageCodeServiceCodeOptions (SupplyCoverageCodeID, ServiceCodeID, IsAllowed) VALUES (1400, 2, 0);

-- A second copier at the customer's location, and an exchange unit of the company's own stock
-- (customer 1400, a company customer, which is its own location).
INSERT INTO ARCustomers (CustomerID, CustomerNumber, CustomerName, Address, City, State, Zip, Country, TermID, TerritoryID, CompanyCustomer) VALUES
    (1400, 'CO-STOCK', 'Demo company stock', '9 Depot Road', 'Springfield', 'IL', '62702', 'USA', 1, 1, 1);
INSERT INTO SCEquipments (EquipmentID, EquipmentNumber, SerialNumber, ItemID, ModelID, CustomerID, LocationID, Location, Address, City, State, Zip, Contact, ContactPhone, TechnicianID, InstallDate, Active, BillCodeID) VALUES
    (1400, 'EQ1400', 'SN1400', 1, 1, 1, 2, 'Mail room', '1 Main Street, Floor 2', 'Springfield', 'IL', '62701', 'Ann Office', '555-0202', 2, DATE_SUB(CURDATE(), INTERVAL 2 YEAR), 1, 1),
    (1401, 'EQ1401', 'SN1401', 1, 1, 1400, 1400, 'Depot shelf 3', '9 Depot Road', 'Springfield', 'IL', '62702', NULL, NULL, 2, NULL, 1, NULL);

-- The move-order warehouse and bin that exchanged equipment goes to (registry Config\S/C).
INSERT INTO ICWarehouses (WarehouseID, Warehouse, Description, BranchID, WarehouseTypeID) VALUES
    (1400, 'EXCHANGE', 'Equipment exchange warehouse', 1, 1);
INSERT INTO ICBins (BinID, Bin, Description, WarehouseID, StockTypeID) VALUES
    (1400, 'EXCH', 'Exchanged equipment', 1400, 1);
INSERT INTO CoRegValues (KeyID, Name, Type, Value) VALUES
    (3, 'MoveOrderWarehouseID', 'I', '1400'),
    (3, 'MoveOrderBinID', 'I', '1400');

-- The customer's location keeps toner on site (its on-site warehouse, counted in the item's
-- total), which tech1 may use on its calls.
INSERT INTO ICWarehouses (WarehouseID, Warehouse, Description, BranchID, WarehouseTypeID) VALUES
    (1401, 'ONSITE-ACME', 'Acme Offices on-site stock', 1, 1);
INSERT INTO ICBins (BinID, Bin, Description, WarehouseID, StockTypeID) VALUES
    (1401, 'ACME-CAB', 'Supply cabinet', 1401, 1);
UPDATE ARCustomers SET OnSiteWarehouseID = 1401 WHERE CustomerID = 2;
INSERT INTO ICItemWarehouses (ItemID, WarehouseID, StandardQty) VALUES (2, 1401, 2);
INSERT INTO ICInventory (LookupID, ItemID, WarehouseID, BinID, SerialNumber, Quantity) VALUES
    (1403, 2, 1401, 1401, '', 2);
UPDATE ICItems SET StandardQty = StandardQty + 2 WHERE ItemID = 2;

-- Call 2 already uses the laser unit LSR1402 from the truck (its serial number allocated).
INSERT INTO SCQReportMaterials (CallID, DetailID, ItemID, Quantity, SerialNumber, UsageStatusID, BackOrdered, Description, UMID, UM, ConvFactor, Stocked, Price, PriceHome, Discount, Amount, AmountHome, SystemComputedPrice, Bill, CreatorID, CreateDate, UpdatorID, LastUpdate) VALUES
    (2, 1400, 1400, 1, 'LSR1402', 1, 0, 'Laser unit X100', 1, 'EA', 1, 1, 135.00, 135.00, 0, 135.00, 135.00, 135.00, 1, 'tech1', NOW(), 'tech1', NOW());
INSERT INTO SCQReportMaterialBins (CallMaterialBinID, CallID, DetailID, ItemID, Quantity, WarehouseID, BinID, Notes, BackOrdered) VALUES
    (1400, 2, 1400, 1400, 1, 2, 2, NULL, 0);
UPDATE ICSerialNumbers SET Substatus = 'A' WHERE ItemID = 1400 AND SerialNumber = 'LSR1402';

-- Options of the jobs (global rows): extended inventory with over-allocation refused ('2'),
-- item prices shown (price, discount and bill computed), unknown materials allowed, equipment
-- exchange.
UPDATE RTFeatureOptions SET Value = '1' WHERE RTFeatureID = 39 AND TechnicianID IS NULL AND Name = 'Enabled';
UPDATE RTFeatureOptions SET Value = '2' WHERE RTFeatureID = 39 AND TechnicianID IS NULL AND Name = 'OverAllocationWarning';
UPDATE RTFeatureOptions SET Value = '1' WHERE RTFeatureID = 35 AND TechnicianID IS NULL AND Name = 'Enabled';
UPDATE RTFeatureOptions SET Value = '1' WHERE RTFeatureID = 34 AND TechnicianID IS NULL AND Name = 'Enabled';
UPDATE RTFeatureOptions SET Value = '1' WHERE RTFeatureID = 17 AND TechnicianID IS NULL AND Name = 'Enabled';
