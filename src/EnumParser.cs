/*
 * Caches the values and names of an enum type once per type argument and maps between them by
 * linear search. The static constructor fills both arrays in the same order, so index i in one
 * matches index i in the other, and every lookup method depends on that pairing.
 */
namespace Obrotro.DeliveryServices.CoreUtilities
{
    #region

    using System;
    using System.ComponentModel;
    using System.Linq;

    #endregion

    public static class EnumParser<TEnum>
    {
        #region Static Fields

        private static readonly TEnum[] values;
        private static readonly string[] names;
        private static readonly TEnum defaultEnumValue;

        #endregion

        #region Constructors and Destructors

        static EnumParser()
        {
            // Enum.GetValues returns values sorted by unsigned magnitude, so values[0], used below
            // as the fallback for Parse, is the smallest. A TEnum that is not an enum makes this
            // throw when the class is first used.
            values = (from v in Enum.GetValues(typeof(TEnum)).Cast<TEnum>() select v).ToArray();
            names = (from v in values select Enum.GetName(typeof(TEnum), v)).ToArray();
            defaultEnumValue = values.Length > 0 ? values[0] : default(TEnum);
        }

        #endregion

        #region Public Methods and Operators

        public static bool TryParse([Localizable(false)] string textValue, out TEnum value)
        {
            for (int index = 0; index < names.Length; index++)
            {
                // Only names match, and case is ignored. Numeric text such as "1", or a null
                // input, never matches, so the method returns false with default(TEnum).
                if (names[index].Equals(textValue, StringComparison.OrdinalIgnoreCase))
                {
                    value = values[index];
                    return true;
                }
            }

            value = default(TEnum);
            return false;
        }

        public static TEnum Parse([Localizable(false)] string textValue)
        {
            return Parse(textValue, defaultEnumValue);
        }

        public static TEnum Parse([Localizable(false)] string textValue, TEnum defaultValue)
        {
            TEnum value;
            return !TryParse(textValue, out value) ? defaultValue : value;
        }

        public static string Format(TEnum value)
        {
            for (int index = 0; index < values.Length; index++)
            {
                // Combined flag values and undefined numeric values match no entry, so they return
                // null.
                if (Equals(values[index], value))
                {
                    return names[index];
                }
            }
            return null;
        }

        public static string[] GetNames()
        {
            // Returns the cached array itself, as GetValues does, so writing into it changes what
            // every later lookup sees.
            return names;
        }

        public static TEnum[] GetValues()
        {
            return values;
        }

        #endregion
    }
}
