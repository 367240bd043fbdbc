using Volo.Abp.Domain.Repositories;

namespace QuaviNia.XTime.AICharacter.Character
{
    /// <summary>
    /// 数字人分类 仓储
    /// </summary>
    public interface ICharacterCategoriesRepository : IRepository<CharacterCategories>
    {
    }
}
