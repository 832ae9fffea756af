/*
 * Runs UrlValidator against one URL per rule, from the malformed check through the scheme check.
 * Several tests change flags or lists on the same instance between calls, so each expected code
 * depends on the settings at that moment.
 */
namespace Obrotro.DeliveryServices.CoreUtilities.Tests
{
    #region

    using System.Collections.Generic;

    using Xunit;

    #endregion

    public class UrlValidatorTests
    {
        #region Public Methods and Operators

        [Fact]
        public void PlainServerAddressIsValid()
        {
            // A default validator accepts an https server address with only a root path.
            Assert.Equal(UrlValidatorResultCode.Valid, new UrlValidator().Validate("https://host.example.org/"));
        }

        [Fact]
        public void MalformedInputIsNotWellFormed()
        {
            var validator = new UrlValidator();

            Assert.Equal(UrlValidatorResultCode.NotWellFormed, validator.Validate(null));
            Assert.Equal(UrlValidatorResultCode.NotWellFormed, validator.Validate(string.Empty));
            // A single leading space is enough to make the input not well formed.
            Assert.Equal(UrlValidatorResultCode.NotWellFormed, validator.Validate(" http://host.example.org/"));
            Assert.Equal(UrlValidatorResultCode.NotWellFormed, validator.Validate("http://host.example.org//"));
            // Slashes after the query and fragment marks still give NotWellFormed rather than
            // QueryStringNotAllowed, which shows the well-formed check comes before the query and
            // fragment rules.
            Assert.Equal(UrlValidatorResultCode.NotWellFormed, validator.Validate("http://host.example.org?a/#b///"));
        }

        [Fact]
        public void RequireFqdnRefusesSingleLabelHost()
        {
            var validator = new UrlValidator { RequireFqdn = true };

            // "localhost" is one label, so it fails once RequireFqdn is on; "web.local" has two
            // labels and passes.
            Assert.Equal(UrlValidatorResultCode.InvalidHostFqdn, validator.Validate("http://localhost/"));
            Assert.Equal(UrlValidatorResultCode.Valid, validator.Validate("http://web.local/"));
        }

        [Fact]
        public void UserInfoQueryAndFragmentAreRefusedUnlessAllowed()
        {
            var validator = new UrlValidator();

            Assert.Equal(UrlValidatorResultCode.UserInfoNotAllowed, validator.Validate("http://user:pw@host.example.org/"));
            Assert.Equal(UrlValidatorResultCode.QueryStringNotAllowed, validator.Validate("http://host.example.org/?a=1"));
            Assert.Equal(UrlValidatorResultCode.FragmentNotAllowed, validator.Validate("http://host.example.org/#top"));

            // The flags are set on the same instance, so the earlier refusals no longer apply to
            // the next call.
            validator.AllowQueryString = true;
            validator.AllowFragment = true;
            Assert.Equal(UrlValidatorResultCode.Valid, validator.Validate("http://host.example.org/?a=1#top"));
        }

        [Fact]
        public void UrlAlreadyInTheListIsRefusedUnlessItIsTheInitialUrl()
        {
            // The listed entry differs from the tested URL only in the case of its scheme and
            // host, and it still counts as a match.
            var validator = new UrlValidator { InvalidUrls = new List<string> { "HTTP://Host.Example.org/" } };

            Assert.Equal(UrlValidatorResultCode.AlreadyInTheList, validator.Validate("http://host.example.org/"));

            // Setting InitialUrl to the listed address lets that address through even though it is
            // still in InvalidUrls.
            validator.InitialUrl = "http://host.example.org/";
            Assert.Equal(UrlValidatorResultCode.Valid, validator.Validate("http://host.example.org/"));
        }

        [Fact]
        public void PathAndSchemeRulesRefuse()
        {
            var validator = new UrlValidator { ForceEmptyPath = true };

            Assert.Equal(UrlValidatorResultCode.PathNotAllowed, validator.Validate("http://host.example.org/app"));
            // The lone "/" path passes ForceEmptyPath here, so only the scheme is refused; the
            // scheme check is the last rule in the enum order.
            Assert.Equal(UrlValidatorResultCode.InvalidScheme, validator.Validate("ftp://host.example.org/"));
        }

        #endregion
    }
}
