/*
 * Pairs a whole-number quantity with one Inventory item as a value type.
 */
namespace prirorel.RemoteTechObj
{
    public struct PartCollection
    {
        public int Quantity;
        public Inventory Item;
    }
}
