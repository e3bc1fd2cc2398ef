/*
 * Holds the launcher's settings profile as one static SettingsProfileFile instance that wraps a
 * SaveData tree with game, video, audio and window sections. It reads and writes that tree as XML
 * at the path LauncherPaths.GetVideoProfilePath returns. Load replaces SaveData only when the file
 * exists and parses, so otherwise the constructor defaults stay in effect. Save creates the
 * folder, writes the whole tree, and reports any failure through W3MessageBox. Booleans and the
 * language are kept in XmlIgnore fields and reach the serializer through string properties, so the
 * XML stores "1"/"0" and an enum name.
 */
using Shared.Win32;
using Steamworks;
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace W3Launcher
{
    class SettingsProfileFile
    {
        public SaveData SaveData { get; set; }

        /// <summary>
        /// These static shortcuts read Instance.SaveData on every access, so they follow the
        /// objects installed by Reset or Load. A section reference captured earlier keeps pointing
        /// at the replaced object.
        /// </summary>
        [XmlIgnore] public static GameSettings GameSettings => Instance.SaveData.GameSettings;
        [XmlIgnore] public static VideoSettings VideoSettings => Instance.SaveData.VideoSettings;
        [XmlIgnore] public static AudioSettings AudioSettings => Instance.SaveData.AudioSettings;
        [XmlIgnore] public static WindowSettings WindowSettings => Instance.SaveData.WindowSettings;


        /// <summary>
        /// Reset only swaps in fresh defaults in memory and leaves the file as it is; call Load or
        /// Save afterwards to bring them back in step.
        /// </summary>
        public static void Reset()
        {
            Instance = new SettingsProfileFile();
        }

        public SettingsProfileFile()
        {
            SaveData = new SaveData();
        }

        public static SettingsProfileFile Instance = new SettingsProfileFile();

        public void Load()
        {
            string profilePath = LauncherPaths.GetVideoProfilePath();
            // When the file is missing, SaveData is left as it is, which on a fresh instance means
            // all defaults.
            if (File.Exists(profilePath))
            {
                //Read config file
                string settingsRaw = File.ReadAllText(profilePath);
                try
                {
                    // XmlSerializer builds SaveData through its parameterless constructor and sets
                    // only the elements present, so missing elements keep their defaults. If any
                    // value fails to parse, the assignment is skipped and the previous SaveData
                    // stays.
                    SaveData = settingsRaw.XmlDeserializeFromString<SaveData>();
                }
                catch(Exception exception)
                {
                    // ShowAsMessageBox blocks in ShowDialog, so Load does not return until the
                    // user dismisses the dialog.
                    string errorMessage = $"Error: Could not deserialize settings file. It may be corrupted or the format may have changed: {profilePath}\n{exception.Message}";
                    Console.WriteLine(errorMessage);
                    W3MessageBox.ShowAsMessageBox(Properties.Resources.Error, errorMessage);
                }
            }
        }

        public void Save()
        {
            string profilePath = LauncherPaths.GetVideoProfilePath();
            string directoryPath = Path.GetDirectoryName(profilePath);
            // One catch covers directory creation, serialization and the write; the exception
            // details are discarded and only a generic message is shown.
            try
            {
                // CreateDirectory does nothing when the folder already exists, so calling it on
                // every save is harmless.
                Directory.CreateDirectory(directoryPath);
                string xml = SaveData.XmlSerializeToString();
                File.WriteAllText(profilePath, xml);
            }
            catch
            {
                W3MessageBox.ShowAsMessageBox(Properties.Resources.Error, Properties.Resources.ErrorVideoProfile);
            }
        }
    }

    /// <summary>
    /// The XML root is Settings, with Game, Video, Audio and Window children named by the
    /// attributes below.
    /// </summary>
    [XmlRoot(ElementName = "Settings")]
    public class SaveData
    {
        [XmlElement(ElementName = "Game")]
        public GameSettings GameSettings { get; set; }
        [XmlElement(ElementName = "Video")]
        public VideoSettings VideoSettings { get; set; }
        [XmlElement(ElementName = "Audio")]
        public AudioSettings AudioSettings { get; set; }
        [XmlElement(ElementName = "Window")]
        public WindowSettings WindowSettings { get; set; }

        /// <summary>
        /// Every section is created up front, so a file that lacks a whole section still leaves
        /// that section non-null after Load.
        /// </summary>
        public SaveData()
        {
            GameSettings = new GameSettings();
            VideoSettings = new VideoSettings();
            AudioSettings = new AudioSettings();
            WindowSettings = new WindowSettings();
        }
    }

    public class GameSettings
    {
        [XmlIgnore] public bool DisableLauncher = false;

        [XmlIgnore] public bool Subtitles = false;

        /// <summary>
        /// If no SteamLanguages member has this value, ToString returns the number as text, e.g.
        /// "-1", and Enum.Parse accepts such numeric strings, so the value round-trips.
        /// </summary>
        [XmlIgnore] public int Language = -1;

        [XmlElement(ElementName = "DisableLauncher")]
        public String _DisableLauncher
        {
            get { return (DisableLauncher ? "1" : "0"); }
            // XmlConvert.ToBoolean accepts "1", "0", "true" and "false". Any other text throws,
            // which aborts the whole deserialize, and Load then keeps the old data.
            set { DisableLauncher = XmlConvert.ToBoolean(value); }
        }

        [XmlElement(ElementName = "Subtitles")]
        public String _Subtitles
        {
            get { return (Subtitles ? "1" : "0"); }
            set { Subtitles = XmlConvert.ToBoolean(value); }
        }

        [XmlElement(ElementName = "Language")]
        public String _Language
        {
            get { return ((SteamLanguages)Language).ToString(); }
            // An element holding an unknown language name makes Enum.Parse throw, which fails the
            // entire Load in the same way.
            set { Language = (Int32)(Enum.Parse(typeof(SteamLanguages), value)); }
        }
    }

    public class VideoSettings
    {
        /// <summary>
        /// Integer fields are serialized directly as their decimal value under the named element;
        /// their meanings are defined by whatever consumes them.
        /// </summary>
        [XmlElement(ElementName = "GlobalSettings")]
        public Int32 GlobalSettings = 2;

        [XmlIgnore] public Boolean AmbientOcclusion = true;

        [XmlElement(ElementName = "ShadowQuality")]
        public Int32 ShadowQuality = 1;

        [XmlElement(ElementName = "GeometryDetail")]
        public Int32 GeometryDetail = 1;

        [XmlElement(ElementName = "Apex")]
        public Int32 Apex = 1;

        [XmlElement(ElementName = "PostAA")]
        public Int32 PostAA = 0;

        [XmlElement(ElementName = "AnisotropicFiltering")]
        public Int32 AnisotropicFiltering = 8;

        [XmlElement(ElementName = "Brightness")]
        public Int32 Brightness = 4;

        [XmlElement(ElementName = "MSAA")]
        public Int32 MSAA = 1;

        [XmlIgnore] public Boolean Vignette = false;

        [XmlIgnore] public Boolean ChromaticAberration = false;

        [XmlElement(ElementName = "FrameRateLimit")]
        public Int32 FrameRateLimit = 4;


        /// <summary>
        /// The same "1"/"0" bridge pattern as GameSettings, applied to the three XmlIgnore booleans
        /// above.
        /// </summary>
        [XmlElement(ElementName = "AmbientOcclusion")]
        public String _AmbientOcclusion
        {
            get { return (AmbientOcclusion ? "1" : "0"); }
            set { AmbientOcclusion = XmlConvert.ToBoolean(value); }
        }
        [XmlElement(ElementName = "Vignette")]
        public String _Vignette
        {
            get { return (Vignette ? "1" : "0"); }
            set { Vignette = XmlConvert.ToBoolean(value); }
        }

        [XmlElement(ElementName = "ChromaticAberration")]
        public String _ChromaticAberration
        {
            get { return (ChromaticAberration ? "1" : "0"); }
            set { ChromaticAberration = XmlConvert.ToBoolean(value); }
        }
    }

    public class AudioSettings
    {
        [XmlElement(ElementName = "AudioQuality")]
        public Int32 Quality = 0;

        [XmlElement(ElementName = "SfxVolume")]
        public Int32 SfxVolume = 10;

        [XmlElement(ElementName = "VoicesVolume")]
        public Int32 VoicesVolume = 10;

        [XmlElement(ElementName = "MusicVolume")]
        public Int32 MusicVolume = 10;

        [XmlElement(ElementName = "RadioVolume")]
        public Int32 RadioVolume = 10;
    }

    public class WindowSettings
    {
        [XmlElement(ElementName = "PositionX")]
        public Int32 PositionX = 0;

        [XmlElement(ElementName = "PositionY")]
        public Int32 PositionY = 0;

        [XmlElement(ElementName = "ResolutionX")]
        public Int32 ResolutionX = 0;

        [XmlElement(ElementName = "ResolutionY")]
        public Int32 ResolutionY = 0;

        [XmlIgnore] public Boolean AutodetectResolution = true;

        [XmlElement(ElementName = "DisplayIndex")]
        public Int32 DisplayIndex = 0;

        [XmlIgnore] public Boolean VSync = true;

        [XmlElement(ElementName = "Fullscreen")]
        public Int32 Fullscreen = 2;

        [XmlElement(ElementName = "GPU")]
        public Int32 GPU = 0;


        [XmlElement(ElementName = "DeviceID")]
        public string DeviceID = "";

        [XmlElement(ElementName = "AutodetectResolution")]
        public String _AutodetectResolution
        {
            get { return (AutodetectResolution ? "1" : "0"); }
            set { AutodetectResolution = XmlConvert.ToBoolean(value); }
        }


        /// <summary>
        /// This bridges VSync in the same way, and still writes an element named VSync despite the
        /// property's different name.
        /// </summary>
        [XmlElement(ElementName = "VSync")]
        public String VSyncString
        {
            get { return (VSync ? "1" : "0"); }
            set { VSync = XmlConvert.ToBoolean(value); }
        }
    }

    static class XmlStringExtensions
    {
        /// <summary>
        /// Serializes using the runtime type of the argument, with tab indentation and UTF-8
        /// without a byte order mark. The empty namespace mapping keeps the xmlns:xsi and xmlns:xsd
        /// attributes off the root.
        /// </summary>
        public static string XmlSerializeToString(this object objectInstance)
        {
            var xmlWriterSettings = new XmlWriterSettings()
            {
                IndentChars = "\t",
                Indent = true,
                Encoding = new UTF8Encoding(false)
            };
            var namespaces = new XmlSerializerNamespaces();
            namespaces.Add(string.Empty, string.Empty);
            MemoryStream stream = new MemoryStream();
            // The writer must be disposed, which flushes it, before stream.ToArray; reading the
            // stream inside this block could yield truncated XML.
            using (XmlWriter xmlWriter = XmlWriter.Create(stream, xmlWriterSettings))
            {
                var serializer = new XmlSerializer(objectInstance.GetType());
                serializer.Serialize(xmlWriter, objectInstance, namespaces);
            }
            // Because no byte order mark is written, decoding the bytes gives clean text with no
            // leading BOM character.
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        /// <summary>
        /// This is a typed wrapper; the cast only fails if the serializer returns a different type.
        /// </summary>
        public static T XmlDeserializeFromString<T>(this string objectData)
        {
            return (T)XmlDeserializeFromString(objectData, typeof(T));
        }

        public static object XmlDeserializeFromString(this string objectData, Type type)
        {
            // A new serializer is built on each call. The root element must match the type's
            // XmlRoot (Settings for SaveData), otherwise Deserialize throws
            // InvalidOperationException.
            var serializer = new XmlSerializer(type);
            object result;

            using (TextReader reader = new StringReader(objectData))
            {
                result = serializer.Deserialize(reader);
            }

            return result;
        }
    }
}
