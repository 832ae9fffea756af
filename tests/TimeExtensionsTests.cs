/*
 * Checks that the numeric extensions build TimeSpans of the right length and that Ago and FromNow
 * shift the current time by a span.
 */
namespace Obrotro.DeliveryServices.CoreUtilities.Tests
{
    #region

    using System;

    using Xunit;

    #endregion

    public class TimeExtensionsTests
    {
        #region Public Methods and Operators

        [Fact]
        public void SpansHaveTheirLengthAndMomentsAreShiftedFromNow()
        {
            Assert.Equal(TimeSpan.FromDays(2), 2.Days());
            // Fractional input is kept: 1.5 hours is 90 minutes, not one or two hours.
            Assert.Equal(TimeSpan.FromMinutes(90), 1.5.Hours());
            Assert.Equal(TimeSpan.FromSeconds(30), 0.5.Minutes());
            Assert.Equal(TimeSpan.FromMilliseconds(3000), 3.Seconds());

            // Ago and FromNow read the clock on their own, so the test takes readings before and
            // after and lets the result fall anywhere in the window between them.
            DateTime before = DateTime.Now;
            DateTime ago = 5.Minutes().Ago();
            DateTime fromNow = 5.Minutes().FromNow();
            DateTime after = DateTime.Now;

            Assert.InRange(ago, before - TimeSpan.FromMinutes(5), after - TimeSpan.FromMinutes(5));
            Assert.InRange(fromNow, before + TimeSpan.FromMinutes(5), after + TimeSpan.FromMinutes(5));
        }

        #endregion
    }
}
