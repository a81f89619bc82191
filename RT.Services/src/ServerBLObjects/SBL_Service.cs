/*
 * Two data holders for service lookups, with no behavior of their own. EquipmentData pairs a
 * customer's name, number, address and technician with one piece of equipment. ServiceableEntity
 * carries one search hit, with its fields grouped by equipment, product, model and location.
 */
using System;

namespace prirorel.ServerBLObjects
{
    public class EquipmentData
    {
        public string CustomerName;
        public string CustomerNumber;
        public string Address;
        public string City;
        public string State;
        public string Zip;
        public string Technician;
        public string Make;
        public string Model;
        public string Item;
        public string ItemDescription;
        public string EquipmentNumber;
        /// <summary>
        /// A plain int, so an unset equipment ID reads as 0 rather than null.
        /// </summary>
        public int EquipmentID;
        public string SerialNumber;
        public string LocationRemarks;
    }

    public class ServiceableEntity
    {
        /// <summary>
        /// Selects which of the field groups below are filled.
        /// </summary>
        public string ResultType;       // will be 'PRODUCT', 'EQUIPMENT' or 'LOCATION'

        // Shared fields
        public string Address;          // equipment address, product for location
        public string City;
        public string State;
        public string Zip;

        // Equipment
        public int? EquipmentID;
        public string EquipmentNumber;
        public string SerialNumber;
        /// <summary>
        /// Null when no install date is known; WarrantyDate below follows the same rule.
        /// </summary>
        public DateTime? InstallDate;
        public DateTime? WarrantyDate;
        public string IPAddress;
        public string MACAddress;
        public string LocationRemarks;
        public string EquipmentContact;
        public string EquipmentContactPhone;

        // Product
        public int? ItemID;
        public string Item;
        public string Description;

        // Model
        public int ModelID;
        public string ModelNumber;
        public string Make;

        // Location
        public string Number;
        public string PrimaryNote;
        public int? LocationID;
        public string LocationNumber;
        public string LocationName;
        public string Country;
        public string Phone1;
        public string Email;
    }
}
