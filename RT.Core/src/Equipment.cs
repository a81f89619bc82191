/*
 * Holds one piece of equipment as a plain data object, with get/set properties over private fields
 * for identity, owning customer, make, model, location, serial number and remarks, plus an array
 * of past calls in CallHistoryList. EquipmentMeter, in the same file, carries per-meter readings
 * and settings as public fields, each row keyed by EquipmentID and MeterID. Neither class
 * validates or computes anything; values are whatever the loader assigns.
 */
using System;

namespace prirorel.RemoteTechObj
{
    public class Equipment
    {
        private string _Description;
        private string _SerialNumber;
        private string _Location;
        /// <summary>
        /// Both office times read as DateTime.MinValue when never set.
        /// </summary>
        private DateTime _OfficeOpen;
        private DateTime _OfficeClose;
        private string _Remarks;
        private string _Model;
        private string _Make;
        /// <summary>
        /// Public array, null until assigned; the constructor does not create it.
        /// </summary>
        public CallHistory[] CallHistoryList;

        public Equipment()
        {
        }

        /// <summary>
        /// The fields for EquipmentID, CustomerID, EquipmentNumber and History sit beside their
        /// properties instead of with the others above; this layout has no effect on behavior.
        /// </summary>
        private int _EquipmentID;
        public int EquipmentID
        {
            get { return _EquipmentID; }
            set { _EquipmentID = value; }
        }

        private int _CustomerID;
        public int CustomerID
        {
            get { return _CustomerID; }
            set { _CustomerID = value; }
        }

        private string _EquipmentNumber;
        public string EquipmentNumber
        {
            get { return _EquipmentNumber; }
            set { _EquipmentNumber = value; }
        }

        public string Make
        {
            get { return _Make; }
            set { _Make = value; }
        }

        public string Model
        {
            get { return _Model; }
            set { _Model = value; }
        }

        public string Remarks
        {
            get { return _Remarks; }
            set { _Remarks = value; }
        }

        public string Location
        {
            get { return _Location; }
            set { _Location = value; }
        }

        public DateTime OfficeOpen
        {
            get { return _OfficeOpen; }
            set { _OfficeOpen = value; }
        }

        public DateTime OfficeClose
        {
            get { return _OfficeClose; }
            set { _OfficeClose = value; }
        }

        public string SerialNumber
        {
            get { return _SerialNumber; }
            set { _SerialNumber = value; }
        }

        private bool _History;
        public bool History
        {
            get { return _History; }
            set { _History = value; }
        }

        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

    }
    /// <summary>
    /// Details about meters installed on the selected equipment, including metadata about meters required to be reported on service calls, last values, etc.  
    /// </summary>
    public class EquipmentMeter
    {
        public int EquipmentID;
        public int MeterID;
        public string MeterDescription;
        public int MeterTypeID;
        public double LastMeterDisplay;
        public double LastMeterActual;
        /// <summary>
        /// Reads as DateTime.MinValue if never assigned.
        /// </summary>
        public DateTime LastMeterDate;
        public double SanityActual;
        public bool SequentialMeter;
        public int MeterDigits;
        public bool RequireMeterOnServiceCalls;
    }
}
