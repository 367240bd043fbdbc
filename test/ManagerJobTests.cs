/*
 * Exercises each domain manager against a real SQLite database. A test stores the prerequisite
 * rows through HostTestBase helpers, calls a manager's CreateAsync or UpdateAsync and persists the
 * returned entity itself. It then reads the table back through a fresh DbContext. The tests pin
 * down rules the managers keep: characters and timbres take ChannelId and SiteId from the given
 * channel, settings take them from the character's channel, and category links bring in the
 * parents of the chosen categories.
 */
using QuaviNia.XTime.AICharacter.Character;
using QuaviNia.XTime.AICharacter.Character.Manager;
using QuaviNia.XTime.AICharacter.Enum.Characters;
using QuaviNia.XTime.Enum;
using QuaviNia.XTime.Site.Site;

namespace QuaviNia.XTime.AICharacter.Tests;

/// <summary>
/// One test a job: each manager resolved from the started application, its result stored and read back.
/// </summary>
public class ManagerJobTests : HostTestBase
{
    [Fact]
    public async Task Create_character_takes_channel_and_site_from_the_channel()
    {
        var channel = await NewChannelAsync();

        var created = await NewCharacterAsync(channel.Id);

        // Assert.Single fails on a second row; since each test has its own empty database, exactly
        // one row is expected.
        var stored = Assert.Single(await ReadBackAsync<Characters>());
        Assert.Equal(created.Id, stored.Id);
        // CreateAsync receives only the channel id, so a matching random SiteId shows the site was
        // taken from the stored channel.
        Assert.Equal((channel.Id, channel.SiteId), (stored.ChannelId, stored.SiteId));
        Assert.Equal(("Assistant", "model-a"), (stored.Title, stored.ModelName));
    }

    [Fact]
    public async Task Update_character_stores_the_new_fields()
    {
        var character = await NewCharacterAsync((await NewChannelAsync()).Id);

        // The manager changes the entity in memory; it is the repository's UpdateAsync that saves
        // it.
        await Get<ICharactersRepository>().UpdateAsync(await Get<CharactersManager>().UpdateAsync(
            character, "Tutor", "t.png", "Keeps context", "model-b", CharacterType.MultiRound, Status.Disabled, 5, "{}"));

        var stored = Assert.Single(await ReadBackAsync<Characters>());
        Assert.Equal(("Tutor", "t.png", "Keeps context", "model-b"), (stored.Title, stored.Thumb, stored.Synopsis, stored.ModelName));
        // Each expected value differs from what NewCharacterAsync stored (SingleRound, Normal, 1,
        // null), so every field is proven to have changed.
        Assert.Equal((CharacterType.MultiRound, Status.Disabled, 5, "{}"), (stored.Type, stored.Status, stored.Sort, stored.Config));
    }

    [Fact]
    public async Task Create_category_links_includes_the_parents_and_none_for_an_empty_list()
    {
        var categories = Get<ICategoriesRepository>();
        var parent = await categories.InsertAsync(new Categories(Guid.NewGuid(), null));
        var child = await categories.InsertAsync(new Categories(Guid.NewGuid(), parent.Id));
        var characterId = Guid.NewGuid();
        var manager = Get<CharacterCategoriesManager>();

        // Only child is passed, yet the expected result also holds parent through child.ParentId;
        // both sides are sorted because the order of the links is not checked.
        var links = await manager.CreateAsync(characterId, new List<Guid> { child.Id });

        Assert.Equal(new[] { child.Id, parent.Id }.OrderBy(x => x), links.Select(x => x.CategoryId).OrderBy(x => x));
        Assert.All(links, x => Assert.Equal(characterId, x.CharacterId));
        // The character id was never stored, so neither call needs an existing character, and an
        // empty id list yields no links.
        Assert.Empty(await manager.CreateAsync(characterId, new List<Guid>()));
    }

    [Fact]
    public async Task Update_category_links_deletes_the_dropped_keeps_the_rest_and_the_parents_and_returns_the_new()
    {
        var categories = Get<ICategoriesRepository>();
        var parent = await categories.InsertAsync(new Categories(Guid.NewGuid(), null));
        var kept = await categories.InsertAsync(new Categories(Guid.NewGuid(), parent.Id));
        var dropped = await categories.InsertAsync(new Categories(Guid.NewGuid(), null));
        var added = await categories.InsertAsync(new Categories(Guid.NewGuid(), parent.Id));
        var characterId = Guid.NewGuid();
        var links = Get<ICharacterCategoriesRepository>();
        var manager = Get<CharacterCategoriesManager>();
        // Starting links: kept, dropped and parent, the last one brought in as kept's parent;
        // dropped has no parent.
        foreach (var link in await manager.CreateAsync(characterId, new List<Guid> { kept.Id, dropped.Id }))
        {
            await links.InsertAsync(link);
        }

        // Trace: target set {kept, added} plus their parent = {parent, kept, added}; existing
        // {parent, kept, dropped}; dropped is deleted, parent and kept stay, and only added is
        // returned as new.
        var newLinks = await manager.UpdateAsync(characterId, new List<Guid> { kept.Id, added.Id });
        // The manager returns new links without storing them, so the test inserts them; inserting
        // a pair already stored would break the composite key.
        foreach (var link in newLinks)
        {
            await links.InsertAsync(link);
        }

        Assert.Equal(added.Id, Assert.Single(newLinks).CategoryId);
        var stored = (await ReadBackAsync<CharacterCategories>()).Select(x => x.CategoryId).OrderBy(x => x);
        // The test never deletes anything itself, so dropped's absence shows UpdateAsync removed
        // it.
        Assert.Equal(new[] { parent.Id, kept.Id, added.Id }.OrderBy(x => x), stored);
    }

    [Fact]
    public async Task Create_timbre_stores_config_code_and_the_channel_site()
    {
        var channel = await NewChannelAsync();
        var config = await NewConfigAsync();

        await NewTimbreAsync(channel.Id, config.Id, "voice-1", isDefault: true);

        var stored = Assert.Single(await ReadBackAsync<Timbres>());
        // The config id and code are stored as given, and isDefault true is kept.
        Assert.Equal((config.Id, "voice-1", true), (stored.ThirdPartyAppConfigId, stored.ThirdPartyTimbresCode, stored.IsDefault));
        Assert.Equal((channel.Id, channel.SiteId), (stored.ChannelId, stored.SiteId));
    }

    [Fact]
    public async Task Update_timbre_may_keep_its_own_code_and_clear_its_default()
    {
        var channel = await NewChannelAsync();
        var config = await NewConfigAsync();
        var timbre = await NewTimbreAsync(channel.Id, config.Id, "voice-1", isDefault: true);

        // VOICE-1 is the timbre's own code in another case; passing shows the update accepts it
        // and lets IsDefault go from true to false.
        await Get<ITimbresRepository>().UpdateAsync(await Get<TimbresManager>().UpdateAsync(
            timbre, config.Id, "VOICE-1", "Slow", "Slower", "slow.mp3", Status.Disabled, false, 3));

        var stored = Assert.Single(await ReadBackAsync<Timbres>());
        Assert.Equal(("VOICE-1", "Slow", "Slower", "slow.mp3"), (stored.ThirdPartyTimbresCode, stored.Title, stored.Synopsis, stored.Demo));
        Assert.Equal((Status.Disabled, 3, false), (stored.Status, stored.Sort, stored.IsDefault));
    }

    [Fact]
    public async Task Create_settings_links_character_and_timbre_and_keeps_the_character_channel()
    {
        var channel = await NewChannelAsync();
        var character = await NewCharacterAsync(channel.Id);
        // The timbre sits on a different channel on purpose, so the check below shows the settings
        // ignore the timbre's channel.
        var timbre = await NewTimbreAsync((await NewChannelAsync()).Id, (await NewConfigAsync()).Id, "voice-1");
        var userId = Guid.NewGuid();

        await Get<ICharacterSettingsRepository>().InsertAsync(await Get<CharacterSettingsManager>().CreateAsync(
            character.Id, timbre.Id, 15, 0, 9, userId, "Li", "Tutor", "Student", "Be brief", Status.Normal, 1));

        var stored = Assert.Single(await ReadBackAsync<CharacterSettings>());
        Assert.Equal((character.Id, timbre.Id, userId), (stored.CharacterId, stored.TimbreId, stored.UserId));
        Assert.Equal((channel.Id, channel.SiteId), (stored.ChannelId, stored.SiteId));
        Assert.Equal((15, 0, 9), (stored.SpeedOfSpeech, stored.Tone, stored.Volume));
        Assert.Equal(("Li", "Tutor", "Student", "Be brief"), (stored.UserNickName, stored.SystemNickName, stored.UserPrompt, stored.SystemPromt));
    }

    [Fact]
    public async Task Update_settings_stores_the_new_timbre_and_values_and_keeps_the_character_channel()
    {
        var channel = await NewChannelAsync();
        var config = await NewConfigAsync();
        var character = await NewCharacterAsync(channel.Id);
        var manager = Get<CharacterSettingsManager>();
        var repository = Get<ICharacterSettingsRepository>();
        var settings = await repository.InsertAsync(await manager.CreateAsync(
            character.Id, (await NewTimbreAsync(channel.Id, config.Id, "voice-1")).Id, 5, 5, 5, Guid.NewGuid(), "Li", "Tutor", null, null, Status.Normal, 1));
        // This second timbre lives on a new channel, yet the settings must keep the character's
        // channel after switching to it.
        var otherTimbre = await NewTimbreAsync((await NewChannelAsync()).Id, config.Id, "voice-2");

        // UpdateAsync takes no character id, which is why the character and its channel are
        // expected to stay unchanged.
        await repository.UpdateAsync(await manager.UpdateAsync(
            settings, otherTimbre.Id, 8, 9, 2, "Lei", "Coach", "Pupil", "Be kind", Status.Disabled, 4));

        var stored = Assert.Single(await ReadBackAsync<CharacterSettings>());
        Assert.Equal((otherTimbre.Id, 8, 9, 2), (stored.TimbreId, stored.SpeedOfSpeech, stored.Tone, stored.Volume));
        Assert.Equal(("Lei", "Coach", "Pupil", "Be kind"), (stored.UserNickName, stored.SystemNickName, stored.UserPrompt, stored.SystemPromt));
        Assert.Equal((Status.Disabled, 4), (stored.Status, stored.Sort));
        Assert.Equal((channel.Id, channel.SiteId), (stored.ChannelId, stored.SiteId));
    }
}
