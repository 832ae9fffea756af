namespace Obrotro.DeliveryServices.CoreUtilities
{
    #region

    using System;

    #endregion

    /// <summary>
    /// The clock that TimeExtensions reads for moments relative to now.
    /// </summary>
    public static class SystemTime
    {
        #region Public Properties

        /// <summary>
        /// The current local time.
        /// </summary>
        public static DateTime Now
        {
            get
            {
                return DateTime.Now;
            }
        }

        #endregion
    }
}
