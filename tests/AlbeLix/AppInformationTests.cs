/*
 * Tests for AppInformation and its factory. They check that Purpose survives a DeepCopy, that the
 * copy gets its own Features object, and that VersionString always shows a decimal part. They also
 * check that AppInformationFactory fills properties from the default values of settings matched by
 * name, and that an unconvertible value fails with the setting's name in the message.
 */
using System;
using System.Configuration;
using AlbeLix.Factories;
using AlbeLix.Models;
using Xunit;

namespace EasyBackup.Tests.AlbeLix
{
    public class AppInformationTests
    {
        [Fact]
        public void PurposeKeepsTheValueSet()
        {
            var app = new AppInformation { Purpose = Purpose.Promotion };
            Assert.Equal(Purpose.Promotion, app.Purpose);
            Assert.Equal(Purpose.Promotion, app.DeepCopy().Purpose);
        }

        [Fact]
        public void DeepCopyHasItsOwnFeatures()
        {
            var app = new AppInformation { AppName = "Backup" };
            var copy = app.DeepCopy();
            // Changing the copy's Features must leave the original's untouched, so DeepCopy cannot
            // share that object.
            copy.Features.TipScreen = true;

            Assert.False(app.Features.TipScreen);
            Assert.Equal("Backup", copy.AppName);
        }

        [Fact]
        public void VersionStringAlwaysHasADecimalPart()
        {
            // The whole number 2 is written as "2.0", while 1.5 keeps its digits as "1.5".
            Assert.Equal("2.0", new AppInformation { Version = 2 }.VersionString);
            Assert.Equal("1.5", new AppInformation { Version = 1.5 }.VersionString);
        }

        private static SettingsProperty Setting(string name, Type type, object value) =>
            new SettingsProperty(name) { PropertyType = type, DefaultValue = value };

        [Fact]
        public void FactoryTakesDefaultsOfKnownSettings()
        {
            // Every default is a string; the factory must convert "1.5" to the double 1.5 and "42"
            // to the number 42 for AppId, and it must skip the "Unknown" name without throwing.
            var values = new SettingsPropertyCollection
            {
                Setting("AppName", typeof(string), "Backup"),
                Setting("Version", typeof(double), "1.5"),
                Setting("AppId", typeof(string), "42"),
                Setting("Unknown", typeof(string), "x"),
            };

            var app = AppInformationFactory.Create(values);

            Assert.Equal("Backup", app.AppName);
            Assert.Equal(1.5, app.Version);
            Assert.Equal(42, app.AppId);
        }

        [Fact]
        public void FactoryNamesASettingThatCannotBeConverted()
        {
            var values = new SettingsPropertyCollection { Setting("Year", typeof(string), "soon") };
            var ex = Assert.Throws<InvalidCastException>(() => AppInformationFactory.Create(values));
            // Only the message is checked for the name "Year"; the exception type is
            // InvalidCastException.
            Assert.Contains("Year", ex.Message);
        }
    }
}
