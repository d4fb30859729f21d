/*
 * Runs each CLI command end to end against the stub server and checks exit codes, console text and
 * the files written. xUnit creates a new instance of the class for each test. Each test therefore
 * gets a fresh temp folder, which is passed to Run so that local data and all outputs land inside
 * it, and Dispose deletes it. ReadEntry parses JSON entries from the zip packages that the
 * commands produce.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Caltevia.Velsatro.DataClient.Shared.Model;
using Caltevia.Velsatro.DataClient.Shared.Model.Library;
using Caltevia.Velsatro.DataClient.Shared.Model.Principal;
using Newtonsoft.Json;
using Xunit;

namespace caltevia.velsatro.DataClient.CommandLine.Tests;

/// <summary>
/// Each job through the built program against the stand-in server.
/// </summary>
[Collection("cli")]
public sealed class JobTests : IDisposable
{
    // The -1 that a command returns, as the process exit code reads on Unix.
    private const int ExitCodeMinusOne = 255;

    private readonly CliFixture _cli;
    private readonly string _temp = Directory.CreateTempSubdirectory().FullName;

    public JobTests(CliFixture cli)
    {
        _cli = cli;
    }

    public void Dispose() => Directory.Delete(_temp, true);

    private string TempPath(string name) => Path.Combine(_temp, name);

    /// <summary>
    /// GetEntry returns null for a missing entry name, so a missing entry surfaces as a
    /// NullReferenceException rather than as an assertion failure.
    /// </summary>
    private static T ReadEntry<T>(ZipArchive zip, string name) =>
        JsonConvert.DeserializeObject<T>(new StreamReader(zip.GetEntry(name).Open()).ReadToEnd());

    /// <summary>
    /// The expected text assumes that each profile name is printed on its own line, indented by
    /// four spaces, with LF line endings.
    /// </summary>
    [Fact]
    public void BrandingProfilesListsEveryProfile()
    {
        var (exitCode, output) = _cli.Run(_temp, "brandingprofiles");

        Assert.Equal(0, exitCode);
        Assert.Contains("    Demo\n", output);
        Assert.Contains("    Training\n", output);
    }

    [Fact]
    public void BrandingPackageHoldsTheDataAsTheProfileAndOverridesChangeIt()
    {
        var appData = TempPath("appdata");
        // The lowercase "demo" still selects the Demo profile. ShowNews is given twice, and only
        // the first value counts. The output folder "out" does not exist beforehand, so the
        // command must create it.
        var (exitCode, output) = _cli.Run(_temp, "brandingpackage", "--profile", "demo", "--package", TempPath("out/b.zip"),
            "--settings", "ShowNews=\"yes\";SupportEmail=null;ShowNews=no", "--endpointUrl", _cli.EndpointUrl,
            "--redirectedApplicationDataPath", appData, "--clearDataAfterwards");

        Assert.True(exitCode == 0, output);
        using var zip = ZipFile.OpenRead(TempPath("out/b.zip"));
        var settings = ReadEntry<List<Setting>>(zip, "Branding/Setting.json").ToDictionary(s => s.Name, s => s.Value);
        Assert.Equal("Demo Company", settings["CompanyName"]);
        Assert.Equal("logo.png", settings["CompanyLogoUrl"]);
        Assert.Null(settings["SupportEmail"]);
        // The first ShowNews wins with its quotes stripped: "yes", not the later no.
        Assert.Equal("yes", settings["ShowNews"]);
        // User and MyUser entries are counted together. All three must carry the profile's demo
        // identity with AdditionalData null.
        var users = ReadEntry<List<User>>(zip, "Branding/User.json").Concat(ReadEntry<List<MyUser>>(zip, "Branding/MyUser.json")).ToList();
        Assert.Equal(3, users.Count);
        Assert.All(users, u => Assert.Equal(("Demo", "User", "demo.user", null), (u.FirstName, u.LastName, u.LoginName, u.AdditionalData)));
        var features = ReadEntry<List<FeatureTreeElement>>(zip, "Branding/FeatureTreeElement.json").ToDictionary(f => f.Id, f => f.IsEnabled);
        Assert.True(features["f-search"]);
        Assert.False(features["f-export"]);
        Assert.False(features["f2-chat"]);
        var folders = ReadEntry<List<Folder>>(zip, "Branding/Folder.json");
        Assert.Equal(8, folders.Count);
        Assert.All(folders, f => Assert.Equal(Caltevia.Velsatro.DataClient.Shared.Enums.Library.SyncBinaryDataMode.None, f.SyncBinaryData));
        Assert.DoesNotContain(zip.Entries, e => e.FullName.StartsWith("Branding/Files/"));
        // --clearDataAfterwards must remove the synced Branding data from the redirected
        // application data folder.
        Assert.False(Directory.Exists(Path.Combine(appData, "Sync", "Branding")));
    }

    [Theory]
    [InlineData("--profile", "Nope", "The branding profile 'Nope' does not exist.")]
    [InlineData("--settings", "ShowNews", "not in the correct format")]
    [InlineData("--endpointUrl", "", "No server endpoint is configured.")]
    public void BrandingPackageFailsWithItsReasonAndWritesNoZip(string option, string value, string reason)
    {
        // The defaults are set first, and the indexer then overwrites the option under test. An
        // empty value drops that option entirely. For example, ("--endpointUrl", "") leaves only
        // --profile Demo, which produces the missing-endpoint message.
        var args = new Dictionary<string, string> { ["--profile"] = "Demo", ["--endpointUrl"] = _cli.EndpointUrl, [option] = value }
            .Where(a => a.Value != "").SelectMany(a => new[] { a.Key, a.Value });

        var (exitCode, output) = _cli.Run(_temp, ["brandingpackage", "--package", TempPath("e.zip"),
            "--redirectedApplicationDataPath", TempPath("appdata"), .. args]);

        // Every failure case must exit with -1 and must leave no zip behind.
        Assert.Equal(ExitCodeMinusOne, exitCode);
        Assert.Contains(reason, output);
        Assert.False(File.Exists(TempPath("e.zip")));
    }

    [Fact]
    public void SynclessPackageHoldsTheManifestsAndNoSyncedData()
    {
        var appData = TempPath("appdata");
        Directory.CreateDirectory(TempPath("manifests"));
        // A file placed in the redirected manifest folder must be copied into the package, where
        // it appears as Syncless/custom.json.
        File.WriteAllText(TempPath("manifests/custom.json"), "{}");

        var (exitCode, output) = _cli.Run(_temp, "synclesspackage", "--profile", "Training", "--package", TempPath("s.zip"),
            "--settings", "ShowNews=\"yes\"", "--endpointUrl", _cli.EndpointUrl, "--workingDirectory", TempPath("work"),
            "--redirectedManifestPath", TempPath("manifests"), "--redirectedApplicationDataPath", appData);

        Assert.True(exitCode == 0, output);
        Assert.Contains("Skipping thumbnail sync", output);
        using var zip = ZipFile.OpenRead(TempPath("s.zip"));
        // The package must hold exactly these four entries: the custom manifest plus three
        // generated files.
        Assert.Equal(["Syncless/custom.json", "Syncless/featureTreeMapping.json", "Syncless/settings.json", "Syncless/user.json"],
            zip.Entries.Select(e => e.FullName).Order());
        var settings = ReadEntry<List<Setting>>(zip, "Syncless/settings.json").ToDictionary(s => s.Name, s => s.Value);
        Assert.Equal(("Training Company", "yes"), (settings["CompanyName"], settings["ShowNews"]));
        Assert.Equal("trainee", Assert.Single(ReadEntry<List<MyUser>>(zip, "Syncless/user.json")).LoginName);
        // The mapping holds the features of both trees, the f- ids and the f2- ids alike.
        Assert.Equal(["f-export", "f-pdf", "f-root", "f2-chat", "f2-root", "f2-share"],
            ReadEntry<Dictionary<string, string>>(zip, "Syncless/featureTreeMapping.json").Keys.Order());
        // GetFileSystemEntries throws if the folder is missing. This assertion therefore requires
        // the Syncless folder to exist and to be emptied.
        Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(appData, "Sync", "Syncless")));
        // The working folder must hold a single subfolder named with 32 lowercase hex digits.
        Assert.Matches("^[0-9a-f]{32}$", Path.GetFileName(Assert.Single(Directory.GetDirectories(TempPath("work/clisyncwork")))));
    }

    [Fact]
    public void PresentationExportWritesTheCleanedFolderTree()
    {
        var (exitCode, output) = _cli.Run(_temp, "presentationexport", "-o", TempPath("export"), "--endpointUrl", _cli.EndpointUrl);

        Assert.True(exitCode == 0, output);
        // The expected paths show the renaming rules. "/" in a name becomes "_". A duplicate gets
        // "(2)". A long level-1 name becomes "Regiona...s". The fifth level becomes Folder002.
        // Ordinal order puts "(" (0x28) before "." (0x2E), so "Review(2)" sorts first.
        Assert.Equal([
                "Sales_Marketing/Quarterly Review(2).pptx",
                "Sales_Marketing/Quarterly Review.pptx",
                "Sales_Marketing/Regiona...s/L2/L3/L4/Folder002/Deep Deck.pptx",
                "Sales_Marketing/Regiona...s/Overview.pptx"
            ],
            Directory.GetFiles(TempPath("export"), "*", SearchOption.AllDirectories)
                .Select(f => Path.GetRelativePath(TempPath("export"), f)).Order(StringComparer.Ordinal));
        // This content identifies which of the two same-named decks received the (2) suffix.
        Assert.Equal("deck p2\n", File.ReadAllText(TempPath("export/Sales_Marketing/Quarterly Review(2).pptx")));
        Assert.Equal(["Sales_Marketing"], Directory.GetDirectories(TempPath("export")).Select(Path.GetFileName));
        // The Archive folder must not be exported.
        Assert.False(Directory.Exists(TempPath("export/Sales_Marketing/Archive")));

        // Under a root of 260-plus characters, file names are cut until only the duplicate suffix
        // and the extension remain.
        var longRoot = TempPath(new string('x', 200) + "/" + new string('y', 60));
        var longRun = _cli.Run(_temp, "presentationexport", "-o", longRoot, "--endpointUrl", _cli.EndpointUrl);
        Assert.True(longRun.ExitCode == 0, longRun.Output);
        Assert.Equal(["(2).pptx", ".pptx"],
            Directory.GetFiles(Path.Combine(longRoot, "Sales_Marketing")).Select(Path.GetFileName).Order(StringComparer.Ordinal));
    }

    [Fact]
    public void GetSettingsReadsTheServerAndWhatTheLastSyncStored()
    {
        // The filter "com" matches CompanyName and CompanyLogoUrl, so matching ignores case.
        var remote = _cli.Run(_temp, "getsettings", "--source", "Remote", "--filter", "com", "--endpointUrl", _cli.EndpointUrl);
        // Before any sync, the local store holds no quoted values.
        var localBeforeSync = _cli.Run(_temp, "getsettings", "--source", "Local", "--endpointUrl", _cli.EndpointUrl);
        _cli.Run(_temp, "presentationexport", "-o", TempPath("export"), "--endpointUrl", _cli.EndpointUrl);
        // This run shares _temp with the earlier runs, so it reads the settings that
        // presentationexport stored.
        var localAfterSync = _cli.Run(_temp, "getsettings", "--source", "Local", "--endpointUrl", _cli.EndpointUrl);

        Assert.Equal(0, remote.ExitCode);
        Assert.Contains("CompanyName=\"Sample Corp\"\nCompanyLogoUrl=\"logo.png\"\n", remote.Output);
        Assert.DoesNotContain("SupportEmail", remote.Output);
        Assert.Equal(0, localBeforeSync.ExitCode);
        Assert.DoesNotContain("=\"", localBeforeSync.Output);
        Assert.Contains("SupportEmail=\"help@sample.invalid\"\nShowNews=\"true\"\n", localAfterSync.Output);
    }

    [Fact]
    public void ExportTreeMappingWritesTheEnabledFeaturesOfOneVersionInASupportedFormat()
    {
        Directory.CreateDirectory(TempPath("mapping"));
        var mappingFile = TempPath("mapping/featureTreeMapping.json");

        // Format 7 is rejected with a message and no file, and this case does not check the exit
        // code.
        var unsupported = _cli.Run(_temp, "exporttreemapping", "-o", TempPath("mapping"), "-v", "2", "-f", "7", "--endpointUrl", _cli.EndpointUrl);
        Assert.Contains("Could not write feature tree mapping! Output format version is not supported.", unsupported.Output);
        Assert.False(File.Exists(mappingFile));

        var (exitCode, output) = _cli.Run(_temp, "exporttreemapping", "-o", TempPath("mapping"), "-v", "2", "-f", "1", "--endpointUrl", _cli.EndpointUrl);
        Assert.True(exitCode == 0, output);
        Assert.Contains($"Exported feature tree mapping to '{mappingFile}'", output);
        // Only version 2's enabled features are written, each mapped to its slash-separated path.
        // f2-chat is disabled and therefore absent.
        Assert.Equal(new Dictionary<string, string> { ["f2-root"] = "Workspace", ["f2-share"] = "Workspace/Sharing" },
            JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(mappingFile)));

        // Unlike brandingpackage, this command refuses a missing output folder instead of creating
        // it, and exits with -1.
        var missingFolder = _cli.Run(_temp, "exporttreemapping", "-o", TempPath("missing"), "-v", "2", "-f", "1", "--endpointUrl", _cli.EndpointUrl);
        Assert.Equal(ExitCodeMinusOne, missingFolder.ExitCode);
        Assert.Contains("does not exist. Please choose a valid path.", missingFolder.Output);
    }
}
