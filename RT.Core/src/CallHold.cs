/*
 * Records one hold placed on a call: its hold code, who set it and when, who released it and when,
 * and whether the hold time is excluded from response and resolution time.
 */
using System;
using System.Reflection;

namespace prirorel.RemoteTechObj
{
    [Obfuscation(ApplyToMembers = true, Feature = "renaming", Exclude = true, StripAfterObfuscation = true)] public class CallHold
    {
        public int ReportHoldID;
        public int CallID;
        public int OnHoldCodeID;
        public string OnHoldCode;
        public string OnHoldCodeDescription;
        public DateTime SetTime;
        public string SetByUser;
        public DateTime? ReleaseTime;
        public string ReleasedByUser;
        public bool ExcludeFromResponseTime;
        public bool ExcludeFromResolutionTime;
    }
}
