-- The procedures of the inventory jobs: a user's pending bin-to-bin transfer (ICQTransfers with
-- AdHocID 1, its ICQTransferSources and ICQTransferDestinations lines, paired by item and serial
-- number; SerialNumber '' for items that are not serialized), its posting, and the stock move of
-- a technician-to-technician transfer order. Parameters are named as the callers name them,
-- without the '@'; a NULL parameter means "use the default". Business errors of the RT_Transfer*
-- procedures come back in ErrMessage ('' = none); the caller rolls back when it is not empty.
USE rt_demo;

DELIMITER //

-- The active item with a service code that an item number, else a preferred or vendor
-- manufacturer number, names: its ItemID, 0 when none does, -n when n items do.
CREATE FUNCTION fnRT_TransferItemID(vs_Item VARCHAR(50)) RETURNS INT
    READS SQL DATA
BEGIN
    DECLARE iCount INT;
    DECLARE iItemID INT;
    SELECT COUNT(DISTINCT i.ItemID), MIN(i.ItemID) INTO iCount, iItemID
    FROM ICItems i
    WHERE i.Active = 1 AND i.ServiceCodeID IS NOT NULL AND i.Item = vs_Item;
    IF iCount = 0 THEN
        SELECT COUNT(DISTINCT i.ItemID), MIN(i.ItemID) INTO iCount, iItemID
        FROM ICItems i
            LEFT JOIN ICItemVendors iv ON iv.ItemID = i.ItemID
            LEFT JOIN ICItemVendorMfgNumbers h ON h.ItemID = i.ItemID
        WHERE i.Active = 1 AND i.ServiceCodeID IS NOT NULL
            AND (i.PrefMfgNumber = vs_Item OR iv.MfgNumber = vs_Item OR h.MfgNumber = vs_Item);
    END IF;
    RETURN IF(iCount = 1, iItemID, -iCount);
END //

-- The quantity of an item (serial number '' = not serialized) that a bin holds.
CREATE FUNCTION fnRT_BinQuantity(vi_ItemID INT, vi_BinID INT, vs_SerialNumber VARCHAR(50)) RETURNS DOUBLE
    READS SQL DATA
BEGIN
    RETURN (SELECT COALESCE(SUM(inv.Quantity), 0)
            FROM ICInventory inv
            WHERE inv.ItemID = vi_ItemID AND inv.BinID = vi_BinID
                AND inv.SerialNumber = COALESCE(vs_SerialNumber, ''));
END //

-- The part of fnRT_BinQuantity that is not allocated to open calls, as the transfer pages count
-- it: none of a serial number allocated to a call (ICSerialNumbers.Substatus 'A'), and of an
-- item's standard stock at most its warehouse's unallocated quantity (StandardQty - Allocated).
CREATE FUNCTION fnRT_BinUnallocatedQuantity(vi_ItemID INT, vi_BinID INT, vs_SerialNumber VARCHAR(50)) RETURNS DOUBLE
    READS SQL DATA
BEGIN
    DECLARE dOnHand DOUBLE DEFAULT fnRT_BinQuantity(vi_ItemID, vi_BinID, vs_SerialNumber);
    IF EXISTS (SELECT 1 FROM ICSerialNumbers s
               WHERE s.ItemID = vi_ItemID AND s.SerialNumber = vs_SerialNumber AND s.Substatus = 'A') THEN
        RETURN 0;
    END IF;
    RETURN LEAST(dOnHand, COALESCE((
        SELECT GREATEST(w.StandardQty - w.Allocated, 0)
        FROM ICBins b
            INNER JOIN ICStockTypes st ON st.StockTypeID = b.StockTypeID AND st.StockType = 'Standard'
            INNER JOIN ICItemWarehouses w ON w.WarehouseID = b.WarehouseID AND w.ItemID = vi_ItemID
        WHERE b.BinID = vi_BinID), dOnHand));
END //

-- Adds an item line (Quantity units, or the one unit of SerialNumber for a serialized item) to
-- the user's pending transfer from SourceBinID to DestinationBinID, creating the transfer on the
-- first line; a further quantity of an item already on it is added to its line. The source bin
-- must hold the transfer's whole quantity of the item unallocated, and the pending transfer's
-- bins must be these two.
CREATE PROCEDURE RT_TransferItemAdd(
    IN UserID VARCHAR(50),
    IN Item VARCHAR(50),
    IN Quantity INT,
    IN SerialNumber VARCHAR(50),
    IN SourceBinID INT,
    IN DestinationBinID INT,
    OUT ErrMessage VARCHAR(255))
proc: BEGIN
    DECLARE sUserID VARCHAR(50) DEFAULT UserID;
    DECLARE sSerial VARCHAR(50) DEFAULT COALESCE(SerialNumber, '');
    DECLARE iQty INT DEFAULT COALESCE(Quantity, 1);
    DECLARE iSrcBinID INT DEFAULT SourceBinID;
    DECLARE iDestBinID INT DEFAULT DestinationBinID;
    DECLARE iItemID INT DEFAULT fnRT_TransferItemID(Item);
    DECLARE sItem VARCHAR(50);
    DECLARE bSerialized TINYINT(1);
    DECLARE iTransferID INT;
    DECLARE dOnHand DOUBLE;
    DECLARE dPending DOUBLE;
    SET ErrMessage = '';

    IF iItemID <= 0 THEN
        SET ErrMessage = CONCAT('Item ', COALESCE(Item, ''), ' could not be identified.');
        LEAVE proc;
    END IF;
    SET sItem = (SELECT i.Item FROM ICItems i WHERE i.ItemID = iItemID);
    SET bSerialized = (SELECT i.Serialized FROM ICItems i WHERE i.ItemID = iItemID);

    IF NOT EXISTS (SELECT 1 FROM ICBins b WHERE b.BinID = iSrcBinID)
        OR NOT EXISTS (SELECT 1 FROM ICBins b WHERE b.BinID = iDestBinID) THEN
        SET ErrMessage = 'The source or destination bin does not exist.';
        LEAVE proc;
    END IF;
    IF iSrcBinID = iDestBinID THEN
        SET ErrMessage = 'The source and destination bins must differ.';
        LEAVE proc;
    END IF;
    IF iQty <= 0 THEN
        SET ErrMessage = 'The quantity must be a positive value.';
        LEAVE proc;
    END IF;
    IF bSerialized = 1 AND sSerial = '' THEN
        SET ErrMessage = CONCAT('Item ', sItem, ' is serialized: a serial number is required.');
        LEAVE proc;
    END IF;
    IF bSerialized = 0 AND sSerial <> '' THEN
        SET ErrMessage = CONCAT('Item ', sItem, ' is not serialized.');
        LEAVE proc;
    END IF;
    IF bSerialized = 1 AND iQty <> 1 THEN
        SET ErrMessage = CONCAT('Item ', sItem, ' is serialized: each serial number is one unit.');
        LEAVE proc;
    END IF;

    SET iTransferID = (SELECT MIN(t.QTransferID) FROM ICQTransfers t WHERE t.UserID = sUserID AND t.AdHocID = 1);
    IF EXISTS (SELECT 1 FROM ICQTransferSources ts
               WHERE ts.QTransferID = iTransferID AND ts.BinID <> iSrcBinID)
        OR EXISTS (SELECT 1 FROM ICQTransferDestinations td
                   WHERE td.QTransferID = iTransferID AND td.BinID <> iDestBinID) THEN
        SET ErrMessage = 'A pending transfer between other bins exists: post or cancel it first.';
        LEAVE proc;
    END IF;

    SET dOnHand = fnRT_BinUnallocatedQuantity(iItemID, iSrcBinID, sSerial);
    SET dPending = (SELECT COALESCE(SUM(ts.Quantity), 0) FROM ICQTransferSources ts
                    WHERE ts.QTransferID = iTransferID AND ts.ItemID = iItemID AND ts.SerialNumber = sSerial);
    IF bSerialized = 1 AND dOnHand <= 0 THEN
        SET ErrMessage = CONCAT('Serial number ', sSerial, ' of item ', sItem, ' is not in the source bin.');
        LEAVE proc;
    END IF;
    IF bSerialized = 1 AND dPending > 0 THEN
        SET ErrMessage = CONCAT('Serial number ', sSerial, ' of item ', sItem, ' is already on this transfer.');
        LEAVE proc;
    END IF;
    IF dPending + iQty > dOnHand THEN
        SET ErrMessage = CONCAT('The source bin holds only ', dOnHand, ' of item ', sItem, '.');
        LEAVE proc;
    END IF;

    IF iTransferID IS NULL THEN
        INSERT INTO ICQTransfers (UserID, AdHocID) VALUES (sUserID, 1);
        SET iTransferID = LAST_INSERT_ID();
    END IF;
    IF dPending > 0 THEN
        UPDATE ICQTransferSources ts SET ts.Quantity = ts.Quantity + iQty
        WHERE ts.QTransferID = iTransferID AND ts.ItemID = iItemID AND ts.SerialNumber = sSerial;
        UPDATE ICQTransferDestinations td SET td.Quantity = td.Quantity + iQty
        WHERE td.QTransferID = iTransferID AND td.ItemID = iItemID AND td.SerialNumber = sSerial;
    ELSE
        INSERT INTO ICQTransferSources (QTransferID, ItemID, SerialNumber, BinID, Quantity)
        VALUES (iTransferID, iItemID, sSerial, iSrcBinID, iQty);
        INSERT INTO ICQTransferDestinations (QTransferID, ItemID, SerialNumber, BinID, Quantity)
        VALUES (iTransferID, iItemID, sSerial, iDestBinID, iQty);
    END IF;
END //

-- Changes a line of the user's pending transfer: with OldSerialNumber NULL the quantity of the
-- item's line (the source bin must hold it unallocated), else the serial number OldSerialNumber
-- of the item to NewSerialNumber (which must be in the source bin, unallocated, and not on the
-- transfer yet).
CREATE PROCEDURE RT_TransferItemUpdate(
    IN UserID VARCHAR(50),
    IN Item VARCHAR(50),
    IN Quantity INT,
    IN OldSerialNumber VARCHAR(50),
    IN NewSerialNumber VARCHAR(50),
    OUT ErrMessage VARCHAR(255))
proc: BEGIN
    DECLARE sUserID VARCHAR(50) DEFAULT UserID;
    DECLARE iItemID INT DEFAULT fnRT_TransferItemID(Item);
    DECLARE sOld VARCHAR(50) DEFAULT OldSerialNumber;
    DECLARE sNew VARCHAR(50) DEFAULT COALESCE(NewSerialNumber, '');
    DECLARE iQty INT DEFAULT COALESCE(Quantity, 1);
    DECLARE sItem VARCHAR(50);
    DECLARE iTransferID INT;
    DECLARE iSrcBinID INT;
    DECLARE dOnHand DOUBLE;
    SET ErrMessage = '';

    IF iItemID <= 0 THEN
        SET ErrMessage = CONCAT('Item ', COALESCE(Item, ''), ' could not be identified.');
        LEAVE proc;
    END IF;
    SET sItem = (SELECT i.Item FROM ICItems i WHERE i.ItemID = iItemID);
    SET iTransferID = (SELECT MIN(t.QTransferID) FROM ICQTransfers t WHERE t.UserID = sUserID AND t.AdHocID = 1);
    SET iSrcBinID = (SELECT MIN(ts.BinID) FROM ICQTransferSources ts
                     WHERE ts.QTransferID = iTransferID AND ts.ItemID = iItemID
                         AND ts.SerialNumber = COALESCE(sOld, ''));
    IF iSrcBinID IS NULL THEN
        SET ErrMessage = CONCAT('Item ', sItem, ' is not on the pending transfer.');
        LEAVE proc;
    END IF;

    IF sOld IS NULL THEN
        IF iQty <= 0 THEN
            SET ErrMessage = 'The quantity must be a positive value.';
            LEAVE proc;
        END IF;
        SET dOnHand = fnRT_BinUnallocatedQuantity(iItemID, iSrcBinID, '');
        IF iQty > dOnHand THEN
            SET ErrMessage = CONCAT('The source bin holds only ', dOnHand, ' of item ', sItem, '.');
            LEAVE proc;
        END IF;
        UPDATE ICQTransferSources ts SET ts.Quantity = iQty
        WHERE ts.QTransferID = iTransferID AND ts.ItemID = iItemID AND ts.SerialNumber = '';
        UPDATE ICQTransferDestinations td SET td.Quantity = iQty
        WHERE td.QTransferID = iTransferID AND td.ItemID = iItemID AND td.SerialNumber = '';
    ELSE
        IF sNew = '' THEN
            SET ErrMessage = CONCAT('Item ', sItem, ' is serialized: a serial number is required.');
            LEAVE proc;
        END IF;
        IF fnRT_BinUnallocatedQuantity(iItemID, iSrcBinID, sNew) <= 0 THEN
            SET ErrMessage = CONCAT('Serial number ', sNew, ' of item ', sItem, ' is not in the source bin.');
            LEAVE proc;
        END IF;
        IF EXISTS (SELECT 1 FROM ICQTransferSources ts
                   WHERE ts.QTransferID = iTransferID AND ts.ItemID = iItemID AND ts.SerialNumber = sNew) THEN
            SET ErrMessage = CONCAT('Serial number ', sNew, ' of item ', sItem, ' is already on this transfer.');
            LEAVE proc;
        END IF;
        UPDATE ICQTransferSources ts SET ts.SerialNumber = sNew
        WHERE ts.QTransferID = iTransferID AND ts.ItemID = iItemID AND ts.SerialNumber = sOld;
        UPDATE ICQTransferDestinations td SET td.SerialNumber = sNew
        WHERE td.QTransferID = iTransferID AND td.ItemID = iItemID AND td.SerialNumber = sOld;
    END IF;
END //

-- Removes the line of an item (SerialNumber NULL or '' = the item's unserialized line) from the
-- user's pending transfer; the transfer goes with its last line.
CREATE PROCEDURE RT_TransferItemRemove(
    IN UserID VARCHAR(50),
    IN Item VARCHAR(50),
    IN SerialNumber VARCHAR(50),
    OUT ErrMessage VARCHAR(255))
proc: BEGIN
    DECLARE sUserID VARCHAR(50) DEFAULT UserID;
    DECLARE sSerial VARCHAR(50) DEFAULT COALESCE(SerialNumber, '');
    DECLARE iItemID INT DEFAULT fnRT_TransferItemID(Item);
    DECLARE iTransferID INT;
    SET ErrMessage = '';

    IF iItemID <= 0 THEN
        SET ErrMessage = CONCAT('Item ', COALESCE(Item, ''), ' could not be identified.');
        LEAVE proc;
    END IF;
    SET iTransferID = (SELECT MIN(t.QTransferID) FROM ICQTransfers t WHERE t.UserID = sUserID AND t.AdHocID = 1);
    IF NOT EXISTS (SELECT 1 FROM ICQTransferSources ts
                   WHERE ts.QTransferID = iTransferID AND ts.ItemID = iItemID AND ts.SerialNumber = sSerial) THEN
        SET ErrMessage = CONCAT('Item ', (SELECT i.Item FROM ICItems i WHERE i.ItemID = iItemID), ' is not on the pending transfer.');
        LEAVE proc;
    END IF;
    DELETE FROM ICQTransferSources
    WHERE QTransferID = iTransferID AND ItemID = iItemID AND ICQTransferSources.SerialNumber = sSerial;
    DELETE FROM ICQTransferDestinations
    WHERE QTransferID = iTransferID AND ItemID = iItemID AND ICQTransferDestinations.SerialNumber = sSerial;
    IF NOT EXISTS (SELECT 1 FROM ICQTransferSources ts WHERE ts.QTransferID = iTransferID) THEN
        DELETE FROM ICQTransfers WHERE QTransferID = iTransferID;
    END IF;
END //

-- Discards the user's pending transfer, if there is one.
CREATE PROCEDURE RT_TransferRemove(
    IN UserID VARCHAR(50),
    OUT ErrMessage VARCHAR(255))
BEGIN
    DECLARE sUserID VARCHAR(50) DEFAULT UserID;
    SET ErrMessage = '';
    DELETE td FROM ICQTransferDestinations td
        INNER JOIN ICQTransfers t ON t.QTransferID = td.QTransferID
    WHERE t.UserID = sUserID AND t.AdHocID = 1;
    DELETE ts FROM ICQTransferSources ts
        INNER JOIN ICQTransfers t ON t.QTransferID = ts.QTransferID
    WHERE t.UserID = sUserID AND t.AdHocID = 1;
    DELETE t FROM ICQTransfers t WHERE t.UserID = sUserID AND t.AdHocID = 1;
END //

-- Posts the user's pending transfer: every line's quantity (or serial number) moves from the
-- source bin to the destination bin (RT_ICTransfer), then the pending transfer is removed. The
-- source bin must still hold every line.
CREATE PROCEDURE RT_TransferPost(
    IN UserID VARCHAR(50),
    OUT ErrMessage VARCHAR(255))
proc: BEGIN
    DECLARE sUserID VARCHAR(50) DEFAULT UserID;
    DECLARE iTransferID INT;
    DECLARE iLineID INT DEFAULT 0;
    DECLARE sShort VARCHAR(50);
    DECLARE iItemID INT;
    DECLARE sSerial VARCHAR(50);
    DECLARE dQty DOUBLE;
    DECLARE iSrcBinID INT;
    DECLARE iDestBinID INT;
    SET ErrMessage = '';

    SET iTransferID = (SELECT MIN(t.QTransferID) FROM ICQTransfers t WHERE t.UserID = sUserID AND t.AdHocID = 1);
    IF NOT EXISTS (SELECT 1 FROM ICQTransferSources ts WHERE ts.QTransferID = iTransferID) THEN
        SET ErrMessage = 'There are no items on this transfer.';
        LEAVE proc;
    END IF;
    SET sShort = (SELECT MIN(i.Item)
                  FROM ICQTransferSources ts
                      INNER JOIN ICItems i ON i.ItemID = ts.ItemID
                  WHERE ts.QTransferID = iTransferID
                      AND ts.Quantity > fnRT_BinQuantity(ts.ItemID, ts.BinID, ts.SerialNumber));
    IF sShort IS NOT NULL THEN
        SET ErrMessage = CONCAT('The source bin no longer holds the quantity of item ', sShort, ' on this transfer.');
        LEAVE proc;
    END IF;

    line_loop: LOOP
        SET iLineID = (SELECT MIN(ts.ICQTransferSourceID) FROM ICQTransferSources ts
                       WHERE ts.QTransferID = iTransferID AND ts.ICQTransferSourceID > iLineID);
        IF iLineID IS NULL THEN
            LEAVE line_loop;
        END IF;
        SELECT ts.ItemID, ts.SerialNumber, ts.Quantity, ts.BinID, td.BinID
            INTO iItemID, sSerial, dQty, iSrcBinID, iDestBinID
        FROM ICQTransferSources ts
            INNER JOIN ICQTransferDestinations td ON td.QTransferID = ts.QTransferID
                AND td.ItemID = ts.ItemID AND td.SerialNumber = ts.SerialNumber
        WHERE ts.ICQTransferSourceID = iLineID
        LIMIT 1;
        CALL RT_ICTransfer(iItemID, sSerial, dQty, NULL, iSrcBinID, NULL, iDestBinID,
                           'RemoteTech bin transfer', sUserID, NULL, NULL);
    END LOOP line_loop;

    CALL RT_TransferRemove(sUserID, ErrMessage);
END //

-- Moves Quantity of an item (or the unit of SerialNumber) from the source bin to the destination
-- bin: the bins' stock rows (ICInventory), the warehouses' quantities of the bins' stock types
-- (ICItemWarehouses) and the item's standard quantity when the stock type changes. A bin left
-- NULL is the warehouse's bin holding the stock (source) or its first active bin (destination).
-- With a transfer order line (vi_TOID, vi_TODetailID) the line's Transfered grows by the quantity.
-- Stock the source bin lacks is an error.
CREATE PROCEDURE RT_ICTransfer(
    IN ItemID INT,
    IN SerialNumber VARCHAR(50),
    IN Quantity DOUBLE,
    IN SrcWarehouseID INT,
    IN SrcBinID INT,
    IN DestWarehouseID INT,
    IN DestBinID INT,
    IN Description VARCHAR(255),
    IN UserID VARCHAR(50),
    IN vi_TOID INT,
    IN vi_TODetailID INT)
BEGIN
    DECLARE iItemID INT DEFAULT ItemID;
    DECLARE sSerial VARCHAR(50) DEFAULT COALESCE(SerialNumber, '');
    DECLARE dQty DOUBLE DEFAULT COALESCE(Quantity, 0);
    DECLARE sUserID VARCHAR(50) DEFAULT UserID;
    DECLARE iSrcBinID INT DEFAULT SrcBinID;
    DECLARE iDestBinID INT DEFAULT DestBinID;
    DECLARE iSrcWhsID INT;
    DECLARE iDestWhsID INT;
    DECLARE sSrcType VARCHAR(25);
    DECLARE sDestType VARCHAR(25);
    DECLARE sMessage VARCHAR(255);

    IF iSrcBinID IS NULL THEN
        SET iSrcBinID = (SELECT MIN(inv.BinID) FROM ICInventory inv
                         WHERE inv.WarehouseID = SrcWarehouseID AND inv.ItemID = iItemID
                             AND inv.SerialNumber = sSerial AND inv.Quantity > 0);
    END IF;
    IF iDestBinID IS NULL THEN
        SET iDestBinID = (SELECT MIN(b.BinID) FROM ICBins b WHERE b.WarehouseID = DestWarehouseID AND b.Active = 1);
    END IF;
    SET iSrcWhsID = (SELECT b.WarehouseID FROM ICBins b WHERE b.BinID = iSrcBinID);
    SET iDestWhsID = (SELECT b.WarehouseID FROM ICBins b WHERE b.BinID = iDestBinID);
    SET sSrcType = (SELECT st.StockType FROM ICBins b INNER JOIN ICStockTypes st ON st.StockTypeID = b.StockTypeID WHERE b.BinID = iSrcBinID);
    SET sDestType = (SELECT st.StockType FROM ICBins b INNER JOIN ICStockTypes st ON st.StockTypeID = b.StockTypeID WHERE b.BinID = iDestBinID);

    IF iSrcWhsID IS NULL OR iDestWhsID IS NULL THEN
        SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'The source or destination bin of the transfer does not exist.';
    END IF;
    IF dQty <= 0 THEN
        SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'The quantity to transfer must be a positive value.';
    END IF;
    IF fnRT_BinQuantity(iItemID, iSrcBinID, sSerial) < dQty THEN
        SET sMessage = CONCAT('The source bin does not hold the quantity of item ',
                              COALESCE((SELECT i.Item FROM ICItems i WHERE i.ItemID = iItemID), ''),
                              IF(sSerial = '', '', CONCAT(' serial number ', sSerial)), ' to transfer.');
        SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = sMessage;
    END IF;

    -- bin stock
    UPDATE ICInventory inv SET inv.Quantity = inv.Quantity - dQty
    WHERE inv.ItemID = iItemID AND inv.BinID = iSrcBinID AND inv.SerialNumber = sSerial;
    DELETE FROM ICInventory
    WHERE ICInventory.ItemID = iItemID AND BinID = iSrcBinID AND ICInventory.SerialNumber = sSerial
        AND ICInventory.Quantity <= 0;
    IF EXISTS (SELECT 1 FROM ICInventory inv
               WHERE inv.ItemID = iItemID AND inv.BinID = iDestBinID AND inv.SerialNumber = sSerial) THEN
        UPDATE ICInventory inv SET inv.Quantity = inv.Quantity + dQty
        WHERE inv.ItemID = iItemID AND inv.BinID = iDestBinID AND inv.SerialNumber = sSerial;
    ELSE
        INSERT INTO ICInventory (ItemID, WarehouseID, BinID, SerialNumber, Quantity)
        VALUES (iItemID, iDestWhsID, iDestBinID, sSerial, dQty);
    END IF;

    -- warehouse quantities by stock type, and the item's standard quantity
    UPDATE ICItemWarehouses iw
    SET iw.StandardQty = iw.StandardQty - IF(sSrcType = 'Standard', dQty, 0),
        iw.DefectiveQty = iw.DefectiveQty - IF(sSrcType = 'Defective', dQty, 0),
        iw.UnavailableQty = iw.UnavailableQty - IF(sSrcType = 'Unavailable', dQty, 0)
    WHERE iw.ItemID = iItemID AND iw.WarehouseID = iSrcWhsID;
    INSERT INTO ICItemWarehouses (ItemID, WarehouseID, StandardQty, DefectiveQty, UnavailableQty)
    VALUES (iItemID, iDestWhsID, IF(sDestType = 'Standard', dQty, 0),
            IF(sDestType = 'Defective', dQty, 0), IF(sDestType = 'Unavailable', dQty, 0))
    ON DUPLICATE KEY UPDATE
        StandardQty = StandardQty + VALUES(StandardQty),
        DefectiveQty = DefectiveQty + VALUES(DefectiveQty),
        UnavailableQty = UnavailableQty + VALUES(UnavailableQty);
    UPDATE ICItems i
    SET i.StandardQty = i.StandardQty + IF(sDestType = 'Standard', dQty, 0) - IF(sSrcType = 'Standard', dQty, 0)
    WHERE i.ItemID = iItemID;

    -- the transfer order line
    IF vi_TOID IS NOT NULL THEN
        UPDATE ICTransferOrderDetails tod
        SET tod.Transfered = tod.Transfered + dQty, tod.UpdatorID = sUserID, tod.LastUpdate = NOW()
        WHERE tod.TOID = vi_TOID AND tod.DetailID = COALESCE(vi_TODetailID, 1);
    END IF;
END //

DELIMITER ;
