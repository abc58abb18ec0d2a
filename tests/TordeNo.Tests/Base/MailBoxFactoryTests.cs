using System;
using Integration.Communication;
using InterProcessCommunication;
using NLog;
using Xunit;

namespace TordeNo.Tests.Base
{
    public class MailBoxFactoryTests
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        [Fact]
        public void Opening_side_checks_its_arguments_before_the_platform()
        {
            // A negative timeout is refused in the constructor; zero is accepted.
            Assert.Throws<ArgumentException>(() => new MailBoxFactory(TimeSpan.FromSeconds(-1), null));
            var factory = new MailBoxFactory(TimeSpan.Zero, null);
            // Argument checks must throw before any named object is created, so they hold off
            // Windows too, where creating itself throws PlatformNotSupportedException.
            Assert.Throws<ArgumentException>(() => factory.CreateInstance(" ", 100, false));
            Assert.Throws<ArgumentOutOfRangeException>(() => factory.CreateInstance("CalvaraScreen", -1, false));
            if (!OperatingSystem.IsWindows())
                Assert.Throws<PlatformNotSupportedException>(() => factory.CreateInstance("CalvaraScreen", 100, false));
        }

        [Fact]
        public void Creating_side_checks_its_arguments_before_the_platform()
        {
            Assert.Throws<ArgumentNullException>(() => PluginMailBoxFactory.CreateInstance(null, "CalvaraInput", 100, false, false));
            Assert.Throws<ArgumentException>(() => PluginMailBoxFactory.CreateInstance(Logger, "", 100, false, false));
            // The creating side refuses a size of 0 as well as negative sizes.
            Assert.Throws<ArgumentOutOfRangeException>(() => PluginMailBoxFactory.CreateInstance(Logger, "CalvaraInput", 0, false, false));
            if (!OperatingSystem.IsWindows())
                Assert.Throws<PlatformNotSupportedException>(() => PluginMailBoxFactory.CreateInstance(Logger, "CalvaraInput", 100, false, false));
        }

        [Fact]
        public void Both_sides_name_the_shared_objects_alike()
        {
            // Both sides build names from the same prefix and object kind; any difference would
            // make them open different objects.
            Assert.Equal("CalvaraInputEmptySemaphore",
                Brarovo.Front.Api.TordeNo.Common.NamedObjectsConstants.CreateName("CalvaraInput", false, Brarovo.Front.Api.TordeNo.Common.NamedObjects.EmptySemaphore));
            // Passing true adds the Global\ prefix to the same name.
            Assert.Equal(@"Global\CalvaraInputMemoryMappedFile",
                Brarovo.Front.Api.TordeNo.Common.NamedObjectsConstants.CreateName("CalvaraInput", true, Brarovo.Front.Api.TordeNo.Common.NamedObjects.MemoryMappedFile));
        }
    }
}
