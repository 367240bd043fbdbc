/*
 * Starts the example host and prints the XTime.AICharacter feature definition. It then stores site
 * data in one DI scope and runs the create and update of each domain manager. The managers only
 * build or change entities, so every call is followed by the repository InsertAsync or UpdateAsync
 * that persists it. Channel, categories and app config are stored first, and their ids are passed
 * on to the managers. A second scope then reads the four AICharacter tables back through a fresh
 * DbContext and prints them, showing what was saved rather than the tracked objects.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using Volo.Abp.Features;
using QuaviNia.XTime.AICharacter.Character;
using QuaviNia.XTime.AICharacter.Character.Manager;
using QuaviNia.XTime.AICharacter.EntityFrameworkCore;
using QuaviNia.XTime.AICharacter.Enum.Characters;
using QuaviNia.XTime.AICharacter.Example;
using QuaviNia.XTime.Enum;
using QuaviNia.XTime.Site.Common;
using QuaviNia.XTime.Site.Site;

// appsettings.json 在输出目录中，不论从哪里启动
using var application = await AbpApplicationFactory.CreateAsync<ExampleHostModule>(
    options => options.Configuration.BasePath = AppContext.BaseDirectory);
// This runs ExampleHostModule.OnApplicationInitialization, which deletes and recreates the SQLite
// database, so every run starts with empty tables and the final listing shows only this run's
// rows.
await application.InitializeAsync();

var features = application.ServiceProvider.GetRequiredService<FeatureDefinitionManager>();
// The ! assumes some registered FeatureDefinitionProvider defines this name; if none does, feature
// is null, no group's list contains null, and Single on the next line throws.
var feature = features.GetOrNull("XTime.AICharacter")!;
// Contains compares FeatureDefinition by reference, so this matches only the group the feature was
// added to; Single throws if there is none or more than one.
var group = features.GetGroups().Single(x => x.Features.Contains(feature));
// With no value type set, the null-conditional leaves that slot empty instead of throwing.
Console.WriteLine($"Feature {feature.Name}: group {group.Name}, default {feature.DefaultValue}, {feature.ValueType?.GetType().Name}, " +
                  $"visible to clients {feature.IsVisibleToClients}, available to host {feature.IsAvailableToHost}");

// Within this scope all repositories share one SiteDbContext and one AICharacterDbContext, both
// opened on the same SQLite file.
using (var scope = application.ServiceProvider.CreateScope())
{
    var services = scope.ServiceProvider;
    // 站点数据：栏目、上级分类、下级分类、第三方应用配置
    var channel = await services.GetRequiredService<IChannelsRepository>().InsertAsync(new Channels(Guid.NewGuid(), Guid.NewGuid()));
    var categories = services.GetRequiredService<ICategoriesRepository>();
    var parent = await categories.InsertAsync(new Categories(Guid.NewGuid(), null));
    // Because child.ParentId is parent.Id, linking the character to child also brings in parent.
    var child = await categories.InsertAsync(new Categories(Guid.NewGuid(), parent.Id));
    var config = await services.GetRequiredService<IThirdPartyAppConfigsRepository>().InsertAsync(new ThirdPartyAppConfigs(Guid.NewGuid()));
    Console.WriteLine($"Stored channel {channel.Id} (site {channel.SiteId}), category {parent.Id} with child {child.Id}, app config {config.Id}");

    // 数字人
    var characters = services.GetRequiredService<ICharactersRepository>();
    var charactersManager = services.GetRequiredService<CharactersManager>();
    // CreateAsync only builds the entity; InsertAsync is what writes it to the database.
    var character = await characters.InsertAsync(await charactersManager.CreateAsync(
        channel.Id, "Assistant", null, "Answers questions", "model-a", CharacterType.SingleRound, Status.Normal, 1, null));
    await characters.UpdateAsync(await charactersManager.UpdateAsync(
        character, "Tutor", "tutor.png", "Keeps the conversation", "model-b", CharacterType.MultiRound, Status.Normal, 2, "{}"));

    // 数字人分类：先关联下级分类（连同上级），再只保留上级分类
    var links = services.GetRequiredService<ICharacterCategoriesRepository>();
    var linksManager = services.GetRequiredService<CharacterCategoriesManager>();
    // By what ManagerJobTests expects, this returns two links, one for child and one for its
    // parent, and leaves storing them to the caller.
    foreach (var link in await linksManager.CreateAsync(character.Id, new List<Guid> { child.Id }))
    {
        await links.InsertAsync(link);
    }
    // Under the behaviour those tests pin down, the child link is deleted by the manager and
    // nothing new is returned, since parent is already linked, so this loop inserts nothing.
    foreach (var link in await linksManager.UpdateAsync(character.Id, new List<Guid> { parent.Id }))
    {
        await links.InsertAsync(link);
    }

    // 音色
    var timbres = services.GetRequiredService<ITimbresRepository>();
    var timbresManager = services.GetRequiredService<TimbresManager>();
    var timbre = await timbres.InsertAsync(await timbresManager.CreateAsync(
        channel.Id, config.Id, "voice-1", "Warm", "A warm voice", "demo.mp3", Status.Normal, true, 1));
    // Voice-1 is this timbre's own code in another case, which ManagerJobTests expects the update
    // to accept.
    await timbres.UpdateAsync(await timbresManager.UpdateAsync(
        timbre, config.Id, "Voice-1", "Warm and slow", "A slower warm voice", "demo2.mp3", Status.Normal, true, 2));

    // 数字人设置：超出范围的语速被改为 5
    var settings = services.GetRequiredService<ICharacterSettingsRepository>();
    var settingsManager = services.GetRequiredService<CharacterSettingsManager>();
    var setting = await settings.InsertAsync(await settingsManager.CreateAsync(
        character.Id, timbre.Id, 20, 7, 3, Guid.NewGuid(), "Li", "Tutor", null, "Be brief", Status.Normal, 1));
    // The update takes no character or user id, so the settings stay with the character they were
    // created for.
    await settings.UpdateAsync(await settingsManager.UpdateAsync(
        setting, timbre.Id, 8, 7, 9, "Li Lei", "Tutor", "Student", "Be brief", Status.Disabled, 1));
}

// A new scope gets a new AICharacterDbContext with nothing tracked, so the lists below come from
// the database file.
using (var scope = application.ServiceProvider.CreateScope())
{
    var db = scope.ServiceProvider.GetRequiredService<AICharacterDbContext>();
    foreach (var x in await db.Characters.ToListAsync())
    {
        Console.WriteLine($"Character {x.Id}: {x.Title}, {x.Synopsis}, model {x.ModelName}, {x.Type}, {x.Status}, sort {x.Sort}, channel {x.ChannelId}, site {x.SiteId}");
    }
    foreach (var x in await db.CharacterCategories.ToListAsync())
    {
        Console.WriteLine($"Character {x.CharacterId} in category {x.CategoryId}");
    }
    foreach (var x in await db.Timbres.ToListAsync())
    {
        Console.WriteLine($"Timbre {x.Id}: {x.Title}, code {x.ThirdPartyTimbresCode}, app config {x.ThirdPartyAppConfigId}, default {x.IsDefault}, channel {x.ChannelId}, site {x.SiteId}");
    }
    foreach (var x in await db.CharacterSettings.ToListAsync())
    {
        Console.WriteLine($"Settings {x.Id}: user {x.UserNickName}, AI {x.SystemNickName}, character {x.CharacterId}, timbre {x.TimbreId}, " +
                          $"speed {x.SpeedOfSpeech}, tone {x.Tone}, volume {x.Volume}, {x.Status}, channel {x.ChannelId}, site {x.SiteId}");
    }
}

await application.ShutdownAsync();
