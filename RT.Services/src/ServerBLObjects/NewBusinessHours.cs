/*
 * Holds one day's business start and end times, a description, and holiday and workday flags.
 */
namespace prirorel.ServerBLObjects
{
    using System;

    public class NewBusinessHours
    {
        public DateTime BusinessBegins;
        public DateTime BusinessEnds;
        public string Description;
        public bool Holiday;
        public bool Workday;
    }
}
