/*
 * Calls the CLI's helper classes in process to pin down the rules the jobs depend on: override
 * parsing, endpoint splitting, option validation and export renaming.
 * TransientConfigurationManager.ActiveEndpointUrl and CliSync.Options are static, so these tests
 * set and read state that is shared across the whole process.
 */
using System;
using System.IO;
using caltevia.velsatro.DataClient.CommandLine.Branding;
using caltevia.velsatro.DataClient.CommandLine.Commands.PresentationExport;
using caltevia.velsatro.DataClient.CommandLine.Commands.SynclessPackage;
using caltevia.velsatro.DataClient.CommandLine.PresentationExport;
using caltevia.velsatro.DataClient.CommandLine.TransientStores;
using Xunit;

namespace caltevia.velsatro.DataClient.CommandLine.Tests;

/// <summary>
/// The rules that the jobs rest on, called directly.
/// </summary>
public class RuleTests
{
    [Fact]
    public void SettingOverridesStripQuotesKeepTheFirstNameAndReadNullAsNull()
    {
        var configuration = new BrandingConfiguration();

        // "Name" drops every quote to give "Sample Corp". NULL reads as null whatever its case.
        // The later Name=Other is ignored. "Url=a=b" splits only at the first "=".
        configuration.SetSettingOverrides("Name=\"Sample \"Corp\"\";Empty=NULL;Name=Other;Url=a=b");

        Assert.Equal("Sample Corp", configuration.SettingsOverrides["Name"]);
        Assert.Null(configuration.SettingsOverrides["Empty"]);
        Assert.Equal("a=b", configuration.SettingsOverrides["Url"]);
        Assert.Throws<ArgumentException>(() => configuration.SetSettingOverrides("Valid=1;NoSeparator"));
        Assert.Throws<ArgumentException>(() => configuration.SetSettingOverrides("=value"));
        // "Valid" was stored even though the same call then threw: pairs before the malformed one
        // are kept.
        Assert.Equal("1", configuration.SettingsOverrides["Valid"]);
    }

    [Theory]
    [InlineData("http://127.0.0.1:8765/api", "http://127.0.0.1:8765", "api")]
    [InlineData("https://server:443/base/v1/api/", "https://server/base/v1", "api")]
    public void EndpointUrlSplitsIntoBaseUrlAndLastSegmentAsRoute(string url, string syncUrl, string route)
    {
        TransientConfigurationManager.ActiveEndpointUrl = url;

        var endpoint = new TransientConfigurationManager().GetServerEndpoints(null).ActiveServerEndpoint;

        // In the second case, the default port 443 and the trailing slash are dropped. The last
        // segment becomes the route, the rest becomes the base URL, and the server name is
        // "velsatro" in both cases.
        Assert.Equal((syncUrl, route, "velsatro"), (endpoint.SyncUrl, endpoint.ServerRoute, endpoint.ServerName));
    }

    [Fact]
    public void OptionValidationRefusesEmptyRequiredValues()
    {
        Assert.Equal("--profile can not be empty", new SynclessPackageCommandSettings(null) { Package = "p.zip" }.Validate().Message);
        Assert.Equal("--package can not be empty", new SynclessPackageCommandSettings(null) { Profile = "Demo" }.Validate().Message);
        // A value of whitespace alone counts as empty.
        Assert.Equal("--outputPath can not be empty", new PresentationExportSettings(null) { OutputPath = " " }.Validate().Message);
        Assert.True(new PresentationExportSettings(null) { OutputPath = "out", EndpointUrl = "http://h/api" }.Validate().Successful);
        // A successful Validate copies the endpoint into the static CliSync.Options.
        Assert.Equal("http://h/api", CliSync.Options.EndpointUrl);
    }

    [Fact]
    public void ExportRenameHelperCleansNamesNumbersDuplicatesAndDeepLevels()
    {
        var root = Directory.CreateTempSubdirectory().FullName;
        var helper = new ExportRenameHelper();

        var top = helper.GetFinalFolderPath("Sales/Marketing Material", root, 0);
        Assert.Equal(Path.Combine(root, "Sales_Marketing Material"), top);
        Directory.CreateDirectory(top);
        // Because that folder now exists, the same name gets the suffix "(2)".
        Assert.Equal(top + "(2)", helper.GetFinalFolderPath("Sales/Marketing Material", root, 0));
        // At level 1, "Quarterly" becomes its first seven characters, then "...", then its last
        // character. The short "Q4" is kept unchanged.
        Assert.Equal(Path.Combine(top, "Quarter...y"), helper.GetFinalFolderPath("Quarterly", top, 1));
        Assert.Equal(Path.Combine(top, "Q4"), helper.GetFinalFolderPath("Q4", top, 1));

        var deck = helper.GetRenamedPathForCopying(top, "Deck/1");
        Assert.Equal(Path.Combine(top, "Deck_1"), deck);
        File.WriteAllText(deck + ".pptx", "");
        // The clash is checked against the .pptx file, while the returned path has no extension. A
        // 300-character name is cut to 238 characters.
        Assert.Equal(deck + "(2)", helper.GetRenamedPathForCopying(top, "Deck/1"));
        Assert.Equal(Path.Combine("out", new string('n', 238)), helper.GetRenamedPathForCopying("out", new string('n', 300)));

        // At levels 5 and beyond, names are replaced by a counter: Folder002, then Folder003.
        Assert.Equal(Path.Combine(top, "Folder002"), helper.GetFinalFolderPath("Deep", top, 5));
        Assert.Equal(Path.Combine(top, "Folder003"), helper.GetFinalFolderPath("Deeper", top, 6));
        helper.AfterFolderDeletion();
        // After AfterFolderDeletion, the next level-5 folder is again Folder003.
        Assert.Equal(Path.Combine(top, "Folder003"), helper.GetFinalFolderPath("Again", top, 5));
        helper.GetFinalFolderPath("Shallow", top, 4);
        // A level-4 call restarts the counter, so level 5 gives Folder002 again.
        Assert.Equal(Path.Combine(top, "Folder002"), helper.GetFinalFolderPath("Deep", top, 5));

        Directory.Delete(root, true);
    }
}
