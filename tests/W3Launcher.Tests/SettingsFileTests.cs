using System;
using System.Xml.Linq;
using W3Launcher;
using Xunit;

namespace W3Launcher.Tests
{
	public class SettingsFileTests
	{
		[Fact]
		public void SaveDataWritesTheFileFormatAndReadsBackEqual()
		{
			var saved = new SaveData();
			saved.GameSettings.DisableLauncher = true;
			saved.GameSettings.Language = (int)SteamLanguages.german;
			saved.VideoSettings.AmbientOcclusion = false;
			saved.VideoSettings.Apex = 2;
			saved.AudioSettings.MusicVolume = 3;
			saved.WindowSettings.ResolutionX = 1920;
			saved.WindowSettings.VSync = false;

			string xml = saved.XmlSerializeToString();

			// Booleans are written as "1" and "0". Language is stored as an int but written as the
			// enum member's name.
			var root = XElement.Parse(xml);
			Assert.Equal("Settings", root.Name.LocalName);
			Assert.Equal("1", (string)root.Element("Game").Element("DisableLauncher"));
			// Subtitles is never set here, so its default is expected to be written as "0".
			Assert.Equal("0", (string)root.Element("Game").Element("Subtitles"));
			Assert.Equal("german", (string)root.Element("Game").Element("Language"));
			Assert.Equal("0", (string)root.Element("Video").Element("AmbientOcclusion"));
			Assert.Equal("3", (string)root.Element("Audio").Element("MusicVolume"));
			Assert.Equal("0", (string)root.Element("Window").Element("VSync"));

			var loaded = xml.XmlDeserializeFromString<SaveData>();
			// Serialising the loaded object again must give back the exact text, so any field that
			// reads back differently shows up here.
			Assert.Equal(xml, loaded.XmlSerializeToString());
			Assert.True(loaded.GameSettings.DisableLauncher);
			Assert.Equal((int)SteamLanguages.german, loaded.GameSettings.Language);
			Assert.Equal(2, loaded.VideoSettings.Apex);
			Assert.Equal(1920, loaded.WindowSettings.ResolutionX);
			Assert.False(loaded.WindowSettings.VSync);
		}

		[Fact]
		public void BooleanElementHoldingAnythingElseThrows()
		{
			// Only "0" and "1" are accepted for a boolean element. Any other text must make
			// deserialisation throw.
			string xml = "<Settings><Game><Subtitles>yes</Subtitles></Game></Settings>";

			Assert.ThrowsAny<InvalidOperationException>(() => xml.XmlDeserializeFromString<SaveData>());
		}
	}
}
