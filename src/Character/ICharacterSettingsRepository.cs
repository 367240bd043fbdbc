using Volo.Abp.Domain.Repositories;

namespace QuaviNia.XTime.AICharacter.Character
{
    /// <summary>
    /// 数字人设置 仓储
    /// </summary>
    public interface ICharacterSettingsRepository : IRepository<CharacterSettings, Guid>
    {
    }
}
