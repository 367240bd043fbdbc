using Volo.Abp.Domain.Repositories;

namespace QuaviNia.XTime.AICharacter.Character
{
    /// <summary>
    /// 音色 仓储
    /// </summary>
    public interface ITimbresRepository : IRepository<Timbres, Guid>
    {
    }
}
