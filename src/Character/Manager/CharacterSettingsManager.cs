/*
 * Creates and edits character settings, checking that the referenced character and timbre exist
 * before their ids are stored. CreateAsync builds the entity with empty character and timbre ids
 * so the entity's setters check the scalar fields first. SetCharacterId then copies CharacterId,
 * ChannelId and SiteId from the character, and SetTimbreId sets TimbreId. UpdateAsync rechecks the
 * timbre and reapplies every scalar setter to the passed entity, but never changes its character.
 * Neither method writes the entity to a repository.
 */
using System.ComponentModel.DataAnnotations;
using Volo.Abp;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;
using QuaviNia.XTime.Site.Exceptions;

namespace QuaviNia.XTime.AICharacter.Character.Manager
{
    /// <summary>
    /// 数字人设置 管理器
    /// </summary>
    public class CharacterSettingsManager : DomainService
    {
        private readonly ICharacterSettingsRepository _characterSettingsRepository;
        private readonly ICharactersRepository _charactersRepository;
        private readonly ITimbresRepository _timbresRepository;
        public CharacterSettingsManager(
            ICharacterSettingsRepository characterSettingsRepository,
            ICharactersRepository charactersRepository,
            ITimbresRepository timbresRepository)
        {
            _characterSettingsRepository = characterSettingsRepository;
            _charactersRepository = charactersRepository;
            _timbresRepository = timbresRepository;
        }


        /// <summary>
        /// 创建
        /// </summary>
        /// <param name="characterId">数字人Id</param>
        /// <param name="timbreId">音色Id</param>
        /// <param name="speedOfSpeech">语速：0-15</param>
        /// <param name="tone">语调：0-15</param>
        /// <param name="volume">音量：0-9</param> 
        /// <param name="userId">所属用户Id</param> 
        /// <param name="userNickName">用户昵称</param> 
        /// <param name="systemNickName">系统昵称</param> 
        /// <param name="userPrompt">用户人设</param> 
        /// <param name="systemPromt">系统人设</param> 
        /// <param name="status">状态，0正常，1禁用</param>
        /// <param name="sort"></param>
        /// <returns></returns>
        public async Task<CharacterSettings> CreateAsync(
            Guid characterId,
            Guid timbreId,
            int speedOfSpeech,
            int tone,
            int volume,
            Guid userId,
            string userNickName,
            string systemNickName,
            string? userPrompt,
            string? systemPromt,
            QuaviNia.XTime.Enum.Status status,
            int sort)
        {
            // The Id comes from ABP's GuidGenerator and the tenant from CurrentTenant, which is
            // null on the host side. Character and timbre ids start as Guid.Empty and are replaced
            // by the two lookups below; if either lookup throws, no entity is returned.
            var model = new CharacterSettings(
                GuidGenerator.Create(),
                CurrentTenant.Id,
                Guid.Empty,
                Guid.Empty,
                speedOfSpeech,
                tone,
                volume,
                userId,
                userNickName,
                systemNickName,
                userPrompt,
                systemPromt,
                status,
                sort);

            // ChannelId and SiteId are copied from the character; the timbre lookup leaves them as
            // they are.
            await SetCharacterId(model, characterId).ConfigureAwait(false);
            // Runs after the character lookup, so a missing character is reported before the
            // timbre is checked.
            await SetTimbreId(model, timbreId).ConfigureAwait(false);

            return model;
        }

        /// <summary>
        /// 编辑
        /// </summary>
        /// <param name="model">数字人设置实体</param>
        /// <param name="timbreId">音色Id</param>
        /// <param name="speedOfSpeech">语速：0-15</param>
        /// <param name="tone">语调：0-15</param>
        /// <param name="volume">音量：0-9</param> 
        /// <param name="userNickName">用户昵称</param> 
        /// <param name="systemNickName">系统昵称</param> 
        /// <param name="userPrompt">用户人设</param> 
        /// <param name="systemPromt">系统人设</param> 
        /// <param name="status">状态，0正常，1禁用</param>
        /// <param name="sort"></param>
        public async Task<CharacterSettings> UpdateAsync(
           [Required(ErrorMessage = "{0}不能为空。")]
                CharacterSettings model,
            Guid timbreId,
            int speedOfSpeech,
            int tone,
            int volume,
            string userNickName,
            string systemNickName,
            string? userPrompt,
            string? systemPromt,
            QuaviNia.XTime.Enum.Status status,
            int sort)
        {
            // A new timbre keeps the setting's ChannelId and SiteId, which follow its character.
            await SetTimbreId(model, timbreId).ConfigureAwait(false);
            // The setters change the caller's entity one by one. If the nickname check throws,
            // TimbreId and Sort have already been changed in memory.
            model.SetSort(sort);
            model.SetUserNickName(userNickName);
            model.SetUserPrompt(userPrompt);
            model.SetSystemNickName(systemNickName);
            model.SetSystemPromt(systemPromt);
            model.SetStatus(status);
            // Out-of-range speed, tone or volume do not throw here; the entity resets them to 5.
            model.SetSpeedOfSpeech(speedOfSpeech);
            model.SetTone(tone);
            model.SetVolume(volume);
            return model;

        }



        /// <summary>
        /// 数字人Id
        /// </summary>
        /// <param name="characterSettings"></param>
        /// <param name="characterId"></param>
        /// <exception cref="ParameterValueErrorException"></exception>
        /// <exception cref="BusinessException"></exception>
        private async Task SetCharacterId(
             [Required(ErrorMessage = "{0}不能为空。")]
             CharacterSettings characterSettings,
             [Required(ErrorMessage = "{0}不能为空。")] Guid characterId)
        {

            // Guid.Empty is rejected before any query, with a different exception from the
            // not-found case below.
            if (characterId == Guid.Empty)
            {
                throw new ParameterValueErrorException(nameof(characterId));
            }
            // FirstOrDefaultAsync returns null when no character matches, and the next check turns
            // that into a BusinessException.
            var character = await _charactersRepository.FirstOrDefaultAsync(x => x.Id == characterId).ConfigureAwait(false);
            if (character == null)
            {
                //数据不正确
                throw new BusinessException(
                 "{0}不存在。",
                 nameof(characterId));
            }

            // ChannelId and SiteId are taken from the character, so a new setting sits in its
            // character's channel and site.
            characterSettings.ChannelId = character.ChannelId;
            characterSettings.CharacterId = characterId;
            characterSettings.SiteId = character.SiteId;
        }

        /// <summary>
        /// 音色
        /// </summary>
        /// <param name="characterSettings"></param>
        /// <param name="timbreId"></param>
        /// <returns></returns>
        /// <exception cref="ParameterValueErrorException"></exception>
        /// <exception cref="BusinessException"></exception>
        private async Task SetTimbreId(
            [Required(ErrorMessage = "{0}不能为空。")]
             CharacterSettings characterSettings,
             [Required(ErrorMessage = "{0}不能为空。")] Guid timbreId)
        {
            // Same two-step check as for the character: an empty id throws
            // ParameterValueErrorException, and an unknown id throws BusinessException.
            if (timbreId == Guid.Empty)
            {
                throw new ParameterValueErrorException(nameof(timbreId));
            }
            var timbre = await _timbresRepository.FirstOrDefaultAsync(x => x.Id == timbreId).ConfigureAwait(false);
            if (timbre == null)
            {
                //数据不正确
                throw new BusinessException(
                 "{0}不存在。",
                 nameof(timbreId));
            }

            // Only TimbreId is written. The timbre's own ChannelId and SiteId are not compared
            // with the setting's.
            characterSettings.TimbreId = timbreId;
        }
    }
}
