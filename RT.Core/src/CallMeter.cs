/*
 * Holds one meter reading taken on a call as public fields with no logic. Alongside it are the
 * previous reading, monthly averages over several spans, and the meter's PM click values.
 */
using System;
using System.Reflection;

namespace prirorel.RemoteTechObj
    {
    [Obfuscation(ApplyToMembers = true, Feature = "renaming", Exclude = true, StripAfterObfuscation = true)] public class CallMeter
        {
        public int CallMeterID;
        public int CallID;
        public int MeterID;
        public string MeterDescription;
        public string MeterType;
        public double MeterDisplay;
        public string MeterDisplayString;
        public double MeterCredits;
        public string Remarks;
        /// <summary>
        /// Valid is the only field with an initializer, so a new reading counts as valid until it
        /// is set false. Delete and the other flags start false.
        /// </summary>
        public bool Valid = true;
        public bool RequireReading;
        public bool RequireMeterOnServiceCalls;
        public DateTime MeterReadingDate;
        public double SanityActual;
        public double LastReadingActual;
        public double LastReadingDisplay;
        public string LastReadingDisplayString;
        public DateTime LastReadingDate;
        public string LastReadingSource;
        public int MeterDigits;
        public bool SequentialMeter;
        public bool Delete;
        public double MonthlyAvg3Mo;
        public double MonthlyAvg6Mo;
        public double MonthlyAvg12Mo;
        public double MonthlyAvgInstall;
        public bool DoPMByClicks;
        public double LastPMClicks;
        public double PMIntervalClicks;
        public double PMDueClicks;
        }
    }
