using System;
using System.Configuration;
using System.Collections.Specialized;

namespace RT.UI {

    /// <summary>
    /// This class can be used to centralized the handling of Origin Trial tokens.
    /// 
    /// Generate Here: https://developers.chrome.com/origintrials/#/trials/active
    /// Add as a meta header in the shell.html file: https://developers.chrome.com/origintrials/
    /// 
    /// Settings can be modified locally via the Web.config file.
    /// </summary>
    public class OriginTrialManager {

        /// <summary>
        /// This token is supposed to be generated under a subdomain architecture.
        /// Note that if the tokens are supposed to be active for a short time frame  (e.g. a few days, or weeks) -- 
        /// we can always request new tokens periodically, and have them stored in the AppSettings.
        /// This way, we don't have to publish to production for a token change.
        /// </summary>
        public const string _ECIHOSTED_AppCacheTrialToken = @"ORIGIN_TRIAL_TOKEN_PLACEHOLDER";

        /// <summary>
        /// Set once in the constructor; every getter returns this same value.
        /// </summary>
        private readonly string _Token;

        /// <summary>
        /// Constructor with settings collection.
        /// If the appSettings collection contains "OriginTrialToken", that value will override the default value.
        /// </summary>
        /// <param name="settings">Settings that may hold an "OriginTrialToken" override.</param>
        public OriginTrialManager(NameValueCollection settings) {
            // Throws a NullReferenceException when settings is null; a missing key yields null and
            // falls back to the default.
            string value = settings["OriginTrialToken"];
            // Whitespace-only values count as absent, so a blank Web.config entry cannot clear the
            // token.
            _Token = !String.IsNullOrWhiteSpace(value)? value : _ECIHOSTED_AppCacheTrialToken;
        }

        /// <summary>
        /// Obtain the value to go in the Application Manifest file with the Tag to indicate origin-trial.
        /// The manifest file does not allow empty lines, so to avoid the need of finding the exact element
        /// in the manifest  file to replace, we will simply make the entire origin-trial tag rows.
        /// </summary>
        /// <returns>The origin-trial token for the Application Manifest file.</returns>
        public string GetAppCacheManifestTag() {
            // The section name and the token go on separate lines with no blank line between them.
            // A newline inside the token would break the manifest.
            return $"ORIGIN-TRIAL:\n{_Token}";
        }

        /// <summary>
        /// Get the name of the Response Header to which you will assign the results of GetOriginTrialHeaderValue.
        /// </summary>
        /// <returns>A value that can be passed into the Response.AddHeader as the name.</returns>
        public string GetHeaderName() {
            // Used together with GetHeaderValue so the header name and value stay in one place.
            return "Origin-Trial";
        }

        /// <summary>
        /// Get the value to go into the response header.
        /// </summary>
        /// <returns>The token to be passed into the Response.AddHeader as the header value.</returns>
        public string GetHeaderValue() {
            return _Token;
        }

        /// <summary>
        /// Reads the AppSettings object in the app.config or web.config file and returns an instance of the OriginTrialManager.
        /// If the  "OriginTrialToken" is present in the collection, its value will override the default hosting token.
        /// </summary>
        /// <returns>An instance of the OriginTrialManager class using the default hosting token unless an override is available in the AppSettings.</returns>
        public static OriginTrialManager NewInstanceFromAppSettings() {
            // The settings are read on every call, so a config change is picked up by new
            // instances but not by existing ones.
            return new OriginTrialManager(ConfigurationManager.AppSettings);
        }
    }
}
