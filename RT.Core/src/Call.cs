/*
 * Holds one service call as a mutable record. It covers identity and numbering, customer and
 * location address, equipment and its preventive-maintenance schedule, scheduling, status and hold
 * codes, billing amounts, and arrays of codes, materials, labor, meter readings, holds and
 * attachments. Every property stores and returns its backing field with no checks, so callers may
 * set and read members in any order. Construction does one piece of real work: the StandardCharge
 * amount is built through CurrencyAmount's parameterless constructor, which reads the home
 * currency from Globals.Environment. Unset strings are null except a few initialised to empty,
 * unset IDs are 0 except IncompleteCodeID, and the sub-object arrays start null.
 */
using System;
using System.Collections.Generic;

namespace prirorel.RemoteTechObj
    {
    public class Call
        {
        #region "Dictionaries"
        /// <summary>
        /// A per-instance map from string keys to arbitrary values, created empty with each call.
        /// Nothing in this class reads or fills it, so its keys are whatever the code using it
        /// agrees on.
        /// </summary>
        public Dictionary<string, object> callEditability = new Dictionary<string, object>();
        #endregion
        #region "Initial properties"
        /// <summary>
        /// A new call reports CallNumber as the literal "(Next)" until a number is assigned.
        /// </summary>
        private string _CallNumber = "(Next)";
        /// <summary>
        /// These six strings start empty rather than null, so Country, Notes, CustomerName,
        /// CustomerNumber, LocationName and LocationNumber can be read without a null check on a
        /// new call. The other string members start null.
        /// </summary>
        private string _Country = "";
        private string _Notes = "";
        private string _CustomerName = "";
        private string _CustomerNumber = "";
        private string _LocationName = "";
        private string _LocationNumber = "";
        /// <summary>
        /// Starts at -1 rather than 0 like the other IDs, so a new call can be told apart from one
        /// whose IncompleteCodeID was set to 0.
        /// </summary>
        private int _IncompleteCodeID = -1;
        /// <summary>
        /// Built with the parameterless CurrencyAmount constructor, so constructing any Call reads
        /// the home currency ID, symbol, name and minor units from Globals.Environment and sets an
        /// exchange rate of 1. StandardCharge exposes this same object.
        /// </summary>
        private CurrencyAmount _StandardAmount = new CurrencyAmount();
        /// <summary>
        /// FailMessage starts empty, while FailType, declared further down, starts at 0.
        /// </summary>
        public string FailMessage = "";
        #endregion

        #region "Sub-Objects"
        /// <summary>
        /// All these sub-object arrays start null, not empty, so a foreach over them on a new call
        /// throws unless it checks for null first.
        /// </summary>
        public eaCodeType[] ProblemCodes;
        public eaCodeType[] RepairCodes;
        public Material[] MaterialsUsed;
        public NeededMaterial[] MaterialsNeeded;
        public Labor[] LaborRecords;
        public CallMeter[] MeterReadings;
        public CallHold[] Holds;
        public Attachment[] Attachments;
        #endregion
        #region "Variables"
        private int _EquipmentID;
        private string _EquipmentNumber;
        private int _ItemID;
        private string _Item;
        private string _EquipmentItemDescription;
        private string _SerialNumber;
        private int _MakeID;
        private string _MakeNumber;
        private int _ModelID;
        private string _ModelNumber;
        private bool _CreateEquipment;
        private int _CallID;
        /// <summary>
        /// ServerCallID is stored apart from CallID, and the class never copies one into the other.
        /// The explicit 0 and false match the type defaults.
        /// </summary>
        private int _ServerCallID = 0;
        private bool _ForceSave = false;
        /// <summary>
        /// Unset DateTime fields hold DateTime.MinValue rather than null, so an unassigned date
        /// reads as that value.
        /// </summary>
        private DateTime _CloseDate;
        private int _WorkOrderID;
        private int _OnHoldCodeID;
        private string _OnHoldCodeDescription;
        private int _EstimatedDuration;
        private DateTime _CallDate;
        private DateTime _EstStartDate;
        private int _CustomerID;
        private int _LocationID;
        private string _IncompleteRemarks;
        private int _IncompleteDeliveryMethodID;
        private DateTime _IncompleteRequiredDate;
        private string _Description;
        private string _Phone;
        private string _Email;
        private string _PostalCode;
        private string _State;
        private string _City;
        private string _Address;
        private string _Status;
        private int _Rank;
        private string _Priority;
        private int _PriorityID;
        private string _CallType;
        private int _CallTypeID;
        private int _DefaultActivityCodeID;
        private int _DefaultDeliveryMethodID;
        private string _Territory;
        private string _ItemDescription;
        private DateTime _DueDate;
        private int _TechnicianID;
        private string _Technician;
        private string _TechnicianName;
        /// <summary>
        /// Assistants is a public array kept beside the single TechnicianID, Technician and
        /// TechnicianName values. It starts null, and nothing here links it to PrimaryTechnician.
        /// </summary>
        public Technician[] Assistants;
        private string _WorkOrderNumber;
        private DateTime _WarrantyDate;
        private string _IPAddress;
        private string _MACAddress;
        private bool _PreventativeMaintenance;
        private bool _UseStandardAdjustment;
        private bool _HasStandardAdjustment;
        private string _MiscDescription;
        private string _StandardDescription;
        private bool _IsActive;
        private bool _ExistsOnServer;
        private int _CancelCodeID;
        private string _CancelDescription;
        private int _TermID;
        private DateTime _CheckOutTime;
        private int _ContractID;
        private string _ContractNumber;
        private string _BillCode;
        private int _CallOrder;
        /// <summary>
        /// These public fields are read and written directly. They start at their type defaults: 0,
        /// false, null or DateTime.MinValue.
        /// </summary>
        public int FailType;
        public int DelayCodeID;
        public string DelayCode;
        public bool ServerHold;
        public DateTime LastUpdate;
        public string EquipmentContact;
        public string EquipmentContactPhone;
        public string EquipmentContactFax;
        public string EquipmentLocationRemarks;
        public string EquipmentItemPrimaryNote;
        public string PONumber;
        public string TermCode;
        /// <summary>
        /// The date-based PM values and the meter-based ones are stored independently, and both
        /// use-flags may be true at once. The class never computes a due date or due meter from the
        /// last-performed value plus the interval; each is whatever was assigned.
        /// </summary>
        private DateTime _InstallDate;
        private bool _PMUseDate;
        private int _PMDateInterval;
        private DateTime _PMDateDue;
        private DateTime _PMDateLastPerformed;
        private bool _PMUseMeter;
        private double _PMMeterInterval;
        private double _PMMeterDue;
        private double _PMMeterLastPerformed;
        /// <summary>
        /// The time-entry values start at false and 0. Nothing here keeps TimeEntryStarted
        /// consistent with TimeCardID, TempEntryID or DayID.
        /// </summary>
        private bool _TimeEntryStarted;
        private int _TimeCardID;
        private int _TempEntryID;
        private int _DayID;
        private DateTime _ModifiedDate;
        #endregion
        #region "Currency"

        /// <summary>
        /// These currency fields belong to the call itself and are separate from the CurrencyAmount
        /// objects below. Nothing keeps them consistent with any amount's CurrencyID, symbol or
        /// rate, and ExchangeRate here is 0 until set.
        /// </summary>
        public int CurrencyID { get; set; }
        public string Symbol { get; set; }
        public string Currency { get; set; }
        public decimal ExchangeRate { get; set; }
        public int MinorUnits { get; set; }

        /// <summary>
        /// Unlike StandardCharge, the travel, labor, material, misc, subtotal and tax amounts are
        /// auto-properties that start null. No total is computed from them here, so SubTotal holds
        /// only what was assigned.
        /// </summary>
        public CurrencyAmount TravelAmount { get; set; }

        public CurrencyAmount LaborAmount { get; set; }

        public CurrencyAmount MaterialAmount { get; set; }

        public CurrencyAmount MiscAmount { get; set; }

        public CurrencyAmount SubTotal { get; set; }

        public CurrencyAmount Tax { get; set; }

        /// <summary>
        /// TaxKnown is a separate flag, and Tax is not checked against it.
        /// </summary>
        public bool TaxKnown { get; set; }
        #endregion

        /// <summary>
        /// Starts null and is independent of TechnicianID, Technician and TechnicianName; setting
        /// one does not update the others.
        /// </summary>
        public Technician PrimaryTechnician { get; set; }

        // repair call related, 2018.08.22
        public int CallerID { get; set; }
        /// <summary>
        /// Caller and sales-rep details are stored as an ID plus display strings, with no lookup
        /// between them. Both IDs start at 0.
        /// </summary>
        public string Caller { get; set; }
        public string CallerEmail { get; set; }
        public string CallerPhone { get; set; }
        public int SalesRepID { get; set; }
        public string SalesRep { get; set; }
        public string SalesRepEmail { get; set; }
        public string SalesRepPhone { get; set; }

        #region "Instance Properties"
        /// <summary>
        /// Each property below is a straight pass-through to its backing field, with no validation
        /// or change tracking. CheckOutTime therefore reads DateTime.MinValue until it is set.
        /// </summary>
        public DateTime CheckOutTime
            {
            get { return _CheckOutTime; }
            set { _CheckOutTime = value; }
            }
        public int TermID
            {
            get { return _TermID; }
            set { _TermID = value; }
            }
        public int CancelCodeID
            {
            get { return _CancelCodeID; }
            set { _CancelCodeID = value; }
            }
         public string CancelDescription
            {
            get { return _CancelDescription; }
            set { _CancelDescription = value; }
            }
        /// <summary>
        /// ExistsOnServer is an independent flag: setting ServerCallID does not change it, and
        /// setting it does not change ServerCallID.
        /// </summary>
        public bool ExistsOnServer
            {
            get { return _ExistsOnServer; }
            set { _ExistsOnServer = value; }
            }
        /// <summary>
        /// A new call reads as inactive until IsActive is set true.
        /// </summary>
        public bool IsActive
            {
            get { return _IsActive; }
            set { _IsActive = value; }
            }
        public int EquipmentID
            {
            get { return _EquipmentID; }
            set { _EquipmentID = value; }
            }
        public string EquipmentNumber
            {
            get { return _EquipmentNumber; }
            set { _EquipmentNumber = value; }
            }
        public int ItemID
            {
            get { return _ItemID; }
            set { _ItemID = value; }
            }
        public string Item
            {
            get { return _Item; }
            set { _Item = value; }
            }
        public string EquipmentItemDescription
            {
            get { return _EquipmentItemDescription; }
            set { _EquipmentItemDescription = value; }
            }
        public DateTime InstallDate
            {
            get { return _InstallDate; }
            set { _InstallDate = value; }
            }
        public string SerialNumber
            {
            get { return _SerialNumber; }
            set { _SerialNumber = value; }
            }
        public int MakeID
            {
            get { return _MakeID; }
            set { _MakeID = value; }
            }
        public string MakeNumber
            {
            get { return _MakeNumber; }
            set { _MakeNumber = value; }
            }
        public int ModelID
            {
            get { return _ModelID; }
            set { _ModelID = value; }
            }
        public string ModelNumber
            {
            get { return _ModelNumber; }
            set { _ModelNumber = value; }
            }
        /// <summary>
        /// CreateEquipment is only a flag; setting it does not clear or fill EquipmentID or the
        /// equipment fields.
        /// </summary>
        public bool CreateEquipment
             {
            get { return _CreateEquipment; }
            set { _CreateEquipment = value; }
             }
        public int CallID
            {
            get { return _CallID; }
            set { _CallID = value; }
            }
        public int ServerCallID
            {
            get { return _ServerCallID; }
            set { _ServerCallID = value; }
            }
        public Boolean ForceSave
            {
            get { return _ForceSave; }
            set { _ForceSave = value; }
            }
        /// <summary>
        /// Returns "(Next)" until a real number is assigned.
        /// </summary>
        public string CallNumber
            {
            get { return _CallNumber; }
            set { _CallNumber = value; }
            }
        public string WorkOrderNumber
            {
            get { return _WorkOrderNumber; }
            set { _WorkOrderNumber = value; }
            }
        public string TechnicianName
            {
            get { return _TechnicianName; }
            set { _TechnicianName = value; }
            }
        public string Technician
            {
            get { return _Technician; }
            set { _Technician = value; }
            }
        public int TechnicianID
            {
            get { return _TechnicianID; }
            set { _TechnicianID = value; }
            }
        public DateTime DueDate
            {
            get { return _DueDate; }
            set { _DueDate = value; }
            }
        public string ItemDescription
            {
            get { return _ItemDescription; }
            set { _ItemDescription = value; }
            }
        public string Territory
            {
            get { return _Territory; }
            set { _Territory = value; }
            }
        public int CallTypeID
            {
            get { return _CallTypeID; }
            set { _CallTypeID = value; }
            }
        public int DefaultActivityCodeID
            {
            get { return _DefaultActivityCodeID; }
            set { _DefaultActivityCodeID = value; }
            }
        public int DefaultDeliveryMethodID
            {
            get { return _DefaultDeliveryMethodID; }
            set { _DefaultDeliveryMethodID = value; }
            }
        public string CallType
            {
            get { return _CallType; }
            set { _CallType = value; }
            }
        public int PriorityID
            {
            get { return _PriorityID; }
            set { _PriorityID = value; }
            }
        /// <summary>
        /// PriorityCode reads and writes _Priority; there is no property named Priority.
        /// </summary>
        public string PriorityCode
            {
            get { return _Priority; }
            set { _Priority = value; }
            }
        public int Rank
            {
            get { return _Rank; }
            set { _Rank = value; }
            }
        public string Status
            {
            get { return _Status; }
            set { _Status = value; }
            }
        public string Address
            {
            get { return _Address; }
            set { _Address = value; }
            }
        public int ContractID
            {
            get { return _ContractID; }
            set { _ContractID = value; }
            }
        public string ContractNumber
            {
            get { return _ContractNumber; }
            set { _ContractNumber = value; }
            }
        public string BillCode
            {
            get { return _BillCode; }
            set { _BillCode = value; }
            }
        public string City
            {
            get { return _City; }
            set { _City = value; }
            }
        public string State
            {
            get { return _State; }
            set { _State = value; }
            }
        /// <summary>
        /// Zip is backed by _PostalCode, and there is no PostalCode property.
        /// </summary>
        public string Zip
            {
            get { return _PostalCode; }
            set { _PostalCode = value; }
            }
        public string Phone
            {
            get { return _Phone; }
            set { _Phone = value; }
            }
        public string Email
            {
            get { return _Email; }
            set { _Email = value; }
            }
        public string Description
            {
            get { return _Description; }
            set { _Description = value; }
            }
        /// <summary>
        /// Returns -1 on a new call.
        /// </summary>
        public int IncompleteCodeID
            {
            get { return _IncompleteCodeID; }
            set { _IncompleteCodeID = value; }
            }
        public int IncompleteDeliveryMethodID
            {
            get { return _IncompleteDeliveryMethodID; }
            set { _IncompleteDeliveryMethodID = value; }
            }
        public DateTime IncompleteRequiredDate
            {
            get { return _IncompleteRequiredDate; }
            set { _IncompleteRequiredDate = value; }
            }
        /// <summary>
        /// IncompleteDescription is backed by _IncompleteRemarks.
        /// </summary>
        public string IncompleteDescription
            {
            get { return _IncompleteRemarks; }
            set { _IncompleteRemarks = value; }
            }
        public int CustomerID
            {
            get { return _CustomerID; }
            set { _CustomerID = value; }
            }
        public string CustomerName
            {
            get { return _CustomerName; }
            set { _CustomerName = value; }
            }
        public string CustomerNumber
            {
            get { return _CustomerNumber; }
            set { _CustomerNumber = value; }
            }
        public int LocationID
            {
            get { return _LocationID; }
            set { _LocationID = value; }
            }
        public string LocationName
            {
            get { return _LocationName; }
            set { _LocationName = value; }
            }
        public string LocationNumber
            {
            get { return _LocationNumber; }
            set { _LocationNumber = value; }
            }
        public DateTime CallDate
            {
            get { return _CallDate; }
            set { _CallDate = value; }
            }
        public DateTime EstStartDate
            {
            get { return _EstStartDate; }
            set { _EstStartDate = value; }
            }
        public int EstimatedDuration
            {
            get { return _EstimatedDuration; }
            set { _EstimatedDuration = value; }
            }
        public string Notes
            {
            get { return _Notes; }
            set { _Notes = value; }
            }
        /// <summary>
        /// OnHoldCodeID and OnHoldCodeDescription are single values kept beside the Holds array.
        /// Setting them adds no CallHold, and filling Holds does not change them.
        /// </summary>
        public int OnHoldCodeID
            {
            get { return _OnHoldCodeID; }
            set { _OnHoldCodeID = value; }
            }
        public string OnHoldCodeDescription
            {
            get { return _OnHoldCodeDescription; }
            set { _OnHoldCodeDescription = value; }
            }
        public string Country
            {
            get { return _Country; }
            set { _Country = value; }
            }
        public int WorkOrderID
            {
            get { return _WorkOrderID; }
            set { _WorkOrderID = value; }
            }
        public DateTime CloseDate
            {
            get { return _CloseDate; }
            set { _CloseDate = value; }
            }
        /// <summary>
        /// UseStandardAdjustment and HasStandardAdjustment are independent flags. Neither setter
        /// checks or changes the other, and neither touches StandardCharge.
        /// </summary>
        public bool UseStandardAdjustment
            {
            get { return _UseStandardAdjustment; }
            set { _UseStandardAdjustment = value; }
            }
        public bool HasStandardAdjustment
            {
            get { return _HasStandardAdjustment; }
            set { _HasStandardAdjustment = value; }
            }
        public string MiscDescription
            {
            get { return _MiscDescription; }
            set { _MiscDescription = value; }
            }
        public string StandardDescription
            {
            get { return _StandardDescription; }
            set { _StandardDescription = value; }
            }
        /// <summary>
        /// Returns the CurrencyAmount created at construction until it is replaced. Because the
        /// object is returned by reference, changing its Amount changes this call's charge. The
        /// setter accepts any value, including null.
        /// </summary>
        public CurrencyAmount StandardCharge
            {
            get { return _StandardAmount; }
            set { _StandardAmount = value; }
            }
        public bool PreventativeMaintenance
            {
            get { return _PreventativeMaintenance; }
            set { _PreventativeMaintenance = value; }
            }
        public DateTime WarrantyDate
            {
            get { return _WarrantyDate; }
            set { _WarrantyDate = value; }
            }
        public string IPAddress
            {
            get { return _IPAddress; }
            set { _IPAddress = value; }
            }
        public string MACAddress
            {
            get { return _MACAddress; }
            set { _MACAddress = value; }
            }
        /// <summary>
        /// Stored as given, with no uniqueness or range check across calls.
        /// </summary>
        public int CallOrder
            {
            get { return _CallOrder; }
            set { _CallOrder = value; }
            }
        public bool PMUseDate
            {
            get { return _PMUseDate; }
            set { _PMUseDate = value; }
            }
        public int PMDateInterval
            {
            get { return _PMDateInterval; }
            set { _PMDateInterval = value; }
            }
        /// <summary>
        /// Read back exactly as assigned; it is not recalculated when PMDateInterval or
        /// PMDateLastPerformed change.
        /// </summary>
        public DateTime PMDateDue
            {
            get { return _PMDateDue; }
            set { _PMDateDue = value; }
            }
        public DateTime PMDateLastPerformed
            {
            get { return _PMDateLastPerformed; }
            set { _PMDateLastPerformed = value; }
            }
        public bool PMUseMeter
            {
            get { return _PMUseMeter; }
            set { _PMUseMeter = value; }
            }
        public double PMMeterInterval
             {
            get { return _PMMeterInterval; }
            set { _PMMeterInterval = value; }
             }
        public double PMMeterDue
            {
            get { return _PMMeterDue; }
            set { _PMMeterDue = value; }
            }
        public double PMMeterLastPerformed
            {
            get { return _PMMeterLastPerformed; }
            set { _PMMeterLastPerformed = value; }
            }
        public bool TimeEntryStarted
            {
            get { return _TimeEntryStarted; }
            set { _TimeEntryStarted = value; }
            }
        public int TempEntryID
             {
            get { return _TempEntryID; }
            set { _TempEntryID = value; }
             }
        public int TimeCardID
            {
            get { return _TimeCardID; }
            set { _TimeCardID = value; }
            }
        public int DayID
            {
            get { return _DayID; }
            set { _DayID = value; }
            }
        /// <summary>
        /// Changes only when it is assigned; no setter in this class stamps it.
        /// </summary>
        public DateTime ModifiedDate
            {
            get { return _ModifiedDate; }
            set { _ModifiedDate = value; }
            }
        #endregion
        }
    }
