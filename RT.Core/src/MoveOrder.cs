/*
 * Describes a move order as a call ID plus a list of MoveOrderDetail rows. Each row names a piece
 * of equipment by number, serial, make and model, with source and destination locations held as
 * text. The constructor creates an empty Details list and sets CallID to 0, so a new order has no
 * rows and no call. Two enums give the order's status and type codes.
 */
using System.Collections.Generic;

namespace prirorel.RemoteTechObj
{
    /// <summary>
    /// Describes the status of a move order
    /// </summary>
    public enum MoveOrderStatus
    {
        /// <summary>
        /// Numbering starts at 1, so a default MoveOrderStatus is 0 and matches no named member.
        /// </summary>
        Pending = 1,
        Open = 2,
        Completed = 3,
        Canceled = 4,
    }

    /// <summary>
    /// Describes the type of a move order
    /// </summary>
    public enum MoveOrderType
    {
        /// <summary>
        /// Also starts at 1; 0 has no name here either.
        /// </summary>
        RemoteTech = 1,
        eInfo = 2,
    }

    public class MoveOrderDetail
    {
        private int _iDetailID;
        /// <summary>
        /// Locations are text here, not IDs; only DetailID and CallMaterialBinID are numeric.
        /// </summary>
        private int _iCallMaterialBinID;
        private string _sEquipmentNumber;
        private string _sSerialNumber;
        private string _sMake;
        private string _sModel;
        private string _sSrcLocation;
        private string _sDestLocation;
        private string _sLocationRemarks;
        private string _sLinkedEquipNumber;

        public int DetailID
        {
            get { return _iDetailID; }
            set { _iDetailID = value; }
        }

        public int CallMaterialBinID
        {
            get { return _iCallMaterialBinID; }
            set { _iCallMaterialBinID = value; }
        }

        public string EquipmentNumber
        {
            get { return _sEquipmentNumber; }
            set { _sEquipmentNumber = value; }
        }

        public string SerialNumber
        {
            get { return _sSerialNumber; }
            set { _sSerialNumber = value; }
        }

        public string Make
        {
            get { return _sMake; }
            set { _sMake = value; }
        }

        public string Model
        {
            get { return _sModel; }
            set { _sModel = value; }
        }

        public string SrcLocation
        {
            get { return _sSrcLocation; }
            set { _sSrcLocation = value; }
        }

        public string DestLocation
        {
            get { return _sDestLocation; }
            set { _sDestLocation = value; }
        }

        public string LocationRemarks
        {
            get { return _sLocationRemarks; }
            set { _sLocationRemarks = value; }
        }

        public string LinkedEquipNumber
        {
            get { return _sLinkedEquipNumber; }
            set { _sLinkedEquipNumber = value; }
        }

    }

    public class MoveOrder
    {
        private int _iCallID;

        /// <summary>
        /// This is a public field, so callers can still replace it after construction, even with
        /// null.
        /// </summary>
        public List<MoveOrderDetail> Details;

        public MoveOrder()
        {
            Details = new List<MoveOrderDetail>();
            _iCallID = 0;
        }

        public int CallID
        {
            get { return _iCallID; }
            set { _iCallID = value; }
        }


    }
}
