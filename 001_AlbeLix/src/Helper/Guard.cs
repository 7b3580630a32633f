/*
 * Argument checks that throw ArgumentNullException with the given parameter name when a value is
 * null, blank, outside a range or not positive; each check throws this same exception type.
 * ValidateAppInformation combines two of the null checks.
 */
using AlbeLix.Models;
using System;

namespace AlbeLix.Helper
{
    public static class Guard
    {
        public static void ThrowIfNull(Object objectToCheck, string parameterName)
        {
            if (objectToCheck == null)
            {
                throw new ArgumentNullException(parameterName);
            }
        }
        public static void ThrowIfNullOrWhitespace(string objectToCheck, string parameterName)
        {
            if (string.IsNullOrWhiteSpace(objectToCheck))
            {
                throw new ArgumentNullException(parameterName);
            }
        }
        /// <summary>
        /// Zero fails here but passes ThrowIfLessThanZero: 0 throws and 1 passes.
        /// </summary>
        public static void ThrowIfZeroOrLess(int objectToCheck, string parameterName)
        {
            if (objectToCheck <= 0)
            {
                throw new ArgumentNullException(parameterName);
            }
        }
        public static void ThrowIfLessThanZero(int objectToCheck, string parameterName)
        {
            if (objectToCheck < 0)
            {
                throw new ArgumentNullException(parameterName);
            }
        }
        /// <summary>
        /// Both bounds are inclusive: with min 1 and max 10, the values 1 and 10 pass, while 0 and
        /// 11 throw.
        /// </summary>
        public static void ThrowIfOutOfBounds(int objectToCheck, int minValue, int maxValue, string parameterName)
        {
            if (objectToCheck > maxValue || objectToCheck< minValue)
            {
                throw new ArgumentNullException(parameterName);
            }
        }

        public static void ValidateAppInformation(AppInformation appInformation)
        {
            ThrowIfNull(appInformation, nameof(appInformation));
            // A null Features is reported under the type name "AppFeatures", not under the
            // property name.
            ThrowIfNull(appInformation.Features, nameof(AppFeatures));
        }
    }
}
