using dalvilio.webshot;
using Xunit;

namespace dalvilio.Tests
{
    /// <summary>
    /// The parts of webshot (004) that run without WPF.
    /// </summary>
    public class WebshotTests
    {
        [Fact]
        public void ProcessJob_WithoutJob_GivesAFaultedTask_SoTheJobLoopGoesOn()
        {
            var task = Program.ProcessJob(null);

            Assert.NotNull(task);
            Assert.True(task.IsFaulted);
        }
    }
}
