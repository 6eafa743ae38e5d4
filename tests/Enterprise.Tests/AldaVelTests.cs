/*
 * Runs the AldaVel program through Programs.Run and expects exit code 0, both with all six options
 * given and with an unrecognised option placed before a known one.
 */
using Xunit;

namespace Enterprise.Tests
{
    [Collection("Programs")]
    public class AldaVelTests
    {
        [Fact]
        public void AllSixOptionsExitWithoutWindow()
        {
            Assert.Equal(0, Programs.Run("AldaVel", "AldaVel.exe",
                "/katastr 123 /parcela 45 /podlomeni 2 /typ A /druh orna /puvod KN", 30000));
        }

        [Fact]
        public void UnknownTokenDoesNotStopIt()
        {
            Assert.Equal(0, Programs.Run("AldaVel", "AldaVel.exe", "/neznamy x /katastr 123", 30000));
        }
    }
}
