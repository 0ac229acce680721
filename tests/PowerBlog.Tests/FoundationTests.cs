/*
 * Unit checks on static helpers in Util and MiscUtil, called directly without starting the
 * program: file URL encoding and decoding, id creation, reading stored flags, RFC 822 date
 * formatting and how the log enums are ordered.
 */
using System;
using Galvirel;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Xunit;

namespace PowerBlog.Tests
{
	public class FoundationTests
	{
		[Fact]
		public void FileUrlEncodeAndDecodeAreInverses()
		{
			// The path holds a space, non-ASCII letters and a plus sign, so a decode that loses
			// any of them fails the equality.
			string path = "/tmp/my blog/Äpfel ü+1.blog";
			string url = Util.FileUrlEncode(path);
			Assert.StartsWith("file:///", url);
			Assert.DoesNotContain(" ", url);
			Assert.Equal(path, Util.FileUrlDecode(url));
		}

		[Fact]
		public void CreateIdGivesFileSafeIds()
		{
			Assert.Equal("Hello_World_2004", Util.CreateId("Hello, World! 2004"));
			// With a length argument the id starts with the prefix and has exactly that many
			// characters, and two calls must give different ids.
			string id = Util.CreateId("QUEUEITEM", 25);
			Assert.StartsWith("QUEUEITEM", id);
			Assert.Equal(25, id.Length);
			Assert.NotEqual(id, Util.CreateId("QUEUEITEM", 25));
		}

		[Fact]
		public void CBlnReadsStoredFlags()
		{
			Assert.True(MiscUtil.CBln(true.ToString()));
			Assert.True(MiscUtil.CBln("yes"));
			Assert.False(MiscUtil.CBln(false.ToString()));
			Assert.False(MiscUtil.CBln(""));
			Assert.False(MiscUtil.CBln(null));
		}

		[Fact]
		public void Rfc822DatesRoundTrip()
		{
			string s = "Tue, 13 Jan 2004 18:30:05 GMT";
			Assert.Equal(s, MiscUtil.DateToRFC822String(MiscUtil.ParseDateTime(s), true));
			// A time two hours later at a +0200 offset is the same instant, so it must format to
			// the same GMT string.
			Assert.Equal(s, MiscUtil.DateToRFC822String(MiscUtil.ParseDateTime("Tue, 13 Jan 2004 20:30:05 +0200"), true));
		}

		[Fact]
		public void LogLevelGrowsWithDetail()
		{
			// Enum.Parse ignores case here, and the result equals DETAILED, so UserDetail and
			// DETAILED share one value. Normal must not rank above it, and Aggressive must.
			Util.LogLevel threshold = (Util.LogLevel)Enum.Parse(typeof(Util.LogLevel), "UserDetail", true);
			Assert.Equal(Util.LogLevel.DETAILED, threshold);
			Assert.False(Util.LogLevel.Normal > threshold);
			Assert.True(Util.LogLevel.Aggressive > threshold);
			Assert.Equal(Util.LogLevel.DEBUG, (Util.LogLevel)Enum.Parse(typeof(Util.LogLevel), Util.LogLevel.Debug.ToString(), true));
			Assert.True(Util.LogEventSeverity.Critical >= Util.LogEventSeverity.MajorError);
		}
	}
}
