/*
 * Checks SafeRelayCommand and its typed form from outside. An action that throws reaches the given
 * logger's Error once instead of escaping Execute. A CanExecute check that throws makes CanExecute
 * return false, and Execute then skips the action.
 */
using System;
using Moq;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using Utility.Logging;
using Xunit;

namespace EasyAccess.Tests.Presentation
{
    /// <summary>
    /// The commands every screen binds to log and swallow what their actions throw, and a check that
    /// throws disables the command instead of reaching the UI.
    /// </summary>
    public class CommandTests
    {
        [Fact]
        public void ThrowingAction_IsLoggedAndSwallowed()
        {
            var failure = new InvalidOperationException("save failed");
            var logger = new Mock<ILogger>();
            // The lambda throws the same captured instance every time, so the verification below
            // can match it by reference, directly or as an inner exception.
            var command = new SafeRelayCommand(() => throw failure, logger.Object);

            command.Execute(null);

            // MvvmLight invokes the action through reflection, which wraps what it throws.
            logger.Verify(l => l.Error(It.Is<Exception>(e => e == failure || e.InnerException == failure), It.IsAny<string>(), It.IsAny<object[]>()), Times.Once);
        }

        [Fact]
        public void ThrowingCheck_DisablesTheCommand()
        {
            var executed = false;
            // This constructor gets no logger; the test only asserts that the throwing check reads
            // as false and that Execute then does not run the action.
            var command = new SafeRelayCommand(() => executed = true, () => throw new NullReferenceException());

            Assert.False(command.CanExecute(null));
            command.Execute(null);
            Assert.False(executed);
        }

        [Fact]
        public void TypedCommand_HandsOnItsParameter_AndLogsWhatItsActionThrows()
        {
            var received = 0;
            var logger = new Mock<ILogger>();
            var command = new SafeRelayCommand<int>(id => received = id, logger.Object);
            var failing = new SafeRelayCommand<int>(id => throw new ArgumentException(), logger.Object);
            var checkFails = new SafeRelayCommand<int>(id => { }, id => throw new InvalidCastException());

            command.Execute(42);
            failing.Execute(7);

            Assert.Equal(42, received);
            Assert.False(checkFails.CanExecute(1));
            // Both logged commands share one mock, and only failing's action throws, so exactly
            // one Error call is expected; the match accepts the ArgumentException wrapped or not.
            logger.Verify(l => l.Error(It.Is<Exception>(e => (e.InnerException ?? e) is ArgumentException), It.IsAny<string>(), It.IsAny<object[]>()), Times.Once);
        }
    }
}
