/*
 * Describes one pay period's time card and loads its days through SBL_TimeCard by TimeCardID,
 * caching them for GetDays.
 */
namespace prirorel.ServerBLObjects
{
    using System;
    using System.Collections.Generic;

    public class NewTimeCard
    {
        private List<PayPeriodDay> _Days;

        public DateTime PayFromDate = DateTime.MinValue;
        public DateTime PayToDate = DateTime.MinValue;
        public int TimeCardID;
        public string Status;

        public string Description
        {
            // Both ends use the user culture's short-date pattern, joined by " - ".
            get { return PayFromDate.ToString("d", Globals.Environment.UserCulture) + " - " + PayToDate.ToString("d", Globals.Environment.UserCulture); }
        }

        /// <summary>
        /// The first call loads the days and later calls return the cached list.
        /// </summary>
        public List<PayPeriodDay> GetDays()
        {
            if (_Days == null)
                _Days = SBL_TimeCard.LoadPayPeriodDays(TimeCardID);
            return _Days;
        }

        /// <summary>
        /// Reloads the days on every call and replaces the cache; returns false at the first
        /// invalid day, and an empty period counts as valid.
        /// </summary>
        public bool Validate()
        {
            _Days = SBL_TimeCard.LoadPayPeriodDays(TimeCardID);
            foreach (PayPeriodDay day in _Days)
            {
                if (!day.Validate())
                    return false;
            }

            return true;
        }
    }
}
