/*
 * A material still needed on a call, with its status ID turned into localized text.
 */
using RT.Localization;

namespace prirorel.RemoteTechObj
{
    public class NeededMaterial
    {
        public string Item;
        public double Quantity;
        public int UsageStatusID;
        public string UsageStatus
        {
            get
            {
                switch (UsageStatusID)
                {
                    // Only 2 and 3 map to a label; any other ID shows INVALID_VALUE.
                    case 2:
                      return Strings.NEEDED;
                    case 3:
                      return Strings.PENDING;
                    default:
                        return Strings.INVALID_VALUE;
                }
            }
        }

        public override string ToString()
        {
            // Quantity 2 and Item "A100" give "(2) A100--" followed by the status text.
            return "(" + Quantity.ToString() + ") " + Item + "--" + UsageStatus;
        }
    }
}
