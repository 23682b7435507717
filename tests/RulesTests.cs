/*
 * Checks how ControlFuncs.GetPeriod words the time since a moment, from seconds up to years; the
 * assembly attribute turns off parallel test runs for every test class.
 */
using System;
using MyAdsPoster.Controllers;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MyAdsPoster.Tests
{
    public class RulesTests
    {
        /// <summary>
        /// Singular minute, hour and day results begin with a space; the week wording has no
        /// leading space, and past a year no number is shown.
        /// </summary>
        [Theory]
        [InlineData(30, "30 seconds ago")]
        [InlineData(90, " 1 minute ago")]
        [InlineData(45 * 60, "45 minutes ago")]
        [InlineData(90 * 60, " 1 hour ago")]
        [InlineData(5 * 3600, "5 hours ago")]
        [InlineData(30 * 3600, " 1 day ago")]
        [InlineData(4 * 86400, "4 days ago")]
        [InlineData(10 * 86400, "1 week ago")]
        [InlineData(21 * 86400, "3 weeks ago")]
        [InlineData(40 * 86400, "1 month ago")]
        [InlineData(150 * 86400, "5 months ago")]
        [InlineData(400 * 86400, "a year ago")]
        [InlineData(800 * 86400, "years ago")]
        public void GetPeriodNamesTheTimeSinceAPost(int secondsAgo, string expected)
        {
            Assert.Equal(expected, ControlFuncs.GetPeriod(DateTime.Now.AddSeconds(-secondsAgo)));
        }
    }
}
