-- Demo rows of the inventory jobs: two more parts of the copier X100 (1500 the fuser unit,
-- serialized; 1501 the drum unit) with their manufacturer and vendor numbers and as related items
-- of the copier; the main warehouse's shelf and returns bins with stock; tech2's truck holding
-- both parts, which tech1 lacks; an open transfer order of drum units from tech2 to tech1; every
-- technician may transfer with the main warehouse; and the options of the inventory menu's jobs.
USE rt_demo;

INSERT INTO ICItems (ItemID, Item, Description, Serialized, IsReturnable, StandardQty, Allocated, PrefMfgNumber, InventoryCodeID, CategoryID, ServiceCodeID, UMID, ServiceableAsItem) VALUES
    (1500, 'FUSER-X', 'Fuser unit X100', 1, 1, 4, 0, 'AC-FU100', 1, 2, 1, 1, 0),
    (1501, 'DRUM-X', 'Drum unit X100', 0, 0, 14, 0, 'AC-DR100', 1, 2, 1, 1, 0);
INSERT INTO ICItemVendors (ItemID, MfgNumber) VALUES (1501, 'VN-DRUM-77');
INSERT INTO ICItemVendorMfgNumbers (ItemID, MfgNumber) VALUES (1500, 'VN-FUSER-88');
INSERT INTO ICItemRelatedItems (ItemID, RelatedItemID) VALUES (1, 1500), (1, 1501);

-- The main warehouse (1, bin 1 MAIN) gets a shelf and a returns bin for defective parts.
INSERT INTO ICBins (BinID, Bin, Description, WarehouseID, StockTypeID) VALUES
    (1500, 'SHELF-A', 'Parts shelf A', 1, 1),
    (1501, 'RETURNS', 'Defective returns', 1, 2);

-- Stock: drum 10 and fusers FU-1503, FU-1504 on the main shelf; drum 4 and fusers FU-1501,
-- FU-1502 on tech2's truck.
INSERT INTO ICInventory (LookupID, ItemID, WarehouseID, BinID, SerialNumber, Quantity) VALUES
    (1501, 1501, 1, 1500, '', 10),
    (1502, 1500, 1, 1500, 'FU-1503', 1),
    (1503, 1501, 3, 3, '', 4),
    (1504, 1500, 3, 3, 'FU-1501', 1),
    (1505, 1500, 3, 3, 'FU-1502', 1),
    (1506, 1500, 1, 1500, 'FU-1504', 1);
INSERT INTO ICSerialNumbers (ItemID, SerialNumber, Substatus) VALUES
    (1500, 'FU-1501', NULL), (1500, 'FU-1502', NULL), (1500, 'FU-1503', NULL), (1500, 'FU-1504', NULL);
INSERT INTO ICItemWarehouses (ItemID, WarehouseID, StandardQty) VALUES
    (1501, 1, 10), (1500, 1, 2), (1501, 3, 4), (1500, 3, 2);

-- An open transfer order: tech1 (agent 2) asked tech2 (agent 3) for two drum units.
INSERT INTO ICTransferOrders (TOID, TONumber, AgentID, BranchID, SourceWarehouseID, DestWarehouseID, Date, Description, ReqDate, Remarks, RTSourceTechnicianID, RTDestTechnicianID, CreatorID, UpdatorID) VALUES
    (1500, 'TO-1500', 2, 1, 3, 2, NOW(), 'RemoteTech Item Exchange Request', NOW(), 'RemoteTech Item Exchange Request', 3, 2, 'tech1', 'tech1');
INSERT INTO ICTransferOrderDetails (TOID, DetailID, ItemID, Quantity, Transfered, Canceled, Picketed, UM, WarehouseID, BinID, SourceWarehouseID, SerialNumber, CreatorID, UpdatorID) VALUES
    (1500, 1, 1501, 2, 0, 0, 0, 'EA', 2, 2, 3, '', 'tech1', 'tech1');

-- Every technician may transfer to and from the main warehouse's bins.
INSERT INTO RTFeatureOptions_AllowWHTransfers (TechnicianID, WarehouseID, BinID) VALUES (NULL, 1, NULL);

-- Options: field transfers (5), inventory requests (15), warehouse transfers (16), item prices (35).
UPDATE RTFeatureOptions SET Value = '1'
WHERE TechnicianID IS NULL AND Name = 'Enabled' AND RTFeatureID IN (5, 15, 16, 35);
