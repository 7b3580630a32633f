/*
 * Tests for the StringHelper, Guard, TaskHelper, CultureHelper and UserAgentHelper utilities. They
 * pin exact outputs: a known Base64 value, two Levenshtein distances, the bounds that Guard
 * accepts and rejects, and the user-agent format. TaskHelper is checked with a recording log that
 * counts down on each logged exception, so the test can wait for the background logging to finish.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using AbLog.Commons.Interfaces;
using AlbeLix.Helper;
using AlbeLix.Models;
using Xunit;

namespace EasyBackup.Tests.AlbeLix
{
    public class TextTests
    {
        [Fact]
        public void Base64RoundTripsUtf8AndPassesBlankThrough()
        {
            var encoded = StringHelper.Base64Encode("Grüße");
            // This is the Base64 of the UTF-8 bytes of "Grüße"; decoding it must give back the
            // same text.
            Assert.Equal("R3LDvMOfZQ==", encoded);
            Assert.Equal("Grüße", StringHelper.Base64Decode(encoded));
            // A blank string is returned unchanged rather than encoded.
            Assert.Equal(" ", StringHelper.Base64Encode(" "));
            Assert.Throws<FormatException>(() => StringHelper.Base64Decode("not base64!"));
        }

        [Fact]
        public void LevenshteinCountsEdits()
        {
            // kitten to sitting takes three edits: k to s, e to i, and adding g; from the empty
            // string, each of the four letters is one insertion.
            Assert.Equal(3, StringHelper.ComputeLevenshteinDistance("kitten", "sitting"));
            Assert.Equal(4, StringHelper.ComputeLevenshteinDistance("", "abcd"));
        }

        [Fact]
        public void StringChecks()
        {
            Assert.True("Backup Job".Contains("JOB", StringComparison.OrdinalIgnoreCase));
            // Calling this on a null string returns false instead of throwing, so this Contains is
            // an extension method that accepts null.
            Assert.False(((string) null).Contains("a", StringComparison.Ordinal));
            // Letters and spaces alone give false; a digit such as 1 or a symbol such as § gives
            // true.
            Assert.False(StringHelper.DoesStringContainMixedChars("Letters only"));
            Assert.True(StringHelper.DoesStringContainMixedChars("pass1"));
            Assert.True(StringHelper.DoesStringContainMixedChars("pa§s"));
            // Removes whitespace everywhere, including inner tabs and newlines, not only at the
            // ends.
            Assert.Equal("abc", StringHelper.RemoveWhiteSpaces(" a\tb\nc "));
        }

        [Fact]
        public void GuardBounds()
        {
            // Zero fails ThrowIfZeroOrLess but passes ThrowIfLessThanZero; the tests expect
            // ArgumentNullException for every failed check here, range checks included.
            Assert.Throws<ArgumentNullException>(() => Guard.ThrowIfZeroOrLess(0, "n"));
            Guard.ThrowIfLessThanZero(0, "n");
            Assert.Throws<ArgumentNullException>(() => Guard.ThrowIfLessThanZero(-1, "n"));
            // Both bounds are inclusive: 10 with a maximum of 10 passes, and 11 throws.
            Guard.ThrowIfOutOfBounds(10, 1, 10, "n");
            Assert.Throws<ArgumentNullException>(() => Guard.ThrowIfOutOfBounds(11, 1, 10, "n"));
            Assert.Throws<ArgumentNullException>(() => Guard.ThrowIfNullOrWhitespace(" ", "s"));
        }

        [Fact]
        public void GuardNamesTheMissingFeatures()
        {
            var ex = Assert.Throws<ArgumentNullException>(() => Guard.ValidateAppInformation(new AppInformation { Features = null }));
            // The exception names "AppFeatures" as its parameter.
            Assert.Equal("AppFeatures", ex.ParamName);
        }

        private class RecordingLog : IAbLog
        {
            public readonly List<Exception> Errors = new List<Exception>();
            /// <summary>
            /// Set to 2, one signal for each inner exception, so the test can wait until both are
            /// logged.
            /// </summary>
            public readonly CountdownEvent Done = new CountdownEvent(2);
            public void Debug(string message) { }
            public void Debug(string message, Exception exception) { }
            public void Warn(string message, Exception exception) { }
            public void Info(string message) { }
            public void Warn(string message) { }
            public void Error(string message) { }
            public void Error(string message, Exception exception) { }
            /// <summary>
            /// Only this overload records anything; the lock is there because logging may happen on
            /// another thread.
            /// </summary>
            public void Error(Exception exception) { lock (Errors) Errors.Add(exception); Done.Signal(); }
        }

        [Fact]
        public void TaskHelperLogsEachInnerExceptionOfAFailedTask()
        {
            var log = new RecordingLog();
            var first = new InvalidOperationException("first");
            var second = new TimeoutException("second");

            // The task fails with an AggregateException holding two exceptions; the helper must
            // log each inner exception separately and in order, not the wrapper.
            TaskHelper.RunAsyncMethodAndLogErrors(() => Task.FromException(new AggregateException(first, second)), log);

            // Waits up to five seconds for both signals, since the logging happens asynchronously.
            Assert.True(log.Done.Wait(5000));
            Assert.Equal(new Exception[] { first, second }, log.Errors);
            // A null log is refused at once by the call itself.
            Assert.Throws<ArgumentNullException>(() => TaskHelper.RunAsyncMethodAndLogErrors(() => Task.CompletedTask, null));
        }

        [Fact]
        public void CultureExistsIgnoringCase()
        {
            // "DE-de" is found, so the lookup ignores case; an unknown name or null gives false.
            Assert.True(CultureHelper.IsCultureExist("DE-de"));
            Assert.False(CultureHelper.IsCultureExist("xx-QQ"));
            Assert.False(CultureHelper.IsCultureExist(null));
        }

        [Fact]
        public void UserAgentJoinsNameVersionAndPromoTag()
        {
            var app = new AppInformation { AppName = "Backup", Version = 2, PromoTag = "promo" };
            // The name, the version formatted as "2.0" and the promo tag are joined with '|'.
            Assert.Equal("Backup|2.0|promo", UserAgentHelper.CreateUserAgentHeaderValue(app));
        }
    }
}
