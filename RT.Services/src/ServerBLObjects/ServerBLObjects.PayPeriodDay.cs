/*
 * Models one day of a time card: its expected business hours, paid and unpaid totals, and counts
 * of the gaps and conflicts that block submission. Entries load lazily through GetEntries, which
 * recalculates the day and saves it through SBL_TimeCard when the stored totals or counts differ.
 * AddEntry and DeleteEntry both go through GetEntries and then RecalculateDay. RecalculateDay
 * strips and rebuilds synthetic gap and conflict rows in the same list as the real entries. Notes
 * and Validate read the counts that the last recalculation left behind.
 */
namespace prirorel.ServerBLObjects {
    using System;
    using System.Collections.Generic;

    using DG.DB;

    using RT.Localization;


    using prirorel;


    /// <summary>
    /// Summary description for PayPeriodDay.
    /// </summary>
    public class PayPeriodDay {
        public int DayID;
        public int TimeCardID;
        public DateTime Day;
        /// <summary>
        /// Start of business hours; on work days it bounds the leading gap and clips UNAVAILABLE
        /// entries.
        /// </summary>
        public DateTime StartTime;
        /// <summary>
        /// End of business hours; on work days it bounds the trailing gap and clips UNAVAILABLE
        /// entries.
        /// </summary>
        public DateTime EndTime;
        public double PaidHours;
        public double UnpaidHours;
        public bool IsWorkDay;
        /// <summary>
        /// Gap rows found by the last RecalculateDay; nonzero makes Validate fail and Notes report
        /// missing entries.
        /// </summary>
        public int Gaps;
        /// <summary>
        /// Conflict rows found by the last RecalculateDay; nonzero makes Validate fail.
        /// </summary>
        public int Conflicts;
        public int PrevDayID;
        public int NextDayID;
        /// <summary>
        /// Null until GetEntries loads it; after recalculation it holds the real entries with
        /// synthetic gap and conflict rows placed among them.
        /// </summary>
        private List<TimeEntry> _Entries;

        /// <summary>
        /// Returns the Day as a short date string, formatted in the UserCulture
        /// </summary>
        public string DayString {
            get { return Day.ToString("d", Globals.Environment.UserCulture); }
        }

        /// <summary>
        /// Returns the Day as a string, formatted in the UserCulture string day
        /// </summary>
        public string DateString {
            get { return Day.ToString("D", Globals.Environment.UserCulture); }
        }

        /// <summary>
        /// Each total is rounded to two decimals before summing, so 7.333 paid and 0.5 unpaid give
        /// 7.33 + 0.5 = 7.83.
        /// </summary>
        public double TotalHours {
            get { return Math.Round(PaidHours, 2) + Math.Round(UnpaidHours, 2); }
        }

        /// <summary>
        /// Returns the string description of the Day of the week
        /// </summary>
        public string Description {
            get { return Day.ToString("dddd", Globals.Environment.UserCulture); }
        }

        /// <summary>
        /// Returns the string description of the expected business hours
        /// </summary>
        public string BusinessHoursString {
            get {
                // Non-work days show an empty string rather than hours.
                if(!IsWorkDay)
                    return "";
                return (StartTime.ToString("t", Globals.Environment.UserCulture) + " - " + EndTime.ToString("t", Globals.Environment.UserCulture));
            }
        }

        /// <summary>
        /// Returns a string that details why this cannot be submitted
        /// </summary>
        public string Notes {
            get {
                string retVal = "";
                // Only work days produce a note, and gaps take priority: conflicts are described
                // only when there are no gaps. Gaps = 1 with Conflicts = 3 yields
                // ONE_MISSING_ENTRY alone, while Gaps = 0 with Conflicts = 3 yields the conflicts
                // message formatted with 3.
                if(IsWorkDay) {
                    retVal = (this.Gaps > 1) ? string.Format(Strings.GAPS_MISSING_ENTRIES, Gaps.ToString()) : ((this.Gaps > 0) ? Strings.ONE_MISSING_ENTRY : "");
                    if(String.IsNullOrEmpty(retVal)) {
                        retVal = (this.Conflicts > 1) ? string.Format(Strings.CONFLICTSTOSTRING_UNRESOLVED_CONFLICTS, Conflicts.ToString()) : ((this.Conflicts > 0) ? Strings.ONE_UNRESOLVED_CONFLICT : "");
                    }
                }
                return retVal;
            }
        }

        /// <summary>
        /// Public accessor for entries in a PayPeriodDay
        /// </summary>
        public List<TimeEntry> GetEntries() {
            // The first call loads the entries from storage; later calls return the cached list,
            // including any edits and synthetic rows.
            if(_Entries == null) {
                _Entries = SBL_TimeCard.LoadTimeCardEntries(this.DayID);
                // if they changed from backend are out of sync, recalculate. if matches, exit, otherwise save.
                double tempPaidHours = PaidHours;
                double tempUnpaidHours = UnpaidHours;
                int tempGaps = Gaps;
                int tempConflicts = Conflicts;
                // Recalculation overwrites all four saved values and inserts gap and conflict rows
                // into the freshly loaded list.
                this.RecalculateDay();
                // Doubles are compared exactly, so any difference, however small, triggers a save.
                if(tempPaidHours != PaidHours ||
                    tempUnpaidHours != UnpaidHours ||
                    tempGaps != Gaps ||
                    tempConflicts != Conflicts) {
                    SBL_TimeCard.SavePayPeriodDay(this);
                }
            }
            return _Entries;
        }

        /// <summary>
        /// For entries not in the time entries list
        /// </summary>
        public TimeEntry GetEntry(int iEntryID) {
            TimeEntry retVal = null;
            // An ID of 0 means a new entry, so a blank TimeEntry dated to this day is returned
            // without searching. Nonzero IDs are looked up in the loaded list, so GetEntries must
            // have run first; negative IDs match the gap rows numbered by RecalculateDay.
            if(iEntryID == 0) {
                retVal = new TimeEntry();
                retVal.Day = this.Day;
            } else {
                bool hasFoundEntry = false;
                foreach(TimeEntry entry in _Entries) {
                    if(entry.TempEntryID == iEntryID) {
                        retVal = entry;
                        hasFoundEntry = true;
                        break;
                    }
                }
                // An unmatched ID throws rather than returning null.
                if(!hasFoundEntry) {
                    throw new ApplicationException(Strings.COULD_NOT_FIND_TIME_ENTRY_REQUESTED);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Adds and entry objec to the workday
        /// </summary>
        public void AddEntry(TimeEntry entry) {
            // check for paidTime
            var sqlPaidTime = new SQLString(@"
SELECT acc.PaidTime
FROM PRActivityCodeCategories acc
    INNER JOIN PRActivityCodes ac ON acc.ActivityCodeCategoryID = ac.ActivityCodeCategoryID
WHERE ac.ActivityCodeID = [@ActivityCodeID]");
            // PaidTime comes from the category of the entry's activity code, overriding whatever
            // the caller set.
            sqlPaidTime.addInt("@ActivityCodeID", entry.ActivityCodeID);
            entry.PaidTime = Connection.GetSingleDBValueBool(sqlPaidTime.getSQLString());

            // On a first load this also recalculates and may save the day before the new entry is
            // applied.
            _Entries = GetEntries();
            bool replacedExistingEntry = false;
            // A nonzero TempEntryID replaces the list element with the same ID in place; ID 0 or
            // no match appends instead.
            if(entry.TempEntryID != 0) {
                for(int x = 0; x < _Entries.Count; x++) {
                    if(_Entries[x].TempEntryID == entry.TempEntryID) {
                        _Entries[x] = entry;
                        replacedExistingEntry = true;
                        break;
                    }
                }
            }
            if(!replacedExistingEntry) {
                _Entries.Add(entry);
            }
            // RecalculateDay relies on TimeIn order for its first, last and neighbour comparisons,
            // so the list is sorted first.
            _Entries.Sort(delegate (TimeEntry e1, TimeEntry e2) { return e1.TimeIn.CompareTo(e2.TimeIn); });
            RecalculateDay();
        }

        /// <summary>
        /// Loads the entries and recalculates the day
        /// </summary>
        public void DeleteEntry(TimeEntry entry) {
            // Rebuilds totals, gaps and conflicts from whatever entries the list currently holds.
            _Entries = GetEntries();
            RecalculateDay();
        }

        /// <summary>
        /// If day is valid
        /// </summary>
        public bool Validate() {
            bool retVal = true;
            // GetEntries recalculates only on the first load; once the list is cached, the counts
            // from the last AddEntry, DeleteEntry or load are used.
            GetEntries();
            if(Gaps != 0 || Conflicts != 0)
                retVal = false;
            return retVal;
        }

        /// <summary>
        /// Derives PaidHours, UnpaidHours, Gaps and Conflicts from _Entries and inserts synthetic
        /// rows. On work days it adds a leading and trailing gap against business hours, and it
        /// adds a gap or conflict between adjacent real entries. Requires _Entries to be loaded.
        /// </summary>
        private void RecalculateDay() {
            // Totals, counts and the gap and conflict rows are rebuilt from scratch on every call.
            _Entries.RemoveAll(e => e.IsGap || e.IsConflict);
            PaidHours = UnpaidHours = 0;
            Gaps = Conflicts = 0;
            if(_Entries.Count > 0) {
                if(IsWorkDay) {
                    // Leading and trailing gaps compare full DateTime values and are added only on
                    // work days; non-work days still get gaps and conflicts between entries.
                    if(_Entries[0].TimeIn > StartTime) {
                        TimeEntry newGap = new TimeEntry();
                        newGap.TimeCardID = this.TimeCardID;
                        newGap.DayID = this.DayID;
                        newGap.Day = this.Day;
                        newGap.IsGap = true;
                        newGap.TimeIn = this.StartTime;
                        newGap.TimeOut = _Entries[0].TimeIn;
                        newGap.ActivityCodeDescription = Strings.GAP;
                        _Entries.Insert(0, newGap);
                    }
                    if(_Entries[_Entries.Count - 1].TimeOut < EndTime) {
                        TimeEntry newGap = new TimeEntry();
                        newGap.TimeCardID = this.TimeCardID;
                        newGap.DayID = this.DayID;
                        newGap.Day = this.Day;
                        newGap.IsGap = true;
                        newGap.TimeIn = _Entries[_Entries.Count - 1].TimeOut;
                        newGap.TimeOut = EndTime;
                        newGap.ActivityCodeDescription = Strings.GAP;
                        _Entries.Add(newGap);
                    }
                }
                // Example with hours 8:00 to 17:00 and entries 8:30–12:00 and 11:30–17:00. A
                // leading gap 8:00–8:30 goes first, and there is no trailing gap since 17:00 is
                // not before EndTime. The 12:00 end after the 11:30 start inserts a conflict
                // 11:30–12:00. The loop ends with Gaps = 1, Conflicts = 1 and 3.5 + 5.5 = 9 hours
                // in total.
                for(int x = 0; x < _Entries.Count; x++) {
                    if(!_Entries[x].IsGap && !_Entries[x].IsConflict) {
                        // UNAVAILABLE entries have their stored times clipped to business hours
                        // before their hours are added.
                        if(_Entries[x].Source == "UNAVAILABLE") {
                            _Entries[x].TimeIn = new DateTime(Math.Max(_Entries[x].TimeIn.Ticks, StartTime.Ticks));
                            _Entries[x].TimeOut = new DateTime(Math.Min(_Entries[x].TimeOut.Ticks, EndTime.Ticks));
                        }
                        if(_Entries[x].PaidTime) {
                            PaidHours += _Entries[x].Hours;
                        } else {
                            UnpaidHours += _Entries[x].Hours;
                        }
                        // Only a real next entry is compared; a row inserted at x + 1 is visited
                        // on the following iteration and counted there by the else branch.
                        if((x + 1) < _Entries.Count && !_Entries[(x + 1)].IsGap && !_Entries[(x + 1)].IsConflict) {

                            // Clock times in minutes are compared and the date part is ignored, so
                            // an end equal to the next start produces neither row.
                            if(_Entries[x].TimeOut.TimeOfDay.TotalMinutes < _Entries[(x + 1)].TimeIn.TimeOfDay.TotalMinutes) {
                                TimeEntry newGap = new TimeEntry();
                                newGap.TimeCardID = this.TimeCardID;
                                newGap.DayID = this.DayID;
                                newGap.Day = this.Day;
                                newGap.IsGap = true;
                                newGap.TimeIn = _Entries[x].TimeOut;
                                newGap.TimeOut = _Entries[(x + 1)].TimeIn;
                                newGap.ActivityCodeDescription = Strings.GAP;
                                _Entries.Insert(x + 1, newGap);
                            } else if(_Entries[x].TimeOut.TimeOfDay.TotalMinutes > _Entries[(x + 1)].TimeIn.TimeOfDay.TotalMinutes) {
                                TimeEntry newConflict = new TimeEntry();
                                newConflict.IsConflict = true;
                                newConflict.TimeIn = _Entries[(x + 1)].TimeIn;
                                // The conflict ends at whichever of the two entries finishes
                                // first; unlike gaps it gets no TimeCardID, DayID or Day.
                                newConflict.TimeOut = (_Entries[x].TimeOut > _Entries[(x + 1)].TimeOut) ? _Entries[(x + 1)].TimeOut : _Entries[x].TimeOut;
                                newConflict.ActivityCodeDescription = Strings.CONFLICT;
                                _Entries.Insert(x + 1, newConflict);
                            }
                        }
                    } else {
                        // Synthetic rows add no hours; they are only counted.
                        if(_Entries[x].IsGap) {
                            Gaps++;
                        } else {
                            Conflicts++;
                        }
                    }
                }
            } else { // if there's no entries,( gap is the entire day.
                // A work day with no entries gets one gap spanning all business hours; a non-work
                // day stays empty with Gaps = 0.
                if(IsWorkDay) {
                    TimeEntry newGap = new TimeEntry();
                    newGap.TimeCardID = this.TimeCardID;
                    newGap.DayID = this.DayID;
                    newGap.Day = this.Day;
                    newGap.IsGap = true;
                    newGap.TimeIn = StartTime;
                    newGap.TimeOut = EndTime;
                    newGap.ActivityCodeDescription = Strings.GAP;
                    _Entries.Add(newGap);
                    Gaps++;
                }
            }
            // Gap rows are numbered -1, -2 and so on in list order, which GetEntry can look up;
            // conflict rows keep the 0 they were created with.
            int tempGapID = 0;
            for(int x = 0; x < _Entries.Count; x++) {
                if(_Entries[x].IsGap) {
                    --tempGapID;
                    _Entries[x].TempEntryID = tempGapID;
                }
            }

        }

    }


}
