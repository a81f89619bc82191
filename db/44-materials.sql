-- The stored procedures of a call's materials (add, price, bill, stock, serial allocation, report
-- totals) and of its equipment exchanges (move orders). Parameters are named as the callers name
-- them, without the '@'; a NULL parameter means "use the default". Columns are always qualified,
-- as a parameter of the same name would hide them.
USE rt_demo;

-- The warehouse and bin that a call's equipment exchanges (move orders) go through: registry
-- values MoveOrderWarehouseID and MoveOrderBinID under Config\S/C; no row when either is not set
-- or not active.
CREATE VIEW vwRT_MoveOrderWarehouse AS
    SELECT w.WarehouseID, w.Warehouse, w.Description AS WarehouseDescription, b.BinID, b.Bin
    FROM CoRegKeys kc
        INNER JOIN CoRegKeys ks ON ks.ParentID = kc.KeyID AND ks.SubKey = 'S/C'
        INNER JOIN CoRegValues vw ON vw.KeyID = ks.KeyID AND vw.Name = 'MoveOrderWarehouseID'
        INNER JOIN CoRegValues vb ON vb.KeyID = ks.KeyID AND vb.Name = 'MoveOrderBinID'
        INNER JOIN ICWarehouses w ON w.WarehouseID = vw.Value AND w.Active = 1
        INNER JOIN ICBins b ON b.BinID = vb.Value AND b.WarehouseID = w.WarehouseID AND b.Active = 1
    WHERE kc.ParentID = 0 AND kc.SubKey = 'Config';

DELIMITER //

-- Keeps the allocated quantity of items (ICItemWarehouses.Allocated per warehouse and
-- ICItems.Allocated) in step with the bins of the open calls' material lines, whatever writes
-- them: a bin allocates its Quantity less what is back-ordered (a line that is needed holds no
-- stock); equipment exchange lines allocate nothing.
CREATE PROCEDURE RT_MaterialBinAllocate(
    IN CallID INT,
    IN DetailID INT,
    IN ItemID INT,
    IN WarehouseID INT,
    IN Quantity DOUBLE)
BEGIN
    IF Quantity <> 0 AND WarehouseID IS NOT NULL AND NOT EXISTS (
        SELECT 1 FROM SCQReportMaterials m
        WHERE m.CallID = CallID AND m.DetailID = DetailID AND m.MoveOrderDetail = 1) THEN
        UPDATE ICItemWarehouses iw SET iw.Allocated = iw.Allocated + Quantity
        WHERE iw.ItemID = ItemID AND iw.WarehouseID = WarehouseID;
        UPDATE ICItems i SET i.Allocated = i.Allocated + Quantity
        WHERE i.ItemID = ItemID;
    END IF;
END //

CREATE TRIGGER SCQReportMaterialBins_Allocate_Insert AFTER INSERT ON SCQReportMaterialBins
FOR EACH ROW
    CALL RT_MaterialBinAllocate(NEW.CallID, NEW.DetailID, NEW.ItemID, NEW.WarehouseID,
        NEW.Quantity - COALESCE(NEW.BackOrdered, 0)) //

CREATE TRIGGER SCQReportMaterialBins_Allocate_Update AFTER UPDATE ON SCQReportMaterialBins
FOR EACH ROW
BEGIN
    CALL RT_MaterialBinAllocate(OLD.CallID, OLD.DetailID, OLD.ItemID, OLD.WarehouseID,
        COALESCE(OLD.BackOrdered, 0) - OLD.Quantity);
    CALL RT_MaterialBinAllocate(NEW.CallID, NEW.DetailID, NEW.ItemID, NEW.WarehouseID,
        NEW.Quantity - COALESCE(NEW.BackOrdered, 0));
END //

CREATE TRIGGER SCQReportMaterialBins_Allocate_Delete AFTER DELETE ON SCQReportMaterialBins
FOR EACH ROW
    CALL RT_MaterialBinAllocate(OLD.CallID, OLD.DetailID, OLD.ItemID, OLD.WarehouseID,
        COALESCE(OLD.BackOrdered, 0) - OLD.Quantity) //

-- Resolves an item number, else a manufacturer number (item's preferred, vendors', their
-- history), among the active items that have a service code: one row ItemID (> 0 the item, -n
-- when n items match, 0 none), Item (the item number; the text given when it is not one item),
-- Serialized, Type (1 inventory, 2 expense, 3 non-inventory).
CREATE PROCEDURE RT_SCResolvePartNumber(
    IN ItemNumber VARCHAR(50))
BEGIN
    DECLARE iCount INT;
    DECLARE iItemID INT;
    SELECT COUNT(*), MIN(i.ItemID) INTO iCount, iItemID
    FROM ICItems i
    WHERE i.Item = ItemNumber AND i.Active = 1 AND i.ServiceCodeID IS NOT NULL;
    IF iCount = 0 THEN
        SELECT COUNT(DISTINCT i.ItemID), MIN(i.ItemID) INTO iCount, iItemID
        FROM ICItems i
        WHERE i.Active = 1 AND i.ServiceCodeID IS NOT NULL
            AND (i.PrefMfgNumber = ItemNumber
                OR i.ItemID IN (SELECT v.ItemID FROM ICItemVendors v WHERE v.MfgNumber = ItemNumber)
                OR i.ItemID IN (SELECT h.ItemID FROM ICItemVendorMfgNumbers h WHERE h.MfgNumber = ItemNumber));
    END IF;
    IF iCount = 1 THEN
        SELECT i.ItemID, i.Item, i.Serialized,
            CASE WHEN i.InventoryCodeID IS NOT NULL THEN 1
                 WHEN i.ExpenseCodeID IS NOT NULL THEN 2
                 ELSE 3 END AS Type
        FROM ICItems i
        WHERE i.ItemID = iItemID;
    ELSE
        SELECT -iCount AS ItemID, ItemNumber AS Item, FALSE AS Serialized, 0 AS Type;
    END IF;
END //

-- The price of an item for a call: the price of the price level of the call's customer, else
-- the item's list price (the price with the greatest least-quantity up to Quantity); 0 without
-- one. PriceSourceID 2 = price level, 1 = list price, 0 = none. Calls are priced in the home
-- currency (CurrencyID 1): Price = PriceHome.
CREATE PROCEDURE RT_ComputePrice(
    IN CallID INT,
    IN ItemID INT,
    IN SerialNumber VARCHAR(50),
    IN Quantity DOUBLE,
    INOUT Price DOUBLE,
    INOUT PriceSourceID INT,
    INOUT UsedPriceLevelID INT,
    INOUT UsedItemPriceID INT,
    INOUT PriceHome DOUBLE,
    INOUT CurrencyID INT)
BEGIN
    DECLARE dQuantity DOUBLE DEFAULT COALESCE(Quantity, 1);
    DECLARE iPriceLevelID INT DEFAULT (
        SELECT cu.PriceLevelID FROM SCCalls c INNER JOIN ARCustomers cu ON cu.CustomerID = c.CustomerID
        WHERE c.CallID = CallID);
    DECLARE iItemPriceID INT DEFAULT NULL;
    DECLARE dPrice DOUBLE DEFAULT NULL;

    SET PriceSourceID = 0, UsedPriceLevelID = NULL, UsedItemPriceID = NULL, CurrencyID = 1;
    IF iPriceLevelID IS NOT NULL THEN
        SELECT p.ItemPriceID, p.Price INTO iItemPriceID, dPrice
        FROM ICItemPrices p
        WHERE p.ItemID = ItemID AND p.PriceLevelID = iPriceLevelID AND p.Quantity <= dQuantity
        ORDER BY p.Quantity DESC LIMIT 1;
        IF iItemPriceID IS NOT NULL THEN
            SET PriceSourceID = 2, UsedPriceLevelID = iPriceLevelID;
        END IF;
    END IF;
    IF iItemPriceID IS NULL THEN
        SELECT p.ItemPriceID, p.Price INTO iItemPriceID, dPrice
        FROM ICItemPrices p
        WHERE p.ItemID = ItemID AND p.PriceLevelID IS NULL AND p.Quantity <= dQuantity
        ORDER BY p.Quantity DESC LIMIT 1;
        IF iItemPriceID IS NOT NULL THEN
            SET PriceSourceID = 1;
        END IF;
    END IF;
    SET UsedItemPriceID = iItemPriceID, PriceHome = COALESCE(dPrice, 0), Price = COALESCE(dPrice, 0);
END //

-- Whether an item is billed under a bill code: a part (service category P) or a supply (S) is
-- billed when the bill code's parts (supply) coverage code allows it, by the item's own exception,
-- else by the option of its service code; a bill code without that coverage code, an unknown
-- bill code and an item of neither category are billed.
CREATE PROCEDURE RT_IsItemCoveredByBillCode(
    IN ItemID INT,
    IN BillCodeID INT,
    OUT Bill TINYINT(1))
BEGIN
    DECLARE sCategory CHAR(1);
    DECLARE iServiceCodeID INT;
    DECLARE iPartsCoverageCodeID INT;
    DECLARE iSupplyCoverageCodeID INT;
    SELECT sc.Category, i.ServiceCodeID INTO sCategory, iServiceCodeID
    FROM ICItems i LEFT JOIN ICServiceCodes sc ON sc.ServiceCodeID = i.ServiceCodeID
    WHERE i.ItemID = ItemID;
    SELECT bc.PartsCoverageCodeID, bc.SupplyCoverageCodeID INTO iPartsCoverageCodeID, iSupplyCoverageCodeID
    FROM SCBillCodes bc
    WHERE bc.BillCodeID = BillCodeID;
    SET Bill = 1;
    IF sCategory = 'P' AND iPartsCoverageCodeID IS NOT NULL THEN
        SET Bill = COALESCE(
            (SELECT e.IsAllowed FROM SCBillingPartsCoverageCodeItemExceptions e
             WHERE e.PartsCoverageCodeID = iPartsCoverageCodeID AND e.ItemID = ItemID),
            (SELECT o.IsAllowed FROM SCBillingPartsCoverageCodeServiceCodeOptions o
             WHERE o.PartsCoverageCodeID = iPartsCoverageCodeID AND o.ServiceCodeID = iServiceCodeID),
            0);
    ELSEIF sCategory = 'S' AND iSupplyCoverageCodeID IS NOT NULL THEN
        SET Bill = COALESCE(
            (SELECT e.IsAllowed FROM SCBillingSupplyCoverageCodeItemExceptions e
             WHERE e.SupplyCoverageCodeID = iSupplyCoverageCodeID AND e.ItemID = ItemID),
            (SELECT o.IsAllowed FROM SCBillingSupplyCoverageCodeServiceCodeOptions o
             WHERE o.SupplyCoverageCodeID = iSupplyCoverageCodeID AND o.ServiceCodeID = iServiceCodeID),
            0);
    END IF;
END //

-- Allocates (Substatus 'A') or releases a serial number of an item; a serial number not yet
-- known is added when it is allocated.
CREATE PROCEDURE IC_SerialNumberSetAllocated(
    IN vi_ItemID INT,
    IN vs_SerialNumber VARCHAR(50),
    IN vb_Allocate TINYINT(1),
    IN vb_AllocateForReturn TINYINT(1),
    IN vs_UserID VARCHAR(50),
    IN vs_LinkedTransactionNumber VARCHAR(50),
    IN vi_SOID INT,
    IN vi_CallID INT,
    IN vi_GroupReservationID INT)
BEGIN
    IF COALESCE(vb_Allocate, 0) = 1 THEN
        INSERT INTO ICSerialNumbers (ItemID, SerialNumber, Substatus)
        VALUES (vi_ItemID, vs_SerialNumber, 'A')
        ON DUPLICATE KEY UPDATE Substatus = 'A';
    ELSE
        UPDATE ICSerialNumbers s SET s.Substatus = NULL
        WHERE s.ItemID = vi_ItemID AND s.SerialNumber = vs_SerialNumber;
    END IF;
END //

-- An item's stock in the bins the technician may use for the call (fnRT_GetTechBins): per bin
-- for an item without serial numbers, StandardQty on hand and Allocated to the bins of open calls'
-- material lines other than CallMaterialBinID; per serial number for a serialized item, those
-- not allocated, or allocated to the line of CallMaterialBinID (Allocated 0).
CREATE PROCEDURE RT_LoadInventoryInfo(
    IN TechnicianID INT,
    IN ItemID INT,
    IN CallID INT,
    IN CallMaterialBinID INT)
BEGIN
    DECLARE sLineSerial VARCHAR(50) DEFAULT (
        SELECT m.SerialNumber FROM SCQReportMaterialBins mb
            INNER JOIN SCQReportMaterials m ON m.CallID = mb.CallID AND m.DetailID = mb.DetailID
        WHERE mb.CallMaterialBinID = CallMaterialBinID);
    SELECT inv.SerialNumber, w.Warehouse, w.WarehouseID, b.Bin, b.BinID,
        SUM(inv.Quantity) AS StandardQty,
        CASE WHEN i.Serialized = 1 THEN 0 ELSE COALESCE((
            SELECT SUM(mb.Quantity - COALESCE(mb.BackOrdered, 0))
            FROM SCQReportMaterialBins mb
                INNER JOIN SCQReportMaterials m ON m.CallID = mb.CallID AND m.DetailID = mb.DetailID
            WHERE mb.ItemID = i.ItemID AND mb.BinID = b.BinID AND m.MoveOrderDetail = 0
                AND mb.CallMaterialBinID <> COALESCE(CallMaterialBinID, 0)), 0) END AS Allocated
    FROM ICInventory inv
        INNER JOIN ICItems i ON i.ItemID = inv.ItemID
        INNER JOIN ICBins b ON b.BinID = inv.BinID
        INNER JOIN ICStockTypes st ON st.StockTypeID = b.StockTypeID AND st.StockType = 'Standard'
        INNER JOIN ICWarehouses w ON w.WarehouseID = b.WarehouseID
        LEFT JOIN ICSerialNumbers sn ON sn.ItemID = inv.ItemID AND sn.SerialNumber = inv.SerialNumber
    WHERE inv.ItemID = ItemID
        AND inv.BinID IN (SELECT tb.BinID FROM fnRT_GetTechBins tb
                          WHERE tb.TechnicianID = TechnicianID AND (tb.CallID IS NULL OR tb.CallID = CallID))
        AND (i.Serialized = 0
            OR (inv.SerialNumber <> '' AND inv.Quantity > 0
                AND (COALESCE(sn.Substatus, '') <> 'A' OR inv.SerialNumber = sLineSerial)))
    GROUP BY inv.SerialNumber, w.Warehouse, w.WarehouseID, b.Bin, b.BinID, i.ItemID, i.Serialized
    ORDER BY b.Bin, inv.SerialNumber;
END //

-- The technician's stock that is free to use on the call, per item and bin (one row per serial
-- number of a serialized item): ItemID 0 = every item; OnlyOnsiteStock = only the bins of the
-- call's on-site warehouses. WarehouseQuantity = on hand less allocated to open calls.
CREATE PROCEDURE RT_LoadCurrentStock(
    IN TechnicianID INT,
    IN ItemID INT,
    IN CallID INT,
    IN OnlyOnsiteStock TINYINT(1))
BEGIN
    SELECT stock.ItemID, stock.BinID, stock.Serialized, stock.Item, stock.Description,
        stock.IsReturnable, stock.PrefMfgNumber, stock.Type, stock.ItemCategory,
        stock.ServiceCategory, stock.SerialNumber, stock.WarehouseQuantity
    FROM (
        SELECT i.ItemID, b.BinID, i.Serialized, i.Item, i.Description, i.IsReturnable,
            i.PrefMfgNumber,
            CASE WHEN i.InventoryCodeID IS NOT NULL THEN 1
                 WHEN i.ExpenseCodeID IS NOT NULL THEN 2
                 ELSE 3 END AS Type,
            cat.Category AS ItemCategory, sc.Category AS ServiceCategory, inv.SerialNumber,
            SUM(inv.Quantity) - CASE WHEN i.Serialized = 1 THEN 0 ELSE COALESCE((
                SELECT SUM(mb.Quantity - COALESCE(mb.BackOrdered, 0))
                FROM SCQReportMaterialBins mb
                    INNER JOIN SCQReportMaterials m ON m.CallID = mb.CallID AND m.DetailID = mb.DetailID
                WHERE mb.ItemID = i.ItemID AND mb.BinID = b.BinID AND m.MoveOrderDetail = 0), 0) END
                AS WarehouseQuantity
        FROM ICInventory inv
            INNER JOIN ICItems i ON i.ItemID = inv.ItemID
            INNER JOIN ICCategories cat ON cat.CategoryID = i.CategoryID
            LEFT JOIN ICServiceCodes sc ON sc.ServiceCodeID = i.ServiceCodeID
            INNER JOIN ICBins b ON b.BinID = inv.BinID
            LEFT JOIN ICSerialNumbers sn ON sn.ItemID = inv.ItemID AND sn.SerialNumber = inv.SerialNumber
        WHERE (COALESCE(ItemID, 0) = 0 OR inv.ItemID = ItemID)
            AND inv.BinID IN (SELECT tb.BinID FROM fnRT_GetTechBins tb
                              WHERE tb.TechnicianID = TechnicianID AND (tb.CallID IS NULL OR tb.CallID = CallID))
            AND (COALESCE(OnlyOnsiteStock, 0) = 0
                OR inv.BinID NOT IN (SELECT tb.BinID FROM fnRT_GetTechBins tb
                                     WHERE tb.TechnicianID = TechnicianID AND tb.CallID IS NULL))
            AND (i.Serialized = 0 OR (inv.SerialNumber <> '' AND COALESCE(sn.Substatus, '') <> 'A'))
        GROUP BY i.ItemID, b.BinID, inv.SerialNumber
    ) stock
    WHERE stock.WarehouseQuantity > 0
    ORDER BY stock.Item, stock.BinID, stock.SerialNumber;
END //

-- Recalculates the call's material lines (Amount = Quantity x Price less the discount fraction
-- when billed, else 0; exchange lines 0; calls are priced in the home currency, so PriceHome
-- follows Price, which the price edit writes; a line without Price keeps only its home amount)
-- and the material total of its open report (SCQReports.MaterialAmount, in the home currency;
-- the report row is made with zero totals when missing).
CREATE PROCEDURE RT_SCCallCalcReportMaterials(
    IN vi_CallID INT)
BEGIN
    UPDATE SCQReportMaterials m
    SET m.PriceHome = COALESCE(m.Price, m.PriceHome),
        m.Amount = CASE WHEN m.Price IS NULL THEN NULL
                        WHEN m.Bill = 1 AND m.MoveOrderDetail = 0
                        THEN m.Quantity * m.Price * (1 - COALESCE(m.Discount, 0)) ELSE 0 END,
        m.AmountHome = CASE WHEN m.Bill = 1 AND m.MoveOrderDetail = 0
                        THEN m.Quantity * COALESCE(m.PriceHome, 0) * (1 - COALESCE(m.Discount, 0)) ELSE 0 END
    WHERE m.CallID = vi_CallID;

    CALL RT_CallEnsureReportRow(vi_CallID);

    UPDATE SCQReports r
    SET r.MaterialAmount = COALESCE((SELECT SUM(m.AmountHome) FROM SCQReportMaterials m
                                     WHERE m.CallID = vi_CallID), 0)
    WHERE r.CallID = vi_CallID;
END //

-- Adds a material line to a call (DetailID 0 or NULL: a new line; else a bin of that line, made
-- when missing, as device synchronisation writes them back): the line (SCQReportMaterials) and
-- its bin (SCQReportMaterialBins; none when BinID is 0 or NULL), the serial number allocated for
-- a line that is not needed. Missing values come from the item (description, unit), the call
-- (price: RT_ComputePrice, bill flag: RT_IsItemCoveredByBillCode with the call's bill code) and
-- the user; a needed line (UsageStatusID 2) is back-ordered. IsReturnable tells whether the item
-- is returnable.
CREATE PROCEDURE RT_CallMaterialInsert(
    IN CallID INT,
    IN DetailID INT,
    IN ItemID INT,
    IN Quantity DOUBLE,
    IN BinID INT,
    IN UserID VARCHAR(50),
    IN DeliveryMethodID INT,
    IN UsageStatusID INT,
    IN ReqDate DATETIME,
    IN Description VARCHAR(255),
    IN Notes VARCHAR(255),
    IN SerialNumber VARCHAR(50),
    IN UMID INT,
    IN UM VARCHAR(10),
    IN ConvFactor DOUBLE,
    IN Price DOUBLE,
    IN Discount DOUBLE,
    IN Bill TINYINT(1),
    IN Stocked INT,
    IN DeptID INT,
    IN Amount DOUBLE,
    IN CreatorID VARCHAR(50),
    IN CreateDate DATETIME,
    IN CallMaterialBinID INT,
    OUT IsReturnable TINYINT(1))
BEGIN
    DECLARE iDetailID INT DEFAULT COALESCE(DetailID, 0);
    DECLARE iUsageStatusID INT DEFAULT COALESCE(NULLIF(UsageStatusID, 0), 1);
    DECLARE dQuantity DOUBLE DEFAULT COALESCE(Quantity, 1);
    DECLARE dBackOrdered DOUBLE DEFAULT IF(UsageStatusID = 2, COALESCE(Quantity, 1), 0);
    DECLARE sSerialNumber VARCHAR(50) DEFAULT NULLIF(SerialNumber, '');
    DECLARE bSerialized TINYINT(1);
    DECLARE bReturnable TINYINT(1);
    DECLARE sDescription VARCHAR(255);
    DECLARE iUMID INT;
    DECLARE sUM VARCHAR(10);
    DECLARE bInventory TINYINT(1);
    DECLARE iBinID INT DEFAULT NULLIF(BinID, 0);
    DECLARE iWarehouseID INT DEFAULT (SELECT b.WarehouseID FROM ICBins b WHERE b.BinID = NULLIF(BinID, 0));
    DECLARE iBillCodeID INT;
    DECLARE sCallNumber VARCHAR(25);
    DECLARE dPrice DOUBLE DEFAULT 0;
    DECLARE iPriceSourceID INT;
    DECLARE iPriceLevelID INT;
    DECLARE iItemPriceID INT;
    DECLARE dPriceHome DOUBLE DEFAULT 0;
    DECLARE iCurrencyID INT;
    DECLARE bBill TINYINT(1) DEFAULT Bill;

    SELECT i.Serialized, i.IsReturnable, i.Description, i.UMID, u.TextID, i.InventoryCodeID IS NOT NULL
    INTO bSerialized, bReturnable, sDescription, iUMID, sUM, bInventory
    FROM ICItems i LEFT JOIN ICUnits u ON u.ID = i.UMID
    WHERE i.ItemID = ItemID;
    SELECT c.BillCodeID, c.CallNumber INTO iBillCodeID, sCallNumber
    FROM SCCalls c WHERE c.CallID = CallID;

    CALL RT_ComputePrice(CallID, ItemID, sSerialNumber, dQuantity, dPrice, iPriceSourceID,
        iPriceLevelID, iItemPriceID, dPriceHome, iCurrencyID);
    IF bBill IS NULL THEN
        CALL RT_IsItemCoveredByBillCode(ItemID, iBillCodeID, bBill);
    END IF;

    IF iDetailID = 0 OR NOT EXISTS (SELECT 1 FROM SCQReportMaterials m
                                    WHERE m.CallID = CallID AND m.DetailID = iDetailID) THEN
        IF iDetailID = 0 THEN
            SET iDetailID = COALESCE((SELECT MAX(m.DetailID) FROM SCQReportMaterials m
                                      WHERE m.CallID = CallID), 0) + 1;
        END IF;
        INSERT INTO SCQReportMaterials (CallID, DetailID, ItemID, Quantity, SerialNumber,
            UsageStatusID, DeliveryMethodID, ReqDate, BackOrdered, Description, UMID, UM,
            ConvFactor, Stocked, DeptID, Price, PriceHome, Discount, Amount, AmountHome,
            SystemComputedPrice, Bill, CreatorID, CreateDate, UpdatorID, LastUpdate)
        VALUES (CallID, iDetailID, ItemID, dQuantity, sSerialNumber,
            iUsageStatusID, NULLIF(DeliveryMethodID, 0), ReqDate, dBackOrdered,
            COALESCE(Description, sDescription), COALESCE(UMID, iUMID), LEFT(COALESCE(UM, sUM), 4),
            COALESCE(ConvFactor, 1), COALESCE(Stocked, bInventory), DeptID,
            COALESCE(Price, dPriceHome), COALESCE(Price, dPriceHome), COALESCE(Discount, 0),
            COALESCE(Amount, IF(bBill = 1, dQuantity * COALESCE(Price, dPriceHome) * (1 - COALESCE(Discount, 0)), 0)),
            COALESCE(Amount, IF(bBill = 1, dQuantity * COALESCE(Price, dPriceHome) * (1 - COALESCE(Discount, 0)), 0)),
            dPriceHome, bBill, COALESCE(CreatorID, UserID), COALESCE(CreateDate, NOW()), UserID, NOW());
    END IF;

    IF iBinID IS NOT NULL THEN
        INSERT INTO SCQReportMaterialBins (CallMaterialBinID, CallID, DetailID, ItemID, Quantity,
            WarehouseID, BinID, Notes, BackOrdered)
        VALUES (NULLIF(CallMaterialBinID, 0), CallID, iDetailID, ItemID, dQuantity,
            iWarehouseID, iBinID, Notes, dBackOrdered);
        UPDATE SCQReportMaterials m
        SET m.Quantity = (SELECT SUM(mb.Quantity) FROM SCQReportMaterialBins mb
                          WHERE mb.CallID = CallID AND mb.DetailID = iDetailID)
        WHERE m.CallID = CallID AND m.DetailID = iDetailID;
    END IF;

    IF bSerialized = 1 AND sSerialNumber IS NOT NULL AND iUsageStatusID <> 2 THEN
        CALL IC_SerialNumberSetAllocated(ItemID, sSerialNumber, 1, 0, UserID, sCallNumber, NULL, CallID, NULL);
    END IF;

    SET IsReturnable = COALESCE(bReturnable, 0);
END //

-- The warehouse and bin of the call's equipment exchanges (vwRT_MoveOrderWarehouse); no row when
-- none is set up (the exchange page is then disabled) or the call does not exist.
CREATE PROCEDURE SC_GetMoveOrderWarehouseInfo(
    IN CallID INT)
BEGIN
    SELECT mw.WarehouseID, mw.Warehouse, mw.BinID, mw.Bin
    FROM vwRT_MoveOrderWarehouse mw
    WHERE EXISTS (SELECT 1 FROM SCCalls c WHERE c.CallID = CallID);
END //

-- The equipment exchange lines of a call (material lines with MoveOrderDetail), one per bin:
-- equipment of the call's customer goes from its location to the move-order warehouse, other
-- equipment (an exchange unit) from where it is to the call's location; a linked line names the
-- equipment it replaces.
CREATE PROCEDURE RT_LoadMoveOrderDetails(
    IN CallID INT)
BEGIN
    SELECT m.DetailID, mb.CallMaterialBinID, e.EquipmentNumber, COALESCE(m.SerialNumber, e.SerialNumber) AS SerialNumber,
        mk.Make, md.Model, src.CustomerName AS SrcLocation,
        CASE WHEN e.CustomerID = c.CustomerID THEN w.Description ELSE dest.CustomerName END AS DestLocation,
        m.DestLocationRemarks, le.EquipmentNumber AS LinkedEquipmentNumber
    FROM SCQReportMaterials m
        INNER JOIN SCQReportMaterialBins mb ON mb.CallID = m.CallID AND mb.DetailID = m.DetailID
        INNER JOIN SCCalls c ON c.CallID = m.CallID
        INNER JOIN SCEquipments e ON e.EquipmentID = m.EquipmentID
        INNER JOIN ICModels md ON md.ModelID = e.ModelID
        INNER JOIN ICMakes mk ON mk.MakeID = md.MakeID
        INNER JOIN ARCustomers src ON src.CustomerID = COALESCE(e.LocationID, e.CustomerID)
        INNER JOIN ARCustomers dest ON dest.CustomerID = c.LocationID
        LEFT JOIN ICWarehouses w ON w.WarehouseID = mb.WarehouseID
        LEFT JOIN SCQReportMaterials lm ON lm.CallID = m.CallID AND lm.DetailID = m.MoveOrderLinkedDetailID
        LEFT JOIN SCEquipments le ON le.EquipmentID = lm.EquipmentID
    WHERE m.CallID = CallID AND m.MoveOrderDetail = 1
    ORDER BY m.DetailID, mb.CallMaterialBinID;
END //

-- What an exchange line of the equipment would show on the call (as RT_LoadMoveOrderDetails);
-- an exchange unit goes to where the call's equipment is (its location remarks). No row for an
-- unknown or inactive equipment number.
CREATE PROCEDURE RT_GetMoveOrderDetailInfo(
    IN CallID INT,
    IN EquipmentNumber VARCHAR(25))
BEGIN
    SELECT e.EquipmentNumber, e.SerialNumber, mk.Make, md.Model, src.CustomerName AS SrcLocation,
        CASE WHEN e.CustomerID = c.CustomerID THEN mw.WarehouseDescription ELSE dest.CustomerName END AS DestLocation,
        CASE WHEN e.CustomerID = c.CustomerID THEN NULL ELSE ce.Location END AS DestLocationRemarks
    FROM SCEquipments e
        INNER JOIN SCCalls c ON c.CallID = CallID
        INNER JOIN ICModels md ON md.ModelID = e.ModelID
        INNER JOIN ICMakes mk ON mk.MakeID = md.MakeID
        INNER JOIN ARCustomers src ON src.CustomerID = COALESCE(e.LocationID, e.CustomerID)
        INNER JOIN ARCustomers dest ON dest.CustomerID = c.LocationID
        LEFT JOIN SCEquipments ce ON ce.EquipmentID = c.EquipmentID
        LEFT JOIN vwRT_MoveOrderWarehouse mw ON 1 = 1
    WHERE e.EquipmentNumber = EquipmentNumber AND e.Active = 1
    LIMIT 1;
END //

-- Adds an equipment exchange line to the call: the equipment (active, not yet on the call's
-- exchange) with a bin in the move-order warehouse; linked to the line of
-- MoveOrderLinkedEquipmentNumber when given (that line must be on the call). CallMaterialBinID
-- is the new bin, 0 when the line cannot be added.
CREATE PROCEDURE RT_AddMoveOrderDetail(
    IN CallID INT,
    IN EquipmentNumber VARCHAR(25),
    OUT CallMaterialBinID INT,
    IN MoveOrderLinkedEquipmentNumber VARCHAR(25),
    IN DestLocationRemarks VARCHAR(255))
BEGIN
    DECLARE iEquipmentID INT;
    DECLARE iItemID INT;
    DECLARE sSerialNumber VARCHAR(50);
    DECLARE sDescription VARCHAR(255);
    DECLARE iWarehouseID INT;
    DECLARE iBinID INT;
    DECLARE iLinkedDetailID INT DEFAULT NULL;
    DECLARE iDetailID INT;
    DECLARE sUserID VARCHAR(50) DEFAULT (SELECT a.UserID FROM SCCalls c
                                         INNER JOIN SHAgents a ON a.AgentID = c.TechnicianID
                                         WHERE c.CallID = CallID);

    SET CallMaterialBinID = 0;
    SELECT e.EquipmentID, e.ItemID, e.SerialNumber, i.Description
    INTO iEquipmentID, iItemID, sSerialNumber, sDescription
    FROM SCEquipments e INNER JOIN ICItems i ON i.ItemID = e.ItemID
    WHERE e.EquipmentNumber = EquipmentNumber AND e.Active = 1
    LIMIT 1;
    SELECT mw.WarehouseID, mw.BinID INTO iWarehouseID, iBinID FROM vwRT_MoveOrderWarehouse mw;
    IF COALESCE(MoveOrderLinkedEquipmentNumber, '') <> '' THEN
        SELECT MIN(m.DetailID) INTO iLinkedDetailID
        FROM SCQReportMaterials m INNER JOIN SCEquipments e ON e.EquipmentID = m.EquipmentID
        WHERE m.CallID = CallID AND m.MoveOrderDetail = 1 AND e.EquipmentNumber = MoveOrderLinkedEquipmentNumber;
    END IF;

    IF iEquipmentID IS NOT NULL AND iBinID IS NOT NULL
        AND EXISTS (SELECT 1 FROM SCCalls c WHERE c.CallID = CallID)
        AND (COALESCE(MoveOrderLinkedEquipmentNumber, '') = '' OR iLinkedDetailID IS NOT NULL)
        AND NOT EXISTS (SELECT 1 FROM SCQReportMaterials m
                        WHERE m.CallID = CallID AND m.MoveOrderDetail = 1 AND m.EquipmentID = iEquipmentID) THEN
        SET iDetailID = COALESCE((SELECT MAX(m.DetailID) FROM SCQReportMaterials m
                                  WHERE m.CallID = CallID), 0) + 1;
        INSERT INTO SCQReportMaterials (CallID, DetailID, ItemID, Quantity, SerialNumber,
            UsageStatusID, Description, Price, PriceHome, Discount, Amount, AmountHome, Bill,
            MoveOrderDetail, MoveOrderLinkedDetailID, EquipmentID, DestLocationRemarks,
            CreatorID, CreateDate, UpdatorID, LastUpdate)
        VALUES (CallID, iDetailID, iItemID, 1, sSerialNumber,
            1, sDescription, 0, 0, 0, 0, 0, 0,
            1, iLinkedDetailID, iEquipmentID, NULLIF(DestLocationRemarks, ''),
            sUserID, NOW(), sUserID, NOW());
        INSERT INTO SCQReportMaterialBins (CallID, DetailID, ItemID, Quantity, WarehouseID, BinID, BackOrdered)
        VALUES (CallID, iDetailID, iItemID, 1, iWarehouseID, iBinID, 0);
        SET CallMaterialBinID = LAST_INSERT_ID();
    END IF;
END //

-- Changes the destination location remarks of an equipment exchange line.
CREATE PROCEDURE RT_UpdateMoveOrderDetail(
    IN CallID INT,
    IN CallMaterialBinID INT,
    IN DestLocationRemarks VARCHAR(255))
BEGIN
    UPDATE SCQReportMaterials m
        INNER JOIN SCQReportMaterialBins mb ON mb.CallID = m.CallID AND mb.DetailID = m.DetailID
    SET m.DestLocationRemarks = NULLIF(DestLocationRemarks, ''), m.LastUpdate = NOW()
    WHERE mb.CallID = CallID AND mb.CallMaterialBinID = CallMaterialBinID AND m.MoveOrderDetail = 1;
END //

DELIMITER ;
