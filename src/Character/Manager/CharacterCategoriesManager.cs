/*
 * Builds the category links for a character. Both methods pass the requested category ids through
 * CategoriesManager.GetCategoryParents and return link entities that are not inserted here.
 * CreateAsync makes a link for every category the lookup returns. UpdateAsync compares the
 * expanded ids with the links already stored, deletes stale links itself and returns only the
 * links to add.
 */
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;
using Volo.Abp.Uow;
using QuaviNia.XTime.Site.Site.Manager;

namespace QuaviNia.XTime.AICharacter.Character.Manager
{
    /// <summary>
    /// 数字人分类 管理器
    /// </summary>
    public class CharacterCategoriesManager : DomainService
    {
        private readonly ICharactersRepository _charactersRepository;
        private readonly CategoriesManager _categoriesManager;

        private readonly ICharacterCategoriesRepository _characterCategoriesRepository;

        public CharacterCategoriesManager(
            ICharactersRepository charactersRepository,
            ICharacterCategoriesRepository characterCategoriesRepository,
            CategoriesManager categoriesManager)
        {
            _charactersRepository = charactersRepository;
            _characterCategoriesRepository = characterCategoriesRepository;
            _categoriesManager = categoriesManager;
        }

        /// <summary>
        /// 创建
        /// </summary>
        /// <param name="characterId"></param>
        /// <param name="categoryIdList"></param>
        /// <returns></returns>
        public async Task<List<CharacterCategories>> CreateAsync(Guid characterId, List<Guid> categoryIdList)
        {
            List<CharacterCategories> characterCategories = new();

            // An empty request returns an empty list without calling the category lookup.
            if (!categoryIdList.Any())
            {
                return characterCategories;
            }
            // One link is made per category the lookup returns, so the result can be longer than
            // categoryIdList.
            var categories = await _categoriesManager.GetCategoryParents(categoryIdList).ConfigureAwait(false);

            foreach (var category in categories)
            {
                characterCategories.Add(new CharacterCategories(characterId, category.Id));
            }

            return characterCategories;
        }

        /// <summary>
        /// 编辑
        /// </summary>
        /// <param name="characterId"></param>
        /// <param name="categoryIdList"></param>
        /// <returns></returns>
        [UnitOfWork]
        public async Task<List<CharacterCategories>> UpdateAsync(Guid characterId, List<Guid> categoryIdList)
        {
            List<CharacterCategories> characterCategories = new();

            // Loads every stored link of the character. When none exist, the update behaves the
            // same as a create.
            var existCategories = await _characterCategoriesRepository.GetListAsync(x => x.CharacterId == characterId).ConfigureAwait(false);
            List<Guid> existCategoryIds = new();
            if (existCategories.Any())
            {
                existCategoryIds = existCategories.Select(x => x.CategoryId).ToList();

                // Requested ids are taken with their parents, as CreateAsync links them.
                var requestCategoryIds = (await _categoriesManager.GetCategoryParents(categoryIdList).ConfigureAwait(false)).Select(x => x.Id).ToList();
                // Example: stored {A,B} and expanded request {B,C} give retained {B}, deleted {A}
                // and added {C}.
                List<Guid> retainCategoryIds = requestCategoryIds.Where(x => existCategoryIds.Contains(x)).ToList();
                var deleteCategoryIds = existCategoryIds.Where(x => !retainCategoryIds.Contains(x));
                List<Guid> addCategoryIds = requestCategoryIds.Where(x => !retainCategoryIds.Contains(x)).ToList();
                // The delete runs here inside the unit of work, but the new links are only
                // returned. The caller's insert is needed to finish the change.
                await _characterCategoriesRepository.DeleteAsync(x => x.CharacterId == characterId && deleteCategoryIds.Contains(x.CategoryId)).ConfigureAwait(false);

                // addCategoryIds already holds the parents, so each id gets its link without a second lookup.
                characterCategories = addCategoryIds.Select(x => new CharacterCategories(characterId, x)).ToList();
            }
            else
            {
                // With no stored links, this delegates to CreateAsync, which also returns an empty
                // list for an empty request.
                characterCategories = await CreateAsync(characterId, categoryIdList).ConfigureAwait(false);
            }

            return characterCategories;
        }
    }
}
