/*
 * Checks the CRC-32 helper against the standard check input and the case-insensitive enum parser
 * with its fallbacks. Both classes are used only through their static members.
 */
namespace Obrotro.DeliveryServices.CoreUtilities.Tests
{
    #region

    using Xunit;

    #endregion

    public class CRC32CalculatorAndEnumParserTests
    {
        #region Enums

        public enum Color
        {
            /// <summary>
            /// Red is declared first but Green has the lowest underlying value, so the fallback
            /// cases below show whether the choice goes by value or by declaration order.
            /// </summary>
            Red = 2,

            Green = 1,

            Blue = 3
        }

        #endregion

        #region Public Methods and Operators

        [Fact]
        public void GetCRC32HashGivesTheStandardChecksumInDecimal()
        {
            // 3421780262 is the standard CRC-32 check value for "123456789", written as an
            // unsigned decimal number rather than in hex.
            Assert.Equal("3421780262", CRC32Calculator.GetCRC32Hash("123456789"));
            Assert.Null(CRC32Calculator.GetCRC32Hash(null));
            Assert.Null(CRC32Calculator.GetCRC32Hash(string.Empty));
        }

        [Fact]
        public void EnumParserMatchesNamesInAnyCaseAndFallsBack()
        {
            Assert.Equal(Color.Red, EnumParser<Color>.Parse("rED"));
            Assert.Equal("Blue", EnumParser<Color>.Format(Color.Blue));

            // Unknown names and numbers give the first value by underlying value, or the fallback.
            Assert.Equal(Color.Green, EnumParser<Color>.Parse("Purple"));
            // Blue's underlying value is 3, yet this text still yields Green, so digit strings are
            // not matched against member values.
            Assert.Equal(Color.Green, EnumParser<Color>.Parse("3"));
            Assert.Equal(Color.Blue, EnumParser<Color>.Parse(null, Color.Blue));
            // 9 matches no member, so Format gives null rather than the number as text.
            Assert.Null(EnumParser<Color>.Format((Color)9));
        }

        #endregion
    }
}
