/*
 * Names fourteen languages with lower-case identifiers in the form of Steam API language codes,
 * such as schinese.
 */
using Steamworks;
using System.Windows.Controls;

namespace W3Launcher
{
    public enum SteamLanguages
    {
        english,
        schinese,
        tchinese,
        czech,
        french,
        german,
        italian,
        japanese,
        koreana,
        polish,
        brazilian,
        russian,
        spanish,
        latam,
    }
}
