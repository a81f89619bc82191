/*
 * Lists one item used on a call by ID, name, serial number and quantity.
 */
namespace prirorel.RemoteTechObj
{
    public class MaterialUsed
    {
        public int ItemID;
        public string Item;
        public string SerialNumber;
        public double Quantity;
    }
}
