-- The stored procedures of sign-in, password change, configuration and the lists the
-- application loads with its configuration. Parameters are named as the callers name them,
-- without the '@'; a NULL parameter means "use the default".
USE rt_demo;

DELIMITER //

-- A registry value: the key is the SubKey chain (parts joined by '\') under the key ParentID
-- (0 = the top). Type and Value come back NULL when the key or the value does not exist.
CREATE PROCEDURE Co_GetRegValue(
    IN vi_ParentID INT,
    IN vs_SubKey VARCHAR(255),
    IN vs_Name VARCHAR(50),
    OUT rs_Type VARCHAR(2),
    OUT rs_Value VARCHAR(255))
BEGIN
    DECLARE iKeyID INT DEFAULT COALESCE(vi_ParentID, 0);
    DECLARE sPath VARCHAR(255) DEFAULT COALESCE(vs_SubKey, '');
    DECLARE sPart VARCHAR(255);
    SET rs_Type = NULL, rs_Value = NULL;
    WHILE iKeyID IS NOT NULL AND sPath <> '' DO
        SET sPart = SUBSTRING_INDEX(sPath, CHAR(92), 1);
        SET sPath = IF(LOCATE(CHAR(92), sPath) > 0, SUBSTRING(sPath, LOCATE(CHAR(92), sPath) + 1), '');
        SET iKeyID = (SELECT KeyID FROM CoRegKeys WHERE ParentID = iKeyID AND SubKey = sPart);
    END WHILE;
    SELECT Type, Value INTO rs_Type, rs_Value
    FROM CoRegValues
    WHERE KeyID = iKeyID AND Name = vs_Name;
END //

-- A currency (1 = the home currency).
CREATE PROCEDURE RT_GetCurrencyByCurrencyID(
    IN CurrencyID INT,
    IN UserLanguage VARCHAR(10))
BEGIN
    SELECT c.CurrencyID, c.CurrencySymbol, c.Currency, c.MinorUnits, c.ExchangeRate
    FROM SHCurrencies c
    WHERE c.CurrencyID = COALESCE(CurrencyID, 1);
END //

-- The technician and the call, labor and times of the technician's current dispatch.
CREATE PROCEDURE RT_GetTechStatus(
    IN TechnicianID INT)
BEGIN
    SELECT a.AgentID AS ID,
        a.AgentNumber AS Number,
        a.PrefFullName AS Name,
        a.WorkPhone AS Phone,
        d.CallID AS DispatchedCallID,
        l.ReportLaborID AS DispatchedLaborID,
        c.CallNumber AS DispatchedCallNumber,
        d.DispatchID IS NOT NULL AS Dispatched,
        l.ArrivalDate IS NOT NULL AS Arrived,
        l.DepartureDate IS NOT NULL AS Departed,
        l.DispatchDate,
        l.ArrivalDate,
        l.DepartureDate
    FROM SHAgents a
        LEFT JOIN SCDispatches d ON d.TechnicianID = a.AgentID
        LEFT JOIN SCCalls c ON c.CallID = d.CallID
        LEFT JOIN SCQReportLabors l ON l.DispatchID = d.DispatchID
    WHERE a.AgentID = TechnicianID;
END //

-- The rows of a code table changed since LastSyncDate (NULL = all), read by ordinal:
-- ID, Name, Description, Active, then SortOrder, or for ShOnHold AllowTechAssign and
-- AllowTechRelease. TechCallTypes are the active call types.
CREATE PROCEDURE RT_UtilityTableLoad(
    IN TableName VARCHAR(50),
    IN LastSyncDate DATETIME)
BEGIN
    DECLARE dSince DATETIME DEFAULT COALESCE(LastSyncDate, '1753-01-01');
    CASE TableName
        WHEN 'SCCallTypes' THEN
            SELECT CallTypeID AS ID, CallType AS Name, Description, Active, SortOrder
            FROM SCCallTypes WHERE LastUpdate >= dSince ORDER BY SortOrder, CallType;
        WHEN 'TechCallTypes' THEN
            SELECT CallTypeID AS ID, CallType AS Name, Description, Active, SortOrder
            FROM SCCallTypes WHERE Active = 1 AND LastUpdate >= dSince ORDER BY SortOrder, CallType;
        WHEN 'SCProblem' THEN
            SELECT ProblemCodeID AS ID, ProblemCode AS Name, Description, Active, SortOrder
            FROM SCProblemCodes WHERE LastUpdate >= dSince ORDER BY SortOrder, ProblemCode;
        WHEN 'SCRepair' THEN
            SELECT RepairCodeID AS ID, RepairCode AS Name, Description, Active, SortOrder
            FROM SCRepairCodes WHERE LastUpdate >= dSince ORDER BY SortOrder, RepairCode;
        WHEN 'SHChangeOrderTypes' THEN
            SELECT ChangeOrderTypeID AS ID, ChangeOrderType AS Name, Description, Active
            FROM SHChangeOrderTypes WHERE LastUpdate >= dSince ORDER BY ChangeOrderType;
        WHEN 'SHChangeOrderStatuses' THEN
            SELECT ChangeOrderStatusID AS ID, ChangeOrderStatus AS Name, Description, Active
            FROM SHChangeOrderStatuses WHERE LastUpdate >= dSince ORDER BY ChangeOrderStatus;
        WHEN 'ShOnHold' THEN
            SELECT OnHoldCodeID AS ID, OnHoldCode AS Name, Description, Active, AllowTechAssign, AllowTechRelease
            FROM SHOnHoldCodes WHERE LastUpdate >= dSince ORDER BY SortOrder, OnHoldCode;
        ELSE
            SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'RT_UtilityTableLoad: unknown table';
    END CASE;
END //

-- The bins the technician may use (fnRT_GetTechBins without a call), read by ordinal: BinID,
-- Name, Description, Active, SortOrder; TechBin = a bin of the technician's own warehouse.
CREATE PROCEDURE RT_BinListForTechnicianSelect(
    IN TechnicianID INT)
BEGIN
    SELECT b.BinID, b.Bin AS Name, b.Description, b.Active, b.SortOrder,
        b.WarehouseID = t.WarehouseID AS TechBin
    FROM ICBins b
        INNER JOIN (SELECT DISTINCT tb.BinID FROM fnRT_GetTechBins tb
                    WHERE tb.TechnicianID = TechnicianID AND tb.CallID IS NULL) tb ON tb.BinID = b.BinID
        INNER JOIN SCTechnicians t ON t.TechnicianID = TechnicianID
    ORDER BY b.SortOrder, b.Bin;
END //

-- The warehouses of those bins, read by ordinal: WarehouseID, Name, Description, Active, SortOrder.
CREATE PROCEDURE RT_WarehouseListForTechnicianSelect(
    IN TechnicianID INT)
BEGIN
    SELECT w.WarehouseID, w.Warehouse AS Name, w.Description, w.Active, w.SortOrder
    FROM ICWarehouses w
    WHERE w.WarehouseID IN (SELECT b.WarehouseID FROM ICBins b
                               INNER JOIN fnRT_GetTechBins tb ON tb.BinID = b.BinID
                            WHERE tb.TechnicianID = TechnicianID AND tb.CallID IS NULL)
    ORDER BY w.SortOrder, w.Warehouse;
END //

-- The note types shown for an entity (EntityTypeID = Globals.Constants.NoteEntities) per
-- RTFeatureOptions_ShowCallNotes (NoteTypeID NULL = every active type that is not encrypted):
-- first the encrypted active types (the caller filters them by user), then the technician's
-- rows, then the global rows (TechnicianID NULL); the caller stops at the global rows when the
-- technician has rows of its own.
CREATE PROCEDURE RT_LoadNoteTypes(
    IN TechnicianID INT,
    IN EntityTypeID INT)
BEGIN
    SELECT types.NoteTypeID, types.NoteType, types.Description, types.IsEditable, types.IsSelectable,
        types.Active, types.IsEncrypted, types.PermitAllUsers, types.PermittedUsers, types.TechnicianID
    FROM (
        SELECT 0 AS Part, nt.*, NULL AS TechnicianID
        FROM SHNoteTypes nt
        WHERE nt.IsEncrypted = 1 AND nt.Active = 1
        UNION
        SELECT IF(fo.TechnicianID IS NULL, 2, 1), nt.*, fo.TechnicianID
        FROM RTFeatureOptions_ShowCallNotes fo
            INNER JOIN SHNoteTypes nt ON nt.NoteTypeID = fo.NoteTypeID
                OR (fo.NoteTypeID IS NULL AND nt.Active = 1)
        WHERE fo.EntityTypeID = EntityTypeID AND nt.IsEncrypted = 0
            AND (fo.TechnicianID = TechnicianID OR fo.TechnicianID IS NULL)
    ) types
    ORDER BY types.Part, types.NoteTypeID;
END //

-- Where attachment files are kept and their largest size in MB.
CREATE PROCEDURE WebApp_Attachment_GetFileSettings()
BEGIN
    SELECT MaxSize, LocationPath FROM DBFileSettings LIMIT 1;
END //

DELIMITER ;
