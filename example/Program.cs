namespace Obrotro.DeliveryServices.CoreUtilities.Example
{
    #region

    using System;

    #endregion

    /// <summary>
    /// Prints, for each URL given on the command line, its UrlValidator result code and its CRC-32.
    /// </summary>
    public static class Program
    {
        #region Public Methods and Operators

        public static void Main(string[] args)
        {
            var validator = new UrlValidator();
            foreach (string url in args)
            {
                Console.WriteLine("{0}\t{1}\t{2}", url, validator.Validate(url), CRC32Calculator.GetCRC32Hash(url));
            }
        }

        #endregion
    }
}
