/*
 * A code entry with a numeric ID, a short code and a description; Call's problem and repair code
 * arrays hold these.
 */
using DG.DB;
    
namespace prirorel.RemoteTechObj
    {
    public class eaCodeType
        {
        #region "Properties"
        public int ID { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }

        #endregion
        }
    }
