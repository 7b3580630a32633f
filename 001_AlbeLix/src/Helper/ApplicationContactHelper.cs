/*
 * Builds a contact URL for one of three dialogs and passes the app and machine details in it as
 * one query value. GetContactUrl lowercases the dialog name and the promo tag, then asks setInput
 * for the payload. setInput fills an AppInformationWeb with the email, the product id, the OS from
 * WindowsVersionHelper, a version chosen by Purpose and some extras. It then turns that into JSON,
 * Base64-encodes it and percent-escapes it. The template's placeholders take the promo tag, the
 * dialog and the payload, in that order.
 */
using AlbeLix.Models;
using System;
using System.Text.Json;

namespace AlbeLix.Helper
{
    public static class ApplicationContactHelper
    {
        private static string _url = @"https://www.bananalauncher.de/buy/purchase?promoTag={0}&dialog={1}&request={2}";

        public static string GetContactUrl(Dialog dialog, AppInformation appInfo, string userEmail)
        {
            // The enum name is lowercased, so Dialog.AboutUs becomes "aboutus" and Dialog.Settings
            // becomes "settings".
            var dialogIdentifier = dialog.ToString().ToLower();
            var appInfoSend = setInput(appInfo, userEmail);

            return String.Format(_url, appInfo.PromoTag.ToLower(), dialogIdentifier, appInfoSend);
        }

        private static string setInput(AppInformation appInfo, string userEmail)
        {
            var data = new AppInformationWeb();

            data.Email = userEmail;
            data.Product = appInfo.AppId;

            switch (WindowsVersionHelper.Version)
            {
                case WindowsVersion.Win10:
                    data.Os = KnownOperationSystems.Windows10;
                    break;
                case WindowsVersion.Win81:
                    data.Os = KnownOperationSystems.Windows81;
                    break;
                case WindowsVersion.Win8:
                    data.Os = KnownOperationSystems.Windows81;
                    break;
                case WindowsVersion.Win7:
                    data.Os = KnownOperationSystems.Windows7;
                    break;
                default:
                    data.Os = KnownOperationSystems.Unknown;
                    break;
            }

            // Purpose picks the version: Website depends on the TipScreen feature, while Free
            // always gets PremiumTip; a Purpose not listed here leaves Version as this method
            // found it.
            if (appInfo.Purpose == Purpose.Website)
            {
                if (appInfo.Features.TipScreen)
                    data.Version = KnownProductVersions.PremiumTip;
                else
                    data.Version = KnownProductVersions.Premium;
            }
            else if (appInfo.Purpose == Purpose.Free)
            {
                data.Version = KnownProductVersions.PremiumTip;
            }
            else if (appInfo.Purpose == Purpose.Promotion)
            {
                data.Version = KnownProductVersions.Pro;
            }
            else if (appInfo.Purpose == Purpose.Shop)
            {
                data.Version = KnownProductVersions.Store;
            }

            data.Extras.Add("productName", appInfo.AppName);
            data.Extras.Add("promoTag", appInfo.PromoTag);
            data.Extras.Add("osVersionName", WindowsVersionHelper.VersionString);
            data.Extras.Add("is64BitOs", WindowsVersionHelper.is64bit().ToString());

            // 0. Als Json
            var json = JsonSerializer.Serialize(data);
            
            // 1. Mache den Base64-Sting
            var base64 = StringHelper.Base64Encode(json);
            
            // 2. Mache das Base64 URL-Safe (müssen encoden, da = in der URL Probleme macht!)
            var encoded = Uri.EscapeDataString(base64);


            // Base64 text can hold '+', '/' and '=', which EscapeDataString turns into %2B, %2F
            // and %3D, so the payload stays one intact query value.
            return encoded;
        }

        public enum Dialog
        {
            AboutUs = 0,
            Registration,
            Settings
        }
    }
}
