using Volo.Abp.Modularity;

namespace QuaviNia.XTime.AICharacter
{
    /// <summary>
    /// 数字人 共享模块：枚举等与领域层共用的类型
    /// </summary>
    public class AICharacterDomainSharedModule : AbpModule
    {
    }
}
