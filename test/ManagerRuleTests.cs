/*
 * Checks the domain managers' validation rules against a host from the test base. Each test
 * resolves a manager with Get, builds the rows it needs with the base's New helpers, then drives
 * one bad argument at a time. Error cases go through AssertNamedAsync, which checks both the
 * exception type and the single value stored in its Data.
 */
using Microsoft.EntityFrameworkCore;
using Volo.Abp;
using QuaviNia.XTime.AICharacter.Character;
using QuaviNia.XTime.AICharacter.Character.Manager;
using QuaviNia.XTime.AICharacter.EntityFrameworkCore;
using QuaviNia.XTime.AICharacter.Enum.Characters;
using QuaviNia.XTime.Enum;
using QuaviNia.XTime.Site.Exceptions;

namespace QuaviNia.XTime.AICharacter.Tests;

/// <summary>
/// The rules the jobs rest on: the errors on missing or empty ids and codes, clamping, the single
/// default voice and the table names.
/// </summary>
public class ManagerRuleTests : HostTestBase
{
    /// <summary>
    /// Assert.ThrowsAsync accepts only the exact type, not a subclass. Single() also fails if Data
    /// holds no values or more than one, so each error must carry exactly one value: the name of
    /// the offending argument or code.
    /// </summary>
    private static async Task AssertNamedAsync<TException>(string name, Func<Task> action) where TException : BusinessException
    {
        var exception = await Assert.ThrowsAsync<TException>(action);
        Assert.Equal(name, exception.Data.Values.Cast<object>().Single());
    }

    [Fact]
    public async Task Characters_manager_rejects_bad_fields_and_an_empty_or_missing_channel()
    {
        var manager = Get<CharactersManager>();
        var channel = await NewChannelAsync();

        // An empty title is rejected by name before the channel is looked up.
        await AssertNamedAsync<ParameterValueErrorException>("title", () => manager.CreateAsync(
            channel.Id, "", null, null, "model-a", CharacterType.SingleRound, Status.Normal, 1, null));
        // Nine is not a defined CharacterType member, and that is reported under "type".
        await AssertNamedAsync<ParameterValueErrorException>("type", () => manager.CreateAsync(
            channel.Id, "Assistant", null, null, "model-a", (CharacterType)9, Status.Normal, 1, null));
        // An empty Guid is a parameter error. A fresh random Guid passes that check but matches no
        // row, so it gives DataNotExists instead. Both errors carry "channelId".
        await AssertNamedAsync<ParameterValueErrorException>("channelId", () => manager.CreateAsync(
            Guid.Empty, "Assistant", null, null, "model-a", CharacterType.SingleRound, Status.Normal, 1, null));
        await AssertNamedAsync<DataNotExistsErrorException>("channelId", () => manager.CreateAsync(
            Guid.NewGuid(), "Assistant", null, null, "model-a", CharacterType.SingleRound, Status.Normal, 1, null));
    }

    [Fact]
    public async Task Timbres_manager_rejects_empty_or_missing_ids_and_a_duplicate_code_in_any_case()
    {
        var manager = Get<TimbresManager>();
        var channel = await NewChannelAsync();
        var config = await NewConfigAsync();
        // Only the channel, the config and the code vary. Every other argument stays fixed, so
        // each failure comes from the one value under test.
        Task Create(Guid channelId, Guid configId, string code) =>
            manager.CreateAsync(channelId, configId, code, "Warm", "", "", Status.Normal, false, 1);

        await AssertNamedAsync<ParameterValueErrorException>("thirdPartyAppConfigId", () => Create(channel.Id, Guid.Empty, "v"));
        await AssertNamedAsync<ParameterValueErrorException>("thirdPartyTimbresCode", () => Create(channel.Id, config.Id, ""));
        // The missing-config error is named "thirdPartyAppConfig", without the "Id" used by the
        // empty-Guid case.
        await AssertNamedAsync<DataNotExistsErrorException>("thirdPartyAppConfig", () => Create(channel.Id, Guid.NewGuid(), "v"));
        await AssertNamedAsync<ParameterValueErrorException>("channelId", () => Create(Guid.Empty, config.Id, "v"));
        await AssertNamedAsync<DataNotExistsErrorException>("channelId", () => Create(Guid.NewGuid(), config.Id, "v"));

        await NewTimbreAsync(channel.Id, config.Id, "Voice-1");
        // "Voice-1" exists, so "voice-1" in the same channel conflicts, which shows codes are
        // compared without regard to case. The error carries the code as it was passed in.
        await AssertNamedAsync<CodeAlreadyExistsErrorException>("voice-1", () => Create(channel.Id, config.Id, "voice-1"));
        // 同一识别码在另一个栏目下不冲突
        await Create((await NewChannelAsync()).Id, config.Id, "voice-1");
    }

    [Fact]
    public async Task Settings_manager_rejects_empty_or_missing_character_and_timbre()
    {
        var manager = Get<CharacterSettingsManager>();
        var channel = await NewChannelAsync();
        var character = await NewCharacterAsync(channel.Id);
        var timbre = await NewTimbreAsync(channel.Id, (await NewConfigAsync()).Id, "voice-1");
        Task Create(Guid characterId, Guid timbreId) =>
            manager.CreateAsync(characterId, timbreId, 5, 5, 5, Guid.NewGuid(), "Li", "Tutor", null, null, Status.Normal, 1);

        await AssertNamedAsync<ParameterValueErrorException>("userNickName", () => manager.CreateAsync(
            character.Id, timbre.Id, 5, 5, 5, Guid.NewGuid(), "", "Tutor", null, null, Status.Normal, 1));
        await AssertNamedAsync<ParameterValueErrorException>("characterId", () => Create(Guid.Empty, timbre.Id));
        // A missing character raises a plain BusinessException, matched exactly, so only its Code
        // template is checked.
        Assert.Equal("{0}不存在。", (await Assert.ThrowsAsync<BusinessException>(() => Create(Guid.NewGuid(), timbre.Id))).Code);
        await AssertNamedAsync<ParameterValueErrorException>("timbreId", () => Create(character.Id, Guid.Empty));
        var missingTimbre = await Assert.ThrowsAsync<BusinessException>(() => Create(character.Id, Guid.NewGuid()));
        // For a missing timbre, the Code is the same template and the Message holds just the field
        // name.
        Assert.Equal(("{0}不存在。", "timbreId"), (missingTimbre.Code, missingTimbre.Message));
    }

    [Fact]
    public async Task Speech_values_out_of_range_become_5()
    {
        var channel = await NewChannelAsync();
        var character = await NewCharacterAsync(channel.Id);
        var timbre = await NewTimbreAsync(channel.Id, (await NewConfigAsync()).Id, "voice-1");

        // 16 is above the range and -1 below it. 10 is also outside, since it too comes back as 5.
        var settings = await Get<CharacterSettingsManager>().CreateAsync(
            character.Id, timbre.Id, 16, -1, 10, Guid.NewGuid(), "Li", "Tutor", null, null, Status.Normal, 1);

        Assert.Equal((5, 5, 5), (settings.SpeedOfSpeech, settings.Tone, settings.Volume));
    }

    [Fact]
    public async Task A_new_default_timbre_clears_every_other_default()
    {
        var config = await NewConfigAsync();
        // The two timbres sit in different channels under one config. The second default still
        // clears the first, so the rule is not limited to one channel.
        var first = await NewTimbreAsync((await NewChannelAsync()).Id, config.Id, "voice-1", isDefault: true);
        var second = await NewTimbreAsync((await NewChannelAsync()).Id, config.Id, "voice-2", isDefault: true);
        // Creating a timbre that is not a default must leave the existing default flag untouched.
        await NewTimbreAsync(second.ChannelId, config.Id, "voice-3", isDefault: false);

        var defaults = (await ReadBackAsync<Timbres>()).Where(x => x.IsDefault);

        // Assert.Single fails if no timbre, or more than one, is still marked default.
        Assert.Equal(second.Id, Assert.Single(defaults).Id);
    }

    [Fact]
    public void Tables_are_named_with_the_prefix()
    {
        // Only the EF Core model metadata is read here; no query reaches the database.
        var model = Get<AICharacterDbContext>().Model;

        // Names are compared in order against the type list below, and each must be "AICharacter"
        // followed by the entity class name.
        Assert.Equal(
            new[] { "AICharacterCharacters", "AICharacterCharacterCategories", "AICharacterCharacterSettings", "AICharacterTimbres" },
            new[] { typeof(Characters), typeof(CharacterCategories), typeof(CharacterSettings), typeof(Timbres) }
                .Select(x => model.FindEntityType(x)!.GetTableName()));
    }
}
