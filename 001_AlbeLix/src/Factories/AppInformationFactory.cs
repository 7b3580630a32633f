/*
 * Fills an AppInformation object from settings properties by reflection. Each setting whose name
 * matches a property of AppInformation has its default value copied over. The value is converted
 * with the invariant culture when the property isn't a string. BuildNumber and BuildId are set
 * directly when reflection finds no property of that name. An existing instance can be passed to
 * be filled in place; at design time it comes back unchanged.
 */
using System;
using System.Configuration;
using System.Globalization;
using AlbeLix.Helper;
using AlbeLix.Models;

namespace AlbeLix.Factories
{
    public static class AppInformationFactory
    {
        public static AppInformation Create(SettingsPropertyCollection baseValues, AppInformation appInformation = null)
        {
            appInformation = appInformation ?? new AppInformation();

            if (!DebugHelper.IsDesignTime())
            {
                foreach (SettingsProperty key in baseValues)
                {
                    var type = typeof(AppInformation);
                    if (type.GetProperty(key.Name) != null)
                    {
                        var prop = type.GetProperty(key.Name);
                        if (prop.PropertyType != typeof(string))
                        {
                            if (prop.PropertyType == key.PropertyType)
                            {
                                // Equal declared types still go through ChangeType, so a default
                                // held as text is parsed with the invariant culture, e.g. "1.5"
                                // becomes 1.5 for a double.
                                var res = Convert.ChangeType(key.DefaultValue, key.PropertyType, CultureInfo.InvariantCulture);
                                prop.SetValue(appInformation, res, null);
                            }
                            else
                            {
                                try
                                {
                                    // The types differ here, for example a string setting feeding
                                    // an int property. A failed conversion is rethrown as
                                    // InvalidCastException naming the key and both types, without
                                    // the original exception.
                                    var res = Convert.ChangeType(key.DefaultValue, prop.PropertyType, CultureInfo.InvariantCulture);
                                    prop.SetValue(appInformation, res, null);
                                }
                                catch (Exception)
                                {
                                    var msg = string.Format("Cannot convert value \"{0}\" in key {1} [{2}] to type {3}",
                                        key.DefaultValue.ToString(), key.Name, key.PropertyType, prop.PropertyType);
                                    throw new InvalidCastException(msg);
                                }
                            }
                        }
                        else
                        {
                            // String properties take the default value as is, with no conversion.
                            prop.SetValue(appInformation, key.DefaultValue, null);
                        }
                    }
                    else if (key.Name.Equals("BuildNumber"))
                    {
                        // The as-cast leaves null when the default value isn't a string.
                        appInformation.BuildNumber = key.DefaultValue as string;
                    }
                    else if (key.Name.Equals("BuildId"))
                    {
                        appInformation.BuildId = key.DefaultValue as String;
                    }
                }
            }

            return appInformation;
        }
    }
}
