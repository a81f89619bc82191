/*
 * Stores one user's sign-in values, permission level, last sync times and server time offsets; as
 * a struct, assigning it copies every field.
 */
using System;

namespace prirorel.RemoteTechObj
{
    public struct User
    {
        public string UserName;
        public string Technician;
        public string Password;
        public string Server;
        public string Company;
        //Permisions
        public int PerfView;
        //Sync information
        public string LastCallTimeStamp;
        public DateTime CallSyncDate;
        public DateTime InventorySyncDate;
        public DateTime CodeSyncDate;
        //Time Difference between server and Handheld
        public int TimeDifferential;
        public int ServerBias;
    }
}
