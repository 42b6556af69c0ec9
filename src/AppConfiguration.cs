/*
 * Reads the AppSettings section of appsettings.json in the current working directory once, at
 * construction, and exposes five of its values as read-only strings.
 */
using Microsoft.Extensions.Configuration;

namespace DotNetIntegrationKit_Core
{
    public class AppConfiguration
    {
        public readonly string _ErrorFile = string.Empty;
        public readonly string _LogFilePath = string.Empty;
        public readonly string _DALVORIOService = string.Empty;
        public readonly string _IsFixedPath = string.Empty;
        public readonly string _IsCustomLog = string.Empty;

        public AppConfiguration()
        {
            var builder = new ConfigurationBuilder();
            var settingsPath = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "appsettings.json");
            // Passing false makes the file required, so construction throws if it is absent from
            // the working directory.
            builder.AddJsonFile(settingsPath, false);
            var configuration = builder.Build();
            // A missing key yields a null Value, which replaces the empty-string default.
            _ErrorFile = configuration.GetSection("AppSettings").GetSection("ErrorFile").Value;
            _LogFilePath = configuration.GetSection("AppSettings").GetSection("LogFilePath").Value;
            _DALVORIOService = configuration.GetSection("AppSettings").GetSection("DALVORIOService").Value;
            // Flag-like settings are kept as raw text; callers must parse them.
            _IsFixedPath = configuration.GetSection("AppSettings").GetSection("IsFixedPath").Value;
            _IsCustomLog = configuration.GetSection("AppSettings").GetSection("IsCustomLog").Value;
        }
    }

}
