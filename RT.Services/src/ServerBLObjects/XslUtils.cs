/*
 * Formats values that arrive as invariant-culture strings into the user's culture and the
 * configured currency. Each formatter parses its input, formats it, and on any exception returns
 * the input string unchanged. The currency fields start as the home currency with rate 1 and can
 * be changed before calling CurrencyString.
 */
using System;
using System.Data;
using System.Web;
using System.Xml.Serialization;
using prirorel.RemoteTechObj;
using System.Globalization;

namespace prirorel.ServerBLObjects
{
    public class XslUtils
    {
        public XslUtils()
        {
            this.CurrencyID = Globals.Environment.HomeCurrencyID;
            this.Currency = Globals.Environment.HomeCurrency;
            this.Symbol = Globals.Environment.HomeSymbol;
            this.MinorUnits = Globals.Environment.HomeMinorUnits;
            this.ExchangeRate = 1.0m;
        }

        public string DateString(string sDateTime)
        {
            try
            {
                DateTime dt = DateTime.Parse(sDateTime, CultureInfo.InvariantCulture);
                // "d" gives the short date pattern of the user's culture.
                return dt.ToString("d", Globals.Environment.UserCulture);
            }
            catch (Exception){}
            return sDateTime;
        }

        public string TimeString(string sDateTime)
        {
            try
            {
                DateTime dt = DateTime.Parse(sDateTime, CultureInfo.InvariantCulture);
                // "t" gives the short time pattern of the user's culture.
                return dt.ToString("t", Globals.Environment.UserCulture);
            }
            catch (Exception){}
            return sDateTime;
        }

        public string DateTimeString(string sDateTime)
        {
            try
            {
                DateTime dt = DateTime.Parse(sDateTime, CultureInfo.InvariantCulture);
                // "g" gives short date plus short time.
                return dt.ToString("g", Globals.Environment.UserCulture);
            }
            catch (Exception){}
            return sDateTime;
        }

        public string CurrencyString(string sAmount, string sAmountHome)
        {
            try
            {
                decimal dAmountHome = decimal.Parse(sAmountHome, CultureInfo.InvariantCulture);
                decimal dAmount;
                CurrencyAmount curr = new CurrencyAmount(this.CurrencyID);
                curr.Currency = this.Currency;
                curr.Symbol = this.Symbol;
                curr.MinorUnits = this.MinorUnits;
                curr.ExchangeRate = this.ExchangeRate;
                // With a foreign amount, the pair of amounts sets the exchange rate. Without one,
                // the home amount is used with the rate currently held by this object.
                if(!string.IsNullOrWhiteSpace(sAmount))
                {
                    dAmount = decimal.Parse(sAmount, CultureInfo.InvariantCulture);
                    curr.SetExchangeRate(dAmountHome, dAmount);
                }
                else
                {
                    curr.SetAmount(dAmountHome, curr.ExchangeRate);
                }
                return curr.ToString();
            }
            catch (Exception){}
            // On failure this returns the foreign amount string, not the home one, so an empty
            // sAmount yields an empty result.
            return sAmount;
        }

        public string NumberString(string sNumber)
        {
            try
            {
                double dNumber = double.Parse(sNumber, CultureInfo.InvariantCulture);
                // The -1 argument is passed through as given to the environment's formatter.
                return Globals.Environment.Format.Double(dNumber, -1);
            }
            catch (Exception){}
            return sNumber;
        }

        public string LocalizedString(string name)
        {
            // ResourceManager.GetString returns null for an unknown name.
            string sReturn = RT.Localization.Strings.ResourceManager.GetString(name);
            return sReturn;
        }

        public int CurrencyID { get; set; }

        public string Currency { get; set; }

        public string Symbol { get; set; }

        public int MinorUnits { get; set; }

        public decimal ExchangeRate { get; set; }

    }
}
