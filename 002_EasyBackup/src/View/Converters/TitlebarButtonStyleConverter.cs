/*
 * Chooses a titlebar button style for the current view by building a resource key and looking it
 * up in the application resources.
 */
#nullable disable

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using EasyBackup.Model.Enums;

namespace EasyBackup.View.Converters;

[ValueConversion(typeof(EBViewKind), typeof(Style))]
public class
    TitlebarButtonStyleConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        try
        {
            var prefix = "";
            var suffix = parameter as string;

            // An EBViewKind, or a string naming one. Any other value leaves the prefix empty.
            if (value is EBViewKind v || Enum.TryParse(value as string, out v))
            {
                switch (v)
                {
                    case EBViewKind.CreateBackup:
                    case EBViewKind.SelectBackupType:
                    case EBViewKind.Settings:
                    case EBViewKind.Restore:
                    case EBViewKind.Expert:
                    case EBViewKind.EditBackup:
                    case EBViewKind.BackupAutomation:
                    case EBViewKind.DevView:
                        prefix = "Inverted";
                        break;
                }
            }

            // The key joins the prefix, the parameter string and a fixed ending. CreateBackup with
            // parameter Close looks up InvertedCloseTitlebarButtonStyle, while Startup looks up
            // CloseTitlebarButtonStyle. A non-string parameter adds nothing to the key, and a
            // missing key gives null.
            return Application.Current.TryFindResource(prefix + suffix + "TitlebarButtonStyle");
        }
        catch
        {
            return null;
        }
    }


    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return null;
    }
}
