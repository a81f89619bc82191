/*
 * Represents money in one currency together with its home-currency equivalent, related by Amount =
 * HomeAmount × ExchangeRate. One constructor starts in the home currency, with settings copied
 * from Globals.Environment. The other takes a currency ID; for a non-home ID, Symbol, Currency and
 * MinorUnits are fetched from the database by LoadCurrencyData on first read. The three Set
 * methods each take two of the three quantities and derive the third. ToString formats Amount in
 * the user's culture with this currency's symbol and decimal digits.
 */
using System;
using System.Globalization;
using DG.DB;

namespace prirorel.RemoteTechObj
    {
    public class CurrencyAmount
        {
        public int CurrencyID;
        public decimal Amount;
        public decimal HomeAmount;
        public decimal ExchangeRate;

        private string _symbol;
        private string _currency;
        private int? _minorunits;

        #region "Constructors"
        public CurrencyAmount()
            {
            //setup for home currency
            CurrencyID = Globals.Environment.HomeCurrencyID;
            Symbol = Globals.Environment.HomeSymbol;
            Currency = Globals.Environment.HomeCurrency;
            MinorUnits = Globals.Environment.HomeMinorUnits;
            ExchangeRate = 1.0M;
            }

        /// <summary>
        /// For a non-home ID only CurrencyID is set. The symbol, name and minor units stay unset
        /// until first read, and ExchangeRate stays 0 until a load or a Set call.
        /// </summary>
        public CurrencyAmount(int InCurrencyID)
            {
            CurrencyID = InCurrencyID;
            if (InCurrencyID == Globals.Environment.HomeCurrencyID)
                {
                //setup for home currency
                Symbol = Globals.Environment.HomeSymbol;
                Currency = Globals.Environment.HomeCurrency;
                MinorUnits = Globals.Environment.HomeMinorUnits;
                ExchangeRate = 1.0M;
                }
            }
        #endregion

        public string Symbol
            {
            get
                {
                // A null symbol triggers the query. If the query fails, the symbol stays null and
                // the next read queries again.
                if (_symbol == null) LoadCurrencyData();
                return _symbol;
                }
            set
                {
                _symbol = value;
                }
            }

        public string Currency
            {
            get
                {
                if (_currency == null) LoadCurrencyData();
                return _currency;
                }
            set { _currency = value; }
            }

        public int MinorUnits
            {
            get
                {
                if (!_minorunits.HasValue) LoadCurrencyData();
                // Falls back to the home minor units when the load did not supply a value.
                return _minorunits ?? Globals.Environment.HomeMinorUnits;
                }
            set { _minorunits = value; }
            }


        #region "Methods"

        public override string ToString()
            {
            // Constructing CultureInfo from the LCID gives a writable instance, so its
            // NumberFormat can be changed without touching the user's culture. For example, Amount
            // 1234.5 with Symbol "$" and MinorUnits 2 in an en-US culture formats as "$1,234.50".
            // HomeAmount is never shown.
            var nfInfo = new CultureInfo(Globals.Environment.UserCulture.LCID);
            nfInfo.NumberFormat.CurrencySymbol = Symbol;
            nfInfo.NumberFormat.CurrencyDecimalDigits = MinorUnits;
            return Amount.ToString("C", nfInfo);
            }

        /// <summary>
        /// Makes one stored-procedure call keyed by CurrencyID and the user's culture name. On
        /// success it overwrites CurrencyID, Symbol, Currency, ExchangeRate and MinorUnits
        /// together. A load triggered by reading Symbol therefore replaces a rate set earlier by a
        /// Set method, while Amount and HomeAmount are not recalculated.
        /// </summary>
        private void LoadCurrencyData()
            {
            var cmd = new Command();
            Results res = null;

            cmd.SetProcedure("RT_GetCurrencyByCurrencyID");
            cmd.AddID("@CurrencyID", CurrencyID);
            cmd.AddString("@UserLanguage", Globals.Environment.UserCultureName);

            if (Connection.ExecuteCommandWithRs(cmd, out res))
                {
                CurrencyID = res.FieldValueInt("CurrencyID");
                Symbol = res.FieldValueString("CurrencySymbol");
                Currency = res.FieldValueString("Currency");
                ExchangeRate = Convert.ToDecimal(res.FieldValueDouble("ExchangeRate"));
                MinorUnits = res.FieldValueInt("MinorUnits");
                }
            }

        /// <summary>
        /// Derives the rate from both amounts: home 100 and amount 125 give 1.25. A zero home
        /// amount zeroes both amounts and resets the rate to 1, discarding InAmount; this also
        /// avoids a division by zero.
        /// </summary>
        public void SetExchangeRate(decimal InHomeAmount, decimal InAmount)
            {
            if (InHomeAmount == (decimal) 0.0)
                {
                HomeAmount = (decimal) 0.0;
                Amount = (decimal) 0.0;
                ExchangeRate = 1.0M; // a zero home amount cannot have a different amount in another currency
                }
            else
                {
                HomeAmount = InHomeAmount;
                Amount = InAmount;
                ExchangeRate = Amount/HomeAmount;
                }
            }

        /// <summary>
        /// Derives the home amount: 150 at rate 1.5 gives 100. A zero rate is treated as 1, so 150
        /// at rate 0 gives a home amount of 150 and a stored rate of 1.
        /// </summary>
        public void SetHomeAmount(decimal InAmount, decimal InExchangeRate)
            {
            if (InExchangeRate == (decimal) 0.0)
                {
                InExchangeRate = 1.0M;
                }
            if (InAmount == (decimal) 0.0)
                {
                HomeAmount = (decimal) 0.0;
                Amount = (decimal) 0.0;
                ExchangeRate = InExchangeRate; // if amount is 0 the exchange rate does not matter
                }
            else
                {
                HomeAmount = InAmount/InExchangeRate;
                Amount = InAmount;
                ExchangeRate = InExchangeRate;
                }
            }

        /// <summary>
        /// Has no zero checks: 100 at rate 1.25 gives Amount 125, and a rate of 0 stores Amount 0
        /// with rate 0.
        /// </summary>
        public void SetAmount(decimal InHomeAmount, decimal InExchangeRate)
            {
            HomeAmount = InHomeAmount;
            Amount = InHomeAmount*InExchangeRate;
            ExchangeRate = InExchangeRate;
            }

        #endregion
        }
    }
