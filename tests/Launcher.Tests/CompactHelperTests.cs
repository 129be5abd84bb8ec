using System;
using CompactHelper;
using Xunit;

namespace Launcher.Tests
{
	public class CompactHelperTests
	{
		[Fact]
		public void ListCollectionGivesDefaultOutsideItsItems()
		{
			var list = new ListCollection<string> { "a", "b", "c" };
			Assert.Equal("c", list[2]);
			Assert.Null(list[3]);
			Assert.Null(list[-1]);
		}

		[Fact]
		public void DatesCountFromLocalEpochAndWeeksStartOnMonday()
		{
			Assert.Equal(new DateTime(2026, 12, 14), new DateTime(2026, 12, 20, 18, 0, 0).StartOfWeek());
			Assert.Equal(new DateTime(2026, 12, 14), new DateTime(2026, 12, 14, 9, 0, 0).StartOfWeek());
			Assert.Equal(86400 + 60, new DateTime(1970, 1, 2, 0, 1, 0, DateTimeKind.Local).GetUnixTime());
		}

		[Fact]
		public void StackTraceHoldsExceptionAndTrace()
		{
			try { throw new InvalidOperationException("broken"); }
			catch (Exception exception)
			{
				string text = exception.GetStackTrace();
				Assert.StartsWith("Exception:\nSystem.InvalidOperationException: broken", text);
				Assert.Contains("Stack Trace:\n" + exception.StackTrace, text);
			}
		}

		[Fact]
		public void SavedPasswordRoundTripsAndRejectsOtherText()
		{
			string stored = ExtString.Encrypt64("pässword", 84);
			Assert.NotEqual(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("pässword")), stored);
			Assert.Equal("pässword", ExtString.Decrypt64(stored, 84));
			Assert.Throws<FormatException>(() => ExtString.Decrypt64("not base64!", 84));
		}

		[Fact]
		public void DynamicJsonReadsObjectsOfObjects()
		{
			dynamic json = DynamicJson.Parse("{\"installedApps\":{\"a\":{\"name\":\"other\"},\"b\":{\"name\":\"maplestory2\",\"installPath\":\"C:\\\\Games\"}}}");
			var names = new System.Collections.Generic.List<string>();
			foreach (var app in json.installedApps)
			{
				dynamic entry = DynamicJson.Parse(app.Value.ToString());
				names.Add((string)entry.name);
				if (entry.name == "maplestory2") Assert.Equal("C:\\Games\\", string.Format("{0}\\", entry.installPath));
			}
			Assert.Equal(new[] { "other", "maplestory2" }, names);
		}
	}
}
