/*
 * An interruption code whose Display label is empty when ID is 0, and otherwise is the name and
 * description joined by " - ".
 */
namespace prirorel.RemoteTechObj
{
    public class InterruptCode
    {
        public int ID { get; set; }

        public string Name;
        public string Description;

        public string Display
        {
            get
            {
                if (ID == 0)
                    return "";

                return Name + " - " + Description;
            }
        }
    }


}
