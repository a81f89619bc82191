/*
 * Data classes for parts. Inventory describes stock held in a warehouse bin, and Material
 * describes a part used or requested on a call, with IDs for local and server records, pricing,
 * and flags for linked orders. Material adds read-only properties that turn its numeric IDs and
 * its enum into display text, and ItemType lists the kinds of item. None of these classes check
 * their values.
 */
using System;
using System.ComponentModel;
using System.Reflection;

using RT.Localization;

namespace prirorel.RemoteTechObj
{
    public class Inventory
    {
        public int RTInventoryID;
        public int ItemID;
        public string Item;
        public string Description;
        public string BarCode;
        public bool IsReturnable;
        public double Quantity;
        public double Allocated;
        public bool Serialized;
        public string SerialNumber;
        public string Bin;
        public int BinID;
        public string Warehouse;
        public int WarehouseID;
    }

    [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = true, StripAfterObfuscation=true)]
    public class Material
    {
        public int RTCallInventoryID;
        public int RTInventoryID;
        public int ItemID;
        public int ServerDetailID;
        public int UsageStatusID;
        public string Item;
        public string Description;
        public double Quantity;
        public bool Serialized;
        public string SerialNumber;
        public string Bin;
        public int BinID;
        public string Notes;
        public int CallMaterialBinID;
        public string Warehouse;
        public int WarehouseID;
        public bool Deleted;
        public bool LinkedPurchaseOrderExists;
        public bool LinkedTransferOrderExists;
        public CurrencyAmount Price;
        public double Discount;
        public CurrencyAmount Amount;
        public bool Bill;
        /// <summary>
        /// Known starts as true and ForceAllocation as false; every other field takes its type's
        /// default.
        /// </summary>
        public bool Known = true;
        public double SystemComputedPrice;
        public bool ForceAllocation = false;

        public int DeliveryMethodID;
        public DateTime DateNeeded;

        public ItemType Type;

        public bool IsReturnable;
        public string Category;
        public string PrefMfgNumber;

        public string UsageStatusCode
        {
            get
            {
                // Enum.Parse on the number's text returns the matching member, so ToString gives
                // its name. An ID with no matching member still parses and comes back as the
                // digits, e.g. "9".
                return Enum.Parse(typeof(Globals.Constants.UsageStatusCodes), UsageStatusID.ToString()).ToString();
            }
        }

        public string WarehouseBin
        {
            get
            {
                // A null or empty Warehouse gives "" even if Bin is set; otherwise the result is
                // "Warehouse - Bin".
                if (string.IsNullOrEmpty(Warehouse))
                    return "";
                return Warehouse + " - " + this.Bin;
            }
        }
        public string DeliveryMethodCode
        {
            get
            {
                // IDs 1 to 3 map to localized labels; any other value, including 0, gives an empty
                // string.
                switch (DeliveryMethodID)
                {
                    case 1:
                        return Strings.PICK_UP;
                    case 2:
                        return Strings.SHIP_TO_CUSTOMER;
                    case 3:
                        return Strings.SHIP_TO_TECHNICIAN;
                    default:
                        return "";
                }
            }
        }

        public string TypeString
        {
            get { return Type.ToString(); }       
        }
    }

    public enum ItemType
    {
        UNKNOWN = 0,
        INVENTORY = 1,
        EXPENSE = 2,
        NONINVENTORY = 3,
    }
}
