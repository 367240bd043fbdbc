/*
 * Binds each AICharacter repository interface to the generic EF Core repository over
 * AICharacterDbContext, so callers get only the shared query, insert, update and delete members,
 * with nothing custom.
 */
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using QuaviNia.XTime.AICharacter.Character;

namespace QuaviNia.XTime.AICharacter.EntityFrameworkCore
{
    // 仓储按命名约定由 Volo.Abp.Core 注册为对应的 I*Repository 接口

    public class CharactersRepository : EfCoreRepository<AICharacterDbContext, Characters, Guid>, ICharactersRepository
    {
        public CharactersRepository(AICharacterDbContext dbContext) : base(dbContext)
        {
        }
    }

    /// <summary>
    /// Uses the key-less generic base because CharacterCategories is keyed by CharacterId plus
    /// CategoryId, as AICharacterDbContext maps it, not by a single Id.
    /// </summary>
    public class CharacterCategoriesRepository : EfCoreRepository<AICharacterDbContext, CharacterCategories>, ICharacterCategoriesRepository
    {
        public CharacterCategoriesRepository(AICharacterDbContext dbContext) : base(dbContext)
        {
        }
    }

    public class CharacterSettingsRepository : EfCoreRepository<AICharacterDbContext, CharacterSettings, Guid>, ICharacterSettingsRepository
    {
        public CharacterSettingsRepository(AICharacterDbContext dbContext) : base(dbContext)
        {
        }
    }

    public class TimbresRepository : EfCoreRepository<AICharacterDbContext, Timbres, Guid>, ITimbresRepository
    {
        public TimbresRepository(AICharacterDbContext dbContext) : base(dbContext)
        {
        }
    }
}
