/*
 * Gives every test a started ExampleHostModule application on its own temporary SQLite file, plus
 * helpers that store the rows managers need. Each manager-based helper inserts the entity the
 * manager builds, in the same order the example uses. ReadBackAsync lets tests check the database
 * rather than tracked objects.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using QuaviNia.XTime.AICharacter.Character;
using QuaviNia.XTime.AICharacter.Character.Manager;
using QuaviNia.XTime.AICharacter.EntityFrameworkCore;
using QuaviNia.XTime.AICharacter.Enum.Characters;
using QuaviNia.XTime.AICharacter.Example;
using QuaviNia.XTime.Enum;
using QuaviNia.XTime.Site.Common;
using QuaviNia.XTime.Site.Site;

namespace QuaviNia.XTime.AICharacter.Tests;

/// <summary>
/// Starts the example's host module, as the example does, on a SQLite file of its own per test.
/// </summary>
public abstract class HostTestBase : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every test gets a fresh file name and therefore
    /// its own database.
    /// </summary>
    private readonly string _databasePath = Path.Combine(Path.GetTempPath(), $"aicharacter-{Guid.NewGuid():N}.db");
    private readonly IAbpApplicationWithInternalServiceProvider _application;
    private readonly IServiceProvider _services;

    protected HostTestBase()
    {
        // The command-line value overrides the AICharacter connection string, and initialization
        // then deletes and recreates the database in this file.
        _application = AbpApplicationFactory.Create<ExampleHostModule>(options =>
            options.Configuration.CommandLineArgs = new[] { $"--ConnectionStrings:AICharacter=Data Source={_databasePath}" });
        _application.Initialize();
        // One scope is held for the whole test, so every Get call shares the same SiteDbContext
        // and AICharacterDbContext instances.
        _services = _application.ServiceProvider.CreateScope().ServiceProvider;
    }

    protected T Get<T>() where T : notnull => _services.GetRequiredService<T>();

    /// <summary>
    /// Reads through a new DbContext, so only what was saved is seen.
    /// </summary>
    protected Task<List<T>> ReadBackAsync<T>() where T : class =>
        _application.ServiceProvider.CreateScope().ServiceProvider.GetRequiredService<AICharacterDbContext>().Set<T>().ToListAsync();

    /// <summary>
    /// The channel gets a random site id, which tests compare against the site stored on the rows
    /// built from it.
    /// </summary>
    protected Task<Channels> NewChannelAsync() =>
        Get<IChannelsRepository>().InsertAsync(new Channels(Guid.NewGuid(), Guid.NewGuid()));

    protected Task<ThirdPartyAppConfigs> NewConfigAsync() =>
        Get<IThirdPartyAppConfigsRepository>().InsertAsync(new ThirdPartyAppConfigs(Guid.NewGuid()));

    protected async Task<Characters> NewCharacterAsync(Guid channelId) =>
        await Get<ICharactersRepository>().InsertAsync(await Get<CharactersManager>().CreateAsync(
            channelId, "Assistant", null, null, "model-a", CharacterType.SingleRound, Status.Normal, 1, null));

    /// <summary>
    /// isDefault is false unless a test asks otherwise; the other timbre fields are fixed because
    /// no test checks them apart from the update case.
    /// </summary>
    protected async Task<Timbres> NewTimbreAsync(Guid channelId, Guid configId, string code, bool isDefault = false) =>
        await Get<ITimbresRepository>().InsertAsync(await Get<TimbresManager>().CreateAsync(
            channelId, configId, code, "Warm", "A warm voice", "demo.mp3", Status.Normal, isDefault, 1));

    /// <summary>
    /// The application is disposed before its database file is deleted.
    /// </summary>
    public void Dispose()
    {
        _application.Dispose();
        File.Delete(_databasePath);
    }
}
