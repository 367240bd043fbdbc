using Volo.Abp.Domain.Repositories;

namespace QuaviNia.XTime.AICharacter.Character
{
    /// <summary>
    /// 数字人 仓储
    /// </summary>
    public interface ICharactersRepository : IRepository<Characters, Guid>
    {
    }
}
