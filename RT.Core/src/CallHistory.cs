/*
 * Holds a summary of one earlier call: its identity, type, status, date, technician, equipment and
 * a meter reading as display strings. Materials and codes are kept both as pre-joined text and as
 * arrays. The parameterless constructor does nothing, so every member starts at its default.
 */
using System;

namespace prirorel.RemoteTechObj
    {
    public class CallHistory
        {
        #region "Member variables"
        public string Remarks;
        #endregion

        #region "Default constructor"
        public CallHistory()
            {
            }
        #endregion

        #region "instance properties"
        private int _CallID;
        private int _CallTypeID;
        private string _Status;
        private string _CallType;
        private string _Description;
        /// <summary>
        /// MeterType and MeterDisplay are strings here, while CallMeter keeps MeterDisplay as a
        /// double with a separate display string.
        /// </summary>
        private string _MeterType;
        private string _MeterDisplay;
        private DateTime _CallDate;
        private string _Technician;
        private int _EquipmentID;
        /// <summary>
        /// MaterialList, RepairCodeList and ProblemCodeList are plain strings stored beside the
        /// Materials, RepairCodes and ProblemCodes arrays. Nothing here builds one from the other,
        /// so they agree only if the code filling them makes them agree.
        /// </summary>
        public string MaterialList;
        public string RepairCodeList;
        public string ProblemCodeList;
        public string LocationName;
        public string CallNumber;
        public MaterialUsed[] Materials;
        /// <summary>
        /// Codes here are bare int IDs, unlike Call's eaCodeType arrays, which also carry code text
        /// and a description.
        /// </summary>
        public int[] RepairCodes;
        public int[] ProblemCodes;

        public int CallID
            {
            get { return _CallID; }
            set { _CallID = value; }
            }

        public int CallTypeID
        {
        get { return _CallTypeID; }
        set { _CallTypeID = value; }
        }

        public string Status
            {
            get { return _Status; }
            set { _Status = value; }
            }

        public string CallType
            {
            get { return _CallType; }
            set { _CallType = value; }
            }

        public string Description
            {
            get { return _Description; }
            set { _Description = value; }
            }

        public string MeterType
            {
            get { return _MeterType; }
            set { _MeterType = value; }
            }

        public string MeterDisplay
            {
            get { return _MeterDisplay; }
            set { _MeterDisplay = value; }
            }

        public DateTime CallDate
            {
            get { return _CallDate; }
            set { _CallDate = value; }
            }

        public string Technician
            {
            get { return _Technician; }
            set { _Technician = value; }
            }

        public int EquipmentID
            {
            get { return _EquipmentID; }
            set { _EquipmentID = value; }
            }
        #endregion
        }
    }
