/*
 * Holds the branding configuration, the profile chosen for the run, and setting overrides parsed
 * from a command-line string. The static constructor loads Current once, from an embedded JSON
 * resource, on first use of the type. SelectProfile sets CurrentProfile, and SetSettingOverrides
 * fills the map that SettingsOverrides exposes read-only. The branding REST clients read both of
 * these, so both must run before those clients fetch data.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;

namespace caltevia.velsatro.DataClient.CommandLine.Branding;

public class BrandingConfiguration
{
    private const string SETTINGS_FORMAT_EXCEPTION = "At least one of the specified settings is not in the correct format (Setting=\"Value\").";
    
    private readonly Dictionary<string, string> _settingsOverrides = new();

    /// <summary>
    /// Each access wraps the live dictionary, so readers see later additions but cannot change the
    /// map.
    /// </summary>
    public IReadOnlyDictionary<string, string> SettingsOverrides => new ReadOnlyDictionary<string, string>(_settingsOverrides);

    [JsonProperty]
    public IEnumerable<BrandingProfile> Profiles { get; set; }

    internal static BrandingConfiguration Current { get; }

    internal static BrandingProfile CurrentProfile { get; private set; }

    /// <summary>
    /// If loading or deserializing the resource throws, the error surfaces as a
    /// TypeInitializationException on use of the type.
    /// </summary>
    static BrandingConfiguration()
    {
        using var fileStream = Assembly.GetExecutingAssembly()
            .GetManifestResourceStream("caltevia.velsatro.DataClient.CommandLine.Branding.brandingconfig.json");
        using var reader = new StreamReader(fileStream, Encoding.UTF8);
        using var jsonReader = new JsonTextReader(reader);

        Current = new JsonSerializer().Deserialize<BrandingConfiguration>(jsonReader);
    }

    internal static void SelectProfile(BrandingProfile profile)
    {
        CurrentProfile = profile;
    }

    public void SetSettingOverrides(string settings)
    {
        if (string.IsNullOrWhiteSpace(settings))
        {
            return;
        }

        // Example: a="1";b=null splits into a="1" and b=null, which gives a -> 1 and b -> null.
        var settingArray = settings.Split(';');

        foreach (string setting in settingArray)
        {
            var separatorIndex = setting.IndexOf('=');
            // An entry with no '=' or with an empty name throws. A trailing semicolon leaves an
            // empty entry, so it throws too.
            if (separatorIndex <= 0)
            {
                throw new ArgumentException(SETTINGS_FORMAT_EXCEPTION);
            }

            var settingName = setting.Substring(0, separatorIndex);
            var settingValue = setting.Substring(separatorIndex + 1);
            if (!string.IsNullOrWhiteSpace(settingValue))
            {
                // Any casing of null becomes a real null. A quoted "null" still has its quotes at
                // this point, so it stays the text null once the quotes are stripped.
                settingValue = settingValue.ToLower() == "null" ? null : settingValue;
            }

            // The first occurrence of a name wins, and names are compared case-sensitively. Later
            // duplicates, and names already added by an earlier call, are ignored.
            if (!_settingsOverrides.ContainsKey(settingName))
            {
                // Every double quote in the value is removed, not only the surrounding ones. The
                // name keeps any quotes or spaces it had.
                _settingsOverrides.Add(settingName, settingValue?.Replace("\"", "", StringComparison.InvariantCultureIgnoreCase));
            }
        }
    }
}
