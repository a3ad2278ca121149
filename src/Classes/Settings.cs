/*
 * Holds the user settings and round-trips them through XmlSerializer, one element per public
 * read-write property. Load falls back to defaults for a missing or unreadable file: float-orb
 * mode, empty language, zero launches and no skin.
 */
using System;
using System.IO;
using System.Windows;
using System.Xml.Serialization;
using AnimeStartMenu.Debug;

namespace AnimeStartMenu.Classes
{
    /// <summary>
    /// 用户设置，以 XML 保存在 Setting.xml
    /// </summary>
    public class Settings
    {
        public enum ButtonModeEnum { Taskbar, FloatOrb }

        public Point OrbPosition { get; set; }
        public bool IsOrbEmbed { get; set; }
        public int StartUpTimes { get; set; }
        /// <summary>所选语言文件名，空为 (Auto)</summary>
        public string Language { get; set; } = string.Empty;
        public ButtonModeEnum ButtonMode { get; set; } = ButtonModeEnum.FloatOrb;
        /// <summary>
        /// The skin is saved as its Name alone, because SkinDir has no setter and IsApply is
        /// ignored by the serializer.
        /// </summary>
        public Skin CurrentSkin { get; set; }

        public void Save()
        {
            // FileMode.Create truncates an existing file, so a shorter document leaves no trailing
            // text from the old one.
            using (var stream = new FileStream(Paths.ThisAppSettingFile, FileMode.Create))
                new XmlSerializer(typeof(Settings)).Serialize(stream, this);
        }

        /// <summary>
        /// 读取保存的设置；文件不存在或无法读取时返回默认设置
        /// </summary>
        public static Settings Load()
        {
            if (!File.Exists(Paths.ThisAppSettingFile))
                return new Settings();
            try
            {
                using (var stream = File.OpenRead(Paths.ThisAppSettingFile))
                    return (Settings)new XmlSerializer(typeof(Settings)).Deserialize(stream);
            }
            catch (Exception e)
            {
                AsmDebug.Log("读取设置时出错！" + e);
                return new Settings();
            }
        }
    }
}
