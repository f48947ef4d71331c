using Xunit;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace ZombieHunter.Tests
{
    public class ProbeTests
    {
        [Theory]
        [InlineData("001")]
        [InlineData("002")]
        public void Probe(string program)
        {
            using (Harness h = new Harness(program))
            {
                h.Frames(5);
                Assert.True(GamePad.GetState(PlayerIndex.One).IsConnected);
                Assert.Equal("DevIntroState", h.TopName);
                h.Press(StartupHook.ButtonA);
                Assert.Equal("TitleIntroState", h.TopName);
            }
        }
    }
}
