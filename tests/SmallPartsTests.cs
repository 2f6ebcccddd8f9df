/*
 * Checks three small pieces: the common filter's acceptance and formatting of messages, a
 * selection-changing handler that sets Cancel, and a trader resource saved to a file and loaded
 * back. The save test also requires that the item type name does not appear in the file text.
 */
using System;
using System.IO;
using Crownwood.DotNetMagic.Controls;
using GoldTrader;
using Xunit;

namespace Tests
{
    public class SmallPartsTests
    {
        [Fact]
        public void CommonFilter_TakesAnyMessageButNull_AndFormatsTypeOnlyForExceptions()
        {
            var filter = new CommonFilter.CommonFilter();
            // Only null is refused; an empty string is accepted.
            Assert.False(filter.IsParse(null));
            Assert.True(filter.IsParse(""));
            string ex = filter.Parse(new ArgumentException("bad"));
            // An exception gets its type name on its own line and its ToString as the message; a
            // plain string leaves the type empty.
            Assert.Contains("ExceptionType: System.ArgumentException\r\n", ex);
            Assert.Contains("Message: System.ArgumentException: bad", ex);
            Assert.Contains("ExceptionType: \r\nMessage: plain\r\n", filter.Parse("plain"));
        }

        [Fact]
        public void Crownwood_SelectionChanging_HandlerCancels()
        {
            SelectionChangingEventHandler handler = (s, e) => e.Cancel = true;
            var args = new SelectionChangingEventArgs(null, null);
            Assert.False(args.Cancel);
            handler(null, args);
            Assert.True(args.Cancel);
        }

        [Fact]
        public void GoldTrader_SaveLoad_RoundTripsThroughEncodedFile()
        {
            var res = new TraderResource();
            res.TextItems.Add(new TextItem { ID = "1", Value = "金价", Size = 9, Bold = true });
            res.PictItems.Add(new PictureItem { ID = "2", Value = "a.png" });
            string path = Path.GetTempFileName();
            ConfigureMgt.SaveTraderResource(res, path);
            Assert.DoesNotContain("TextItem", File.ReadAllText(path));
            var back = ConfigureMgt.LoadTraderResource(path);
            var t = (TextItem)back.TextItems[0];
            // Font and FillType were not set before saving, yet come back as a fixed font name and
            // 3.
            Assert.Equal(new object[] { "1", "金价", 9, true, "宋体" }, new object[] { t.ID, t.Value, t.Size, t.Bold, t.Font });
            Assert.Equal(3, ((PictureItem)back.PictItems[0]).FillType);
        }
    }
}
