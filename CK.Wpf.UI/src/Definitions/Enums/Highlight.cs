/*
 * Four highlight choices: none, light, dark or primary hue.
 */
namespace JALDATIX.Wpf.UI.Definitions.Enums;

public enum Highlight
{
    None,
    Light,
    Dark,
    PrimaryHue
}
