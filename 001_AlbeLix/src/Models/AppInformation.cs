using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

namespace AlbeLix.Models
{
    /// <summary>
    /// Describes one product and is copied with DeepCopy, so each copy can change its feature set
    /// without touching the original.
    /// </summary>
    public class AppInformation
    {
        /// <summary>
        /// Features starts as a new instance, so DeepCopy can call Features.DeepCopy on an object
        /// that has just been built.
        /// </summary>
        public AppInformation()
        {
            Features = new AppFeatures();
        }
        private AppFeatures _features;

        public AppFeatures Features
        {
            get => _features;
            set => _features = value;
        }

        private int _appId;
        public int AppId
        {
            get => _appId;
            set => _appId = value;
        }

        /// <summary>
        /// Name of the App
        /// </summary>
        private string _appName;

        public string AppName
        {
            get => _appName;
            set => _appName = value;
        }

        /// <summary>
        /// Version of the App. It's internally stored as double
        /// </summary>
        private double _version;

        public double Version
        {
            get => _version;
            set => _version = value;
        }
        /// <summary>
        /// PromoTag of the App of PromoVersion of App
        /// </summary>
        private string _promoTag;

        public string PromoTag
        {
            get => _promoTag;
            set => _promoTag = value;
        }
        /// <summary>
        /// Title of the app to display to Users
        /// </summary>
        private string _title;

        public string Title
        {
            get => _title;
            set => _title = value;
        }
       
        /// <summary>
        /// CompanyName to display in footer
        /// </summary>
        private string _companyName;

        public string CompanyName
        {
            get => _companyName;
            set => _companyName = value;
        }

        /// <summary>
        /// Copyright Year of the App
        /// </summary>
        private int _year ;

        public int Year
        {
            get => _year;
            set => _year = value;
        }

        /// <summary>
        /// Price of the App
        /// </summary>
        private double _price;

        // ReSharper disable once InconsistentNaming
        public double Price
        {
            get => _price;
            set => _price = value;
        }

        /// <summary>
        /// BuildNumber of the App
        /// </summary>
        private string _buildNumber;

        //BuildNumber is like: 18.11.0.4
        //18 => major version
        //11 => minor version
        //0  => upgrade version (only ++ after major upgrades)
        //4  => Build number/ Release number (++ after every release)
        public string BuildNumber
        {
            get => _buildNumber;
            set => _buildNumber = value;
        }

        /// <summary>
        /// BuildId of the App
        /// </summary>
        private string _buildId;

        public string BuildId
        {
            get => _buildId;
            set => _buildId = value;
        }

        private Purpose _purpose;

        public Purpose Purpose
        {
            get => _purpose;
            set => _purpose = value;
        }

        /// <summary>
        /// ProVersionAppender of the app
        /// </summary>
        private string _proVersionAppender;

        public string ProVersionAppender
        {
            get => _proVersionAppender;
            set => _proVersionAppender = value;
        }

        /// <summary>
        /// SetupAppId of the App
        /// </summary>
        private string _setupAppId;

        public string SetupAppId
        {
            get => _setupAppId;
            set => _setupAppId = value;
        }

        private readonly Dictionary<string, string> _customParams = new Dictionary<string, string>();
        /// <summary>
        /// A Dictionary to store any parameter you want to use.
        /// </summary>
        public Dictionary<string, string> AdditionalParameters => _customParams;

        private bool _debugMode;

        public bool DebugMode
        {
            get => _debugMode;
            set => _debugMode = value;
        }

        private bool _xamlDebugMode;

        /// <summary>
        /// Debug mode for XAML Controls. This is like setting InheritanceBehavior.SkipToThemeNext only applies to not released controls like Text=NULLTest (Runtime-Only)
        /// </summary>
        public bool XamlDebugMode
        {
            get => _xamlDebugMode;
            set => _xamlDebugMode = value;
        }

        /// <summary>
        /// Returns Version as string with InvariantCulture. If Version would be 1.0 it would return "1.0" as string.
        /// </summary>
        public string VersionString
        {
            get
            {
                // A whole-number version prints without a decimal part, so ".0" is added here. For
                // example, 2 gives "2.0" while 1.5 stays "1.5".
                if ((Version%1).Equals(0))
                {
                    // InvariantCulture keeps the dot as the separator whatever the user's regional
                    // settings are.
                    return Version.ToString(CultureInfo.InvariantCulture) + ".0";
                }
                return Version.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Returns a copy whose Features can be changed on its own.
        /// </summary>
        public AppInformation DeepCopy()
        {
            // MemberwiseClone copies value fields and references as they are, so strings and the
            // AdditionalParameters dictionary are shared with the original.
            AppInformation copy = (AppInformation) MemberwiseClone();
            // Features is the only member replaced with its own copy, so changes to the copy's
            // feature set stay out of the original.
            copy.Features = this.Features.DeepCopy();
            return copy;
        }
    }
}
