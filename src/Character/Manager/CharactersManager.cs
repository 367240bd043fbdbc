/*
 * Creates and edits characters. CreateAsync builds the entity with an empty channel id, so the
 * entity's setters check title, model name, type and status first. SetChannelId then loads the
 * channel and copies its Id and SiteId onto the character. UpdateAsync reapplies the same setters
 * to an existing entity and leaves its channel and site untouched. Both methods return the entity
 * without writing it to a repository.
 */
using System.ComponentModel.DataAnnotations;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;
using QuaviNia.XTime.AICharacter.Enum.Characters;
using QuaviNia.XTime.Site.Site;
using QuaviNia.XTime.Site.Exceptions;

namespace QuaviNia.XTime.AICharacter.Character.Manager
{
    /// <summary>
    /// 数字人
    /// </summary>
    public class CharactersManager : DomainService
    {
        private readonly ICharactersRepository _charactersRepository;
        private readonly IChannelsRepository _channelsRepository;
        public CharactersManager(ICharactersRepository charactersRepository, IChannelsRepository channelsRepository)
        {
            _charactersRepository = charactersRepository;
            _channelsRepository = channelsRepository;
        }



        /// <summary>
        /// 创建
        /// </summary>
        /// <param name="channelId">栏目Id</param>
        /// <param name="title">标题</param>
        /// <param name="thumb">图片</param> 
        /// <param name="synopsis">简介</param> 
        /// <param name="modelName">模型名称</param> 
        /// <param name="type">类型Id</param>
        /// <param name="status">状态，0正常，1禁用</param>
        /// <param name="sort"></param>
        /// <param name="config"></param>
        /// <returns></returns>
        public async Task<Characters> CreateAsync(
            Guid channelId,
            string title,
            string? thumb,
            string? synopsis,
            string modelName,
            CharacterType type,
            QuaviNia.XTime.Enum.Status status,
            int sort,
            string? config)
        {
            // Constructor validation runs before the channel query, so an empty title throws
            // without touching the database.
            Characters model = new(
                GuidGenerator.Create(),
                Guid.Empty,
                title,
                thumb,
                synopsis,
                modelName,
                type,
                status,
                sort,
                 config);

            // Fills ChannelId and SiteId. Without this call, SiteId would stay Guid.Empty.
            await SetChannelId(model, channelId).ConfigureAwait(false);

            return model;
        }

        /// <summary>
        /// 编辑
        /// </summary>
        /// <param name="characters">数字人实体</param>
        /// <param name="title">标题</param>
        /// <param name="thumb">图片</param> 
        /// <param name="synopsis">简介</param> 
        /// <param name="modelName">模型名称</param> 
        /// <param name="type">类型Id</param>
        /// <param name="status">状态，0正常，1禁用</param>
        /// <param name="sort"></param> 
        public async Task<Characters> UpdateAsync(
            [Required(ErrorMessage = "{0}不能为空。")]
                Characters characters,
            string title,
            string? thumb,
            string? synopsis,
            string modelName,
            CharacterType type,
            QuaviNia.XTime.Enum.Status status,
            int sort,
            string? config)
        {
            // The setters run in order on the passed entity. A failure in SetModelName or a later
            // setter leaves title, thumb and synopsis already changed.
            characters.SetTitle(title);
            characters.SetThumb(thumb);
            characters.SetSynopsis(synopsis);
            characters.SetModelName(modelName);
            characters.SetCharacterType(type);
            characters.SetConfig(config);
            characters.SetStatus(status);
            characters.SetSort(sort);
            return characters;
        }



        /// <summary>
        /// 栏目
        /// </summary>
        /// <param name="characters"></param>
        /// <param name="channelId"></param>
        /// <returns></returns>
        /// <exception cref="ParameterValueErrorException"></exception>
        /// <exception cref="DataNotExistsErrorException"></exception>
        private async Task SetChannelId(
             [Required(ErrorMessage = "{0}不能为空。")]
             Characters characters,
             [Required(ErrorMessage = "{0}不能为空。")] Guid channelId)
        {
            // An empty id throws ParameterValueErrorException before the query. A missing channel
            // throws DataNotExistsErrorException, unlike the BusinessException used for missing
            // characters and timbres.
            if (channelId == Guid.Empty)
            {
                throw new ParameterValueErrorException(nameof(channelId));
            }
            var channel = await _channelsRepository.FirstOrDefaultAsync(x => x.Id == channelId).ConfigureAwait(false);
            if (channel == null)
            {
                throw new DataNotExistsErrorException(nameof(channelId));
            }

            // channel.Id equals channelId here because the lookup matched on it. SiteId is taken
            // from the channel.
            characters.ChannelId = channel.Id;
            characters.SiteId = channel.SiteId;
        }
    }
}
