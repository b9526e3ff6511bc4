using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Xunit;

namespace Tests
{
    public class GoogleHelperTests
    {
        [Fact]
        public async Task MissingSecretsResourceFailsAtOnce()
        {
            Stopwatch watch = Stopwatch.StartNew();

            await Assert.ThrowsAnyAsync<Exception>(() => GoogleHelper.GoogleHelper.GetCredentials("no.such.resource", "tester", new[] { "email" }));

            Assert.True(watch.Elapsed < TimeSpan.FromMinutes(1));
        }
    }
}
