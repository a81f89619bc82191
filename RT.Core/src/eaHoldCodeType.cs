/*
 * A hold code entry with ID, code and description, plus separate flags for whether it may be set
 * and whether it may be released.
 */
using DG.DB;
    
namespace prirorel.RemoteTechObj
    {
    public class eaHoldCodeType
        {
        public int ID { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public bool Settable { get; set; }
        public bool Releaseable { get; set; }
        }
    }
