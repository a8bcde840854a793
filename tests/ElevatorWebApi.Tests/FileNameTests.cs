/*
 * Checks that getFileNameByRandom answers a 32-character lowercase hexadecimal name and that two
 * calls in a row give different names.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace ElevatorWebApi.Tests
{
    public class FileNameTests : ApiTest
    {
        [Fact]
        public void GetFileNameByRandom_AnswersANewHexNameEachCall()
        {
            string first = (string)Get("api/Elevator/getFileNameByRandom");
            string second = (string)Get("api/Elevator/getFileNameByRandom");
            Assert.Matches(new Regex("^[0-9a-f]{32}$"), first);
            Assert.NotEqual(first, second);
        }
    }
}
