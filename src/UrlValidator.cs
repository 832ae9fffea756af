/*
 * Checks a URL string against a configurable set of rules and reports the first rule it breaks as
 * a UrlValidatorResultCode. Validate runs its checks in a fixed order: shape and parsing, host
 * form, optional FQDN, user info, query, fragment, duplicates in InvalidUrls, path, then scheme. A
 * URL that breaks several rules reports only the earliest. The public properties are read on every
 * call, so they can be changed between calls.
 */
namespace Obrotro.DeliveryServices.CoreUtilities
{
    #region

    using System;
    using System.Collections.Generic;
    using System.Linq;

    #endregion

    public class UrlValidator
    {
        #region Constructors and Destructors

        /// <summary>
        /// By default only http and https are accepted, with no query string or fragment.
        /// RequireFqdn is left false.
        /// </summary>
        public UrlValidator()
        {
            this.ForceEmptyPath = false;
            this.InitialUrl = string.Empty;
            this.InvalidUrls = new List<string>();
            this.AllowQueryString = false;
            this.AllowFragment = false;
            this.AllowedSchemes = new List<string> { Uri.UriSchemeHttp, Uri.UriSchemeHttps };
        }

        #endregion

        #region Public Properties

        public bool ForceEmptyPath { get; set; }

        public bool AllowQueryString { get; set; }

        public bool AllowFragment { get; set; }

        public bool RequireFqdn { get; set; }

        public string InitialUrl { get; set; }

        public IEnumerable<string> InvalidUrls { get; set; }

        public IEnumerable<string> AllowedSchemes { get; set; }

        #endregion

        #region Public Methods

        public UrlValidatorResultCode Validate(string urlToValidate)
        {
            Uri uri;

            // Any exception thrown while checking shape, including one from the trailing-slash
            // normalization, is reported as NotWellFormed instead of propagating.
            try
            {
                if (!IsValidUrl(urlToValidate, out uri))
                {
                    return UrlValidatorResultCode.NotWellFormed;
                }
            }
            catch (Exception)
            {
                return UrlValidatorResultCode.NotWellFormed;
            }

            if (!IsValidHost(uri))
            {
                return UrlValidatorResultCode.InvalidFormatHost;
            }

            if (this.RequireFqdn && !IsValidFqdn(uri))
            {
                return UrlValidatorResultCode.InvalidHostFqdn;
            }

            // Rejects both user info that the parser found and any '@' that HasUserSeparator
            // finds, even one the parser did not treat as user info.
            if (!string.IsNullOrEmpty(uri.UserInfo) || HasUserSeparator(uri))
            {
                return UrlValidatorResultCode.UserInfoNotAllowed;
            }

            if (!this.AllowQueryString && !string.IsNullOrEmpty(uri.Query))
            {
                return UrlValidatorResultCode.QueryStringNotAllowed;
            }

            if (!this.AllowFragment && !string.IsNullOrEmpty(uri.Fragment))
            {
                return UrlValidatorResultCode.FragmentNotAllowed;
            }

            // Skipped when the URL is exactly InitialUrl (case-sensitive), so that value passes
            // even if InvalidUrls contains it. Entries in the list itself are compared ignoring
            // case.
            if (this.InitialUrl != urlToValidate && this.InvalidUrls != null && this.InvalidUrls.Any(st => string.Equals(st, urlToValidate, StringComparison.OrdinalIgnoreCase)))
            {
                return UrlValidatorResultCode.AlreadyInTheList;
            }

            if (this.ForceEmptyPath && uri.AbsolutePath != "/")
            {
                return UrlValidatorResultCode.PathNotAllowed;
            }

            // Contains uses default string equality, which is case-sensitive. Uri.Scheme is
            // lowercase, so list entries must be lowercase too. A null list disables this check.
            if (this.AllowedSchemes != null && !this.AllowedSchemes.Contains(uri.Scheme))
            {
                return UrlValidatorResultCode.InvalidScheme;
            }

            return UrlValidatorResultCode.Valid;
        }

        #endregion

        #region Methods

        private static bool IsValidHost(Uri uri)
        {
            // IP literal hosts pass. Any other host passes only when Host equals DnsSafeHost.
            if ((uri.HostNameType != UriHostNameType.IPv4) && (uri.HostNameType != UriHostNameType.IPv6) && (uri.Host != uri.DnsSafeHost))
            {
                return false;
            }

            return true;
        }

        private static bool IsValidFqdn(Uri uri)
        {
            if (uri.HostNameType == UriHostNameType.Dns)
            {
                string[] parts = uri.Host.Split('.');
                // Requires at least one dot: "example.com" passes and "localhost" fails. IP hosts
                // always fail because their type is not Dns.
                return (parts.Length >= 2);
            }

            return false;
        }

        private static bool HasUserSeparator(Uri uri)
        {
            string url = uri.AbsoluteUri;
            url = url.Replace(uri.Scheme + Uri.SchemeDelimiter, string.Empty);

            int slashIndex = url.IndexOf('/');
            int userSeparatorIndex = url.IndexOf('@');
            if (slashIndex != -1 && userSeparatorIndex != -1 && userSeparatorIndex < slashIndex)
            {
                return true;
            }

            return userSeparatorIndex != -1;
        }

        private static bool IsValidUrl(string url, out Uri uri)
        {
            uri = null;

            if (string.IsNullOrEmpty(url))
            {
                return false;
            }

            // Leading or trailing whitespace causes rejection rather than being trimmed.
            string urlToValidate = url.Trim();
            if (urlToValidate != url)
            {
                return false;
            }

            if (!EndWithMaximumOneSlash(urlToValidate))
            {
                return false;
            }

            if (!Uri.IsWellFormedUriString(urlToValidate, UriKind.Absolute))
            {
                return false;
            }

            if (!Uri.TryCreate(urlToValidate, UriKind.Absolute, out uri))
            {
                return false;
            }

            return true;
        }

        private static string NormalizeUrl(string url)
        {
            // Lowercases the URL and removes every trailing slash. The insertions below can
            // lengthen the string again by one character for each '?' or '#' they adjust.
            string normalizedUrl = url.TrimEnd('/').ToLower();

            int indexInterrogationMark = normalizedUrl.IndexOf('?');

            // It is legit that URLs' path can be without slash such as http://host:port?someParameter
            // However for our need this URL must be transformed into http://host:port/?someParameter
            // so as the test below works.
            if (indexInterrogationMark > 0 && normalizedUrl[indexInterrogationMark - 1] != '/')
            {
                normalizedUrl = normalizedUrl.Insert(indexInterrogationMark, "/");
            }

            int indexSharp = normalizedUrl.IndexOf('#');

            if (indexSharp > indexInterrogationMark && normalizedUrl[indexSharp - 1] != '/')
            {
                normalizedUrl = normalizedUrl.Insert(indexSharp, "/");
            }

            return normalizedUrl;
        }

        private static bool EndWithMaximumOneSlash(string url)
        {
            return (url.Length - NormalizeUrl(url).Length <= 1);
        }

        #endregion
    }
}
