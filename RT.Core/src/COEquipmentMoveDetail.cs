/*
 * Carries one equipment move within a change order: which piece of equipment moves, from which
 * location to which, and an optional linked piece of equipment. It extends ChangeOrderBaseDetail
 * with plain get/set properties over private fields. Each piece of equipment and each location is
 * kept twice, as an integer ID and as display text. The class never keeps those two in step, so
 * whoever fills it must set both.
 */
namespace prirorel.RemoteTechObj
{
    public class COEquipmentMoveDetail : ChangeOrderBaseDetail
    {
        /// <summary>
        /// Identifies this move row; as an int it reads 0 until assigned.
        /// </summary>
        private int _iEquipmentMoveDetailID;
        private int _iEquipmentID;
        private string _sEquipmentNumber;
        private string _sItem;
        private string _sSerialNumber;
        private string _sStatus;
        /// <summary>
        /// Source location trio; the ID and the text fields are set separately, and nothing here
        /// checks that they agree.
        /// </summary>
        private int _iSrcLocationID;
        private string _sSrcLocationNumber;
        private string _sSrcLocationRemarks;
        /// <summary>
        /// Destination location trio, following the same pattern as the source fields above.
        /// </summary>
        private int _iDestLocationID;
        private string _sDestLocationNumber;
        private string _sDestLocationRemarks;
        /// <summary>
        /// Linked equipment pair; an unset link reads as 0 and null.
        /// </summary>
        private int _iLinkedEquipmentID;
        private string _sLinkedEquipmentNumber;

        public int EquipmentMoveDetailID
        {
            get { return _iEquipmentMoveDetailID; }
            set { _iEquipmentMoveDetailID = value; }
        }

        public int EquipmentID
        {
            get { return _iEquipmentID; }
            set { _iEquipmentID = value; }
        }

        public string EquipmentNumber
        {
            get { return _sEquipmentNumber; }
            set { _sEquipmentNumber = value; }
        }

        public string Item
        {
            get { return _sItem; }
            set { _sItem = value; }
        }

        public string SerialNumber
        {
            get { return _sSerialNumber; }
            set { _sSerialNumber = value; }
        }

        public string Status
        {
            get { return _sStatus; }
            set { _sStatus = value; }
        }

        public int SrcLocationID
        {
            get { return _iSrcLocationID; }
            set { _iSrcLocationID = value; }
        }

        public string SrcLocationNumber
        {
            get { return _sSrcLocationNumber; }
            set { _sSrcLocationNumber = value; }
        }

        public string SrcLocationRemarks
        {
            get { return _sSrcLocationRemarks; }
            set { _sSrcLocationRemarks = value; }
        }

        public int DestLocationID
        {
            get { return _iDestLocationID; }
            set { _iDestLocationID = value; }
        }

        public string DestLocationNumber
        {
            get { return _sDestLocationNumber; }
            set { _sDestLocationNumber = value; }
        }

        public string DestLocationRemarks
        {
            get { return _sDestLocationRemarks; }
            set { _sDestLocationRemarks = value; }
        }

        public int LinkedEquipmentID
        {
            get { return _iLinkedEquipmentID; }
            set { _iLinkedEquipmentID = value; }
        }

        public string LinkedEquipmentNumber
        {
            get { return _sLinkedEquipmentNumber; }
            set { _sLinkedEquipmentNumber = value; }
        }

    }
}
