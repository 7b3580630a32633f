using AlbeLix.Models;
using Xunit;

namespace EasyBackup.Tests.AlbeLix
{
    public class SmokeTests
    {
        [Fact]
        public void Smoke()
        {
            Assert.NotNull(new AppInformation().Features);
        }
    }
}
