/*
 * Tests for the command classes that check how parameters reach the relay commands' action and
 * predicate. They also cover the default CanExecute when no predicate is given and the rejection
 * of a null action. Further cases check the casting done by the generic command, OpenUrlCommand
 * with a non-string parameter, and GeneralWindowCommand's default.
 */
using System;
using AlbeLix.Commands;
using Xunit;

namespace EasyBackup.Tests.AlbeLix
{
    // Only CanExecute/Execute paths that touch no WPF type (CanExecuteChanged on the relay
    // commands goes through CommandManager, GeneralWindowCommand.Execute through Application).
    public class CommandTests
    {
        [Fact]
        public void RelayCommandPassesTheParameterToItsDelegates()
        {
            object seen = null;
            // The predicate accepts only the exact string "go", so "stop" gives false.
            var command = new RelayCommand(p => seen = p, p => "go".Equals(p));

            Assert.True(command.CanExecute("go"));
            Assert.False(command.CanExecute("stop"));
            command.Execute("go");
            Assert.Equal("go", seen);
        }

        [Fact]
        public void RelayCommandWithoutPredicateCanAlwaysExecuteAndNeedsAnAction()
        {
            Assert.True(new RelayCommand(p => { }).CanExecute(null));
            // A null action is refused in the constructor, not later in Execute.
            Assert.Throws<ArgumentNullException>(() => new RelayCommand(null));
        }

        [Fact]
        public void GenericRelayCommandCastsTheParameter()
        {
            int seen = 0;
            var command = new RelayCommandGeneric<int>(n => seen = n, n => n > 0);

            Assert.False(command.CanExecute(0));
            Assert.True(command.CanExecute(5));
            command.Execute(5);
            Assert.Equal(5, seen);
            // A string "5" is not converted to int: Execute with the wrong type throws
            // InvalidCastException.
            Assert.Throws<InvalidCastException>(() => command.Execute("5"));
            // Without a predicate, CanExecute is true even for a null parameter.
            Assert.True(new RelayCommandGeneric<string>(s => { }).CanExecute(null));
        }

        [Fact]
        public void OpenUrlCommandIgnoresANonStringParameter()
        {
            var command = new OpenUrlCommand();
            var raised = false;
            command.CanExecuteChanged += (s, e) => raised = true;

            Assert.True(command.CanExecute(null));
            // 42 is not a string, so Execute must return without throwing and without raising
            // CanExecuteChanged.
            command.Execute(42);
            Assert.False(raised);
        }

        [Fact]
        public void GeneralWindowCommandClosesByDefaultAndCanAlwaysExecute()
        {
            var command = new GeneralWindowCommand();
            // A new GeneralWindowCommand defaults to WindowCommand.Close.
            Assert.Equal(WindowCommand.Close, command.Command);
            Assert.True(command.CanExecute(null));
        }
    }
}
