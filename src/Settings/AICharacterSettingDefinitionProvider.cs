/*
 * Defines no settings; Define is left empty, so this provider adds nothing.
 */
using Volo.Abp.Localization;
using Volo.Abp.Settings;

namespace QuaviNia.XTime.AICharacter.Settings
{
    public class AICharacterSettingDefinitionProvider : SettingDefinitionProvider
    {
        public override void Define(ISettingDefinitionContext context)
        {
        }
    }
}
