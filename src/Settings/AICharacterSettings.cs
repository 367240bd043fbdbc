/*
 * Constant names for this module's settings group and the module itself.
 */
namespace QuaviNia.XTime.AICharacter.Settings;

public static class AICharacterSettings
{
    public const string GroupName = "AICharacter";

    public const string ModuleName = "XTime.AICharacter";
}
