/*
 * Checks voice timbre records and links them to a third-party app configuration and a channel, for
 * both new and edited records. CreateAsync and UpdateAsync both go through
 * SetThirdPartyAppConfigId. That method checks the config and channel exist, rejects a code
 * another record already uses, and moves the default flag onto this record. Neither public method
 * saves the entity it returns, so the caller must persist it. Other records that lose the default
 * flag are written through the repository at once.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using QuaviNia.XTime.AICharacter.Character;
using QuaviNia.XTime.Enum;
using QuaviNia.XTime.Site.Exceptions;
using QuaviNia.XTime.Site.Site;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;
using Volo.Abp.Uow;
using QuaviNia.XTime.Site.Common;

namespace QuaviNia.XTime.AICharacter.Character.Manager;

public class TimbresManager : DomainService
{
    private readonly ITimbresRepository _timbresRepository;
    private readonly IChannelsRepository _channelsRepository;
    private readonly IThirdPartyAppConfigsRepository _thirdPartyAppConfigsRepository;

    public TimbresManager(
        ITimbresRepository timbresRepository,
        IChannelsRepository channelsRepository,
        IThirdPartyAppConfigsRepository thirdPartyAppConfigsRepository) {
        _timbresRepository = timbresRepository;
        _channelsRepository = channelsRepository;
        _thirdPartyAppConfigsRepository = thirdPartyAppConfigsRepository;
    }

    /// <summary>
    /// The entity starts with empty ids, an empty code and a false default flag.
    /// SetThirdPartyAppConfigId fills these in, or throws, and then the new entity is never
    /// returned.
    /// </summary>
    public async Task<Timbres> CreateAsync(Guid channelId, Guid thirdPartyAppConfigId, string thirdPartyTimbresCode,
        string title, string synopsis, string demo, Status status, bool isDefault, int sort) {
        var model = new Timbres(GuidGenerator.Create(), Guid.Empty, Guid.Empty, string.Empty, title, synopsis, demo,
            status, false, sort);
        await SetThirdPartyAppConfigId(model, thirdPartyAppConfigId, thirdPartyTimbresCode, channelId, isDefault).ConfigureAwait(false);

        return model;
    }

    public async Task<Timbres> UpdateAsync([Required(ErrorMessage = "{0}不能为空。")] Timbres model,
        Guid thirdPartyAppConfigId, string thirdPartyTimbresCode,
        string title, string synopsis, string demo, Status status, bool isDefault, int sort) {
        // Link checks run first, so a missing config or channel throws before title, synopsis,
        // status, sort or demo change. The channel id is read from the entity itself, so an update
        // keeps the record's current channel.
        await SetThirdPartyAppConfigId(model, thirdPartyAppConfigId, thirdPartyTimbresCode, model.ChannelId,
            isDefault).ConfigureAwait(false);
        model.SetTitle(title);
        model.SetSynopsis(synopsis);
        model.SetStatus(status);
        model.SetSort(sort);
        model.SetDemo(demo);
        return model;
    }

    private async Task SetThirdPartyAppConfigId([Required(ErrorMessage = "{0}不能为空。")] Timbres timbres,
        [Required(ErrorMessage = "{0}不能为空。")] Guid thirdPartyAppConfigId,
        [Required(ErrorMessage = "{0}不能为空。")] string thirdPartyTimbresCode,
        [Required(ErrorMessage = "{0}不能为空。")] Guid channelId, bool isDefault) {
        // Every argument and lookup check comes before any write, so a failure here leaves both
        // the entity and the repository unchanged.
        if (thirdPartyAppConfigId == Guid.Empty) {
            throw new ParameterValueErrorException("thirdPartyAppConfigId");
        }

        if (string.IsNullOrEmpty(thirdPartyTimbresCode)) {
            throw new ParameterValueErrorException("thirdPartyTimbresCode");
        }

        var thirdPartyAppConfig =
            await _thirdPartyAppConfigsRepository.FirstOrDefaultAsync(x => x.Id == thirdPartyAppConfigId)
                .ConfigureAwait(false);
        if (thirdPartyAppConfig == null) {
            throw new DataNotExistsErrorException("thirdPartyAppConfig");
        }

        if (channelId==Guid.Empty) {
            throw new ParameterValueErrorException("channelId");
        }

        var channel = await _channelsRepository.FirstOrDefaultAsync(x =>x.Id==channelId).ConfigureAwait(false);
        if (channel==null) {
            throw new DataNotExistsErrorException("channelId");
        }
        
        // Codes are compared without regard to case within one config and channel. If another
        // record stores "Alto", passing "alto" throws. A match with the same Id is allowed, so an
        // update can keep its own code.
        var existing = await _timbresRepository
            .FirstOrDefaultAsync(x => x.ThirdPartyAppConfigId == thirdPartyAppConfigId && x.ChannelId ==channelId&& x.ThirdPartyTimbresCode.ToLower() == thirdPartyTimbresCode.ToLower()).ConfigureAwait(false);
        if (existing != null && existing.Id != timbres.Id) {
            throw new CodeAlreadyExistsErrorException(thirdPartyTimbresCode);
        }
                       

        timbres.ThirdPartyAppConfigId = thirdPartyAppConfig.Id;
        timbres.ThirdPartyTimbresCode = thirdPartyTimbresCode;
        if (isDefault) {
            // This query is not filtered by channel or site, so every stored default timbre loses
            // the flag. They are saved here, before this entity is persisted.
            var defaultTimbres= await _timbresRepository.GetListAsync(x=>x.IsDefault==true).ConfigureAwait(false);
            if (defaultTimbres.Any()) {
                defaultTimbres.ForEach(x=> {
                    x.IsDefault = false;
                });
                await _timbresRepository.UpdateManyAsync(defaultTimbres).ConfigureAwait(false);
            }
        }
        // Passing false clears this voice's own default.
        timbres.IsDefault = isDefault;

        timbres.ChannelId = channel.Id;
        // SiteId is copied from the looked-up channel, so it stays in line with ChannelId.
        timbres.SiteId = channel.SiteId;
    }
}
