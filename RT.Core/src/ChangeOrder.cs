/*
 * Holds a change order's header: number, type, status, customer, description and remarks. Its
 * details are typed by the abstract ChangeOrderBaseDetail, so each entry can be any subclass.
 * Every property stores its value unchecked.
 */
using System.Collections.Generic;

namespace prirorel.RemoteTechObj
{
    public class ChangeOrder
    {
        private int _iChangeOrderID;
        private string _sChangeOrderNumber;
        private int _iChangeOrderTypeID;
        private int _iChangeOrderStatusID;
        private int _iCustomerID;
        private string _sDescription;
        private string _sRemarks;

        /// <summary>
        /// Starts null, so adding a detail to a new ChangeOrder throws until a list is assigned.
        /// </summary>
        public List<ChangeOrderBaseDetail> Details;

        /// <summary>
        /// A named constant with value 1. Nothing in this class compares ChangeOrderTypeID with it
        /// or applies it by default, so a new change order has type 0.
        /// </summary>
        public const int TYPE_EQUIPMENT_MOVE = 1;

        #region [Instance Properties]
        public int ChangeOrderID
            {
            get { return _iChangeOrderID; }
            set { _iChangeOrderID = value; }
            }
        public string ChangeOrderNumber
            {
            get { return _sChangeOrderNumber; }
            set { _sChangeOrderNumber = value; }
            }
        public int ChangeOrderTypeID
            {
            get { return _iChangeOrderTypeID; }
            set { _iChangeOrderTypeID = value; }
            }
        public int ChangeOrderStatusID
            {
            get { return _iChangeOrderStatusID; }
            set { _iChangeOrderStatusID = value; }
            }
        public int CustomerID
            {
            get { return _iCustomerID; }
            set { _iCustomerID = value; }
            }
        public string Description
            {
            get { return _sDescription; }
            set { _sDescription = value; }
            }
        public string Remarks
            {
            get { return _sRemarks; }
            set { _sRemarks = value; }
            }
        #endregion
        }
    }
