using System;
using W3Launcher;
using Xunit;

namespace W3Launcher.Tests
{
	public class OptionTests
	{
		private enum Level { Low, Med, High }

		[Fact]
		public void NextWrapsToTheFirstValueAfterTheLast()
		{
			// Index 2 is the last of three values, so one Next moves to index 0.
			var option = Option.CreateIntegralOption("Quality", 2, "Low", "Med", "High");
			Option changed = null;
			// Records the option passed to the event, so the test can check it fires with the
			// option itself.
			option.OptionValueChanged += o => changed = o;

			option.NextOptionValue();

			Assert.Equal(0, option.CurrentIndex);
			Assert.Equal("Low", option.GetCurrentValue());
			Assert.Same(option, changed);
		}

		[Fact]
		public void PreviousWrapsToTheLastValueFromTheFirst()
		{
			var option = Option.CreateIntegralOption("Quality", 0, "Low", "Med", "High");

			option.PreviousOptionValue();

			Assert.Equal("High", option.GetCurrentValue());
		}

		[Fact]
		public void BooleanOptionShowsOffAndOnFromTheResources()
		{
			// "On" and "Off" come from the resources, so this test depends on those strings.
			var option = Option.CreateBooleanOption("VSync", true);
			Assert.Equal("On", option.GetCurrentValue());
			Assert.True(option.ToBoolean());

			option.NextOptionValue();

			Assert.Equal("Off", option.GetCurrentValue());
			Assert.False(option.ToBoolean());
		}

		[Fact]
		public void EnumOptionStartsAtTheEnumsIndex()
		{
			// Med is the second member of Level, so its index is 1.
			var option = Option.CreateEnumOption("Level", Level.Med);

			Assert.Equal(1, option.CurrentIndex);
			Assert.Equal("Med", option.GetCurrentValue());
		}
	}
}
