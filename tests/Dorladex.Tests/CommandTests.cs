/*
 * Checks that Command and Command<T> run their action on the first Execute and drop an immediate
 * repeat, and that each Command<T> instance passes its parameter and keeps its own window.
 */
using System.Threading;
using Xunit;

namespace Dorladex.Tests
{
    public class CommandTests
    {
        [Fact]
        public void Command_RunsOncePer300MillisecondWindow()
        {
            int runs = 0;
            var command = new Command(() => runs++);

            command.Execute(null);
            command.Execute(null);
            Assert.Equal(1, runs);

            // Sleeping 350 ms outlasts the window, so the third call runs.
            Thread.Sleep(350);
            command.Execute(null);
            Assert.Equal(2, runs);
        }

        [Fact]
        public void CommandOfT_PassesTheParameterAndHasItsOwnWindow()
        {
            string last = null;
            var command = new Command<string>(s => last = s);
            var other = new Command<string>(s => last = "other:" + s);

            command.Execute("a");
            command.Execute("b");
            Assert.Equal("a", last);

            other.Execute("c");
            Assert.Equal("other:c", last);
        }
    }
}
