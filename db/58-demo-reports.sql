-- The report rows of the demo calls that have none (calls 1-3, 1000, 1302): an open call has its
-- report from its creation on, here with the totals of the call's labor and material lines.
USE rt_demo;

INSERT INTO SCQReports (CallID, ContractID, BillCodeID, TravelAmount, LaborAmount, MaterialAmount, LastUpdate)
SELECT c.CallID, c.ContractID, c.BillCodeID,
    COALESCE((SELECT SUM(l.TravelAmount) FROM SCQReportLabors l WHERE l.CallID = c.CallID), 0),
    COALESCE((SELECT SUM(l.Amount) FROM SCQReportLabors l WHERE l.CallID = c.CallID), 0),
    COALESCE((SELECT SUM(m.AmountHome) FROM SCQReportMaterials m WHERE m.CallID = c.CallID), 0),
    NOW()
FROM SCCalls c
WHERE NOT EXISTS (SELECT 1 FROM SCQReports r WHERE r.CallID = c.CallID);
