using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Renvivik.Model.GARRALIA;

namespace Renvivik.Manager.GARRALIA
{
    public class SystemManager
    {
        private List<LookupEventModel> _lookupEvents;

        #region Properties

        public ConfigFileManager ConfigFileManager { get; private set; }

        public APIManager APIManager { get; private set; }

        public LoggingManager LoggingManager { get; private set; }

        public bool IsValidToken { get; private set; }

        #endregion

        // The payload is the middle, base64url part of the token
        private static TokenPayloadModel ReadTokenPayload(string token)
        {
            // Throws when the token has no dot; the catch in the constructor turns that into no
            // token.
            var payload = token.Split('.')[1].Replace('-', '+').Replace('_', '/');
            // Restores base64 padding: a payload of 10 characters gets 2 '=' to reach 12, and a
            // multiple of 4 gets none.
            payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
            return JsonConvert.DeserializeObject<TokenPayloadModel>(Encoding.UTF8.GetString(Convert.FromBase64String(payload)));
        }

        public void SetLookupEvents(List<LookupEventModel> lookupEvents)
        {
            _lookupEvents = lookupEvents;
        }

        public void SetLookupEventTypes(List<LookupEventTypeModel> lookupEventTypes)
        {
            LoggingManager.SetLookupEventTypes(lookupEventTypes);
        }

        public LookupEventModel? FindEvent(string code)
        {
            // Null until SetLookupEvents has been called; matching ignores case and the first
            // match wins.
            return _lookupEvents?.Find(e => e.Code.Equals(code, StringComparison.OrdinalIgnoreCase));
        }

        public LookupEventTypeModel? FindEventType(string description)
        {
            // Needs LoggingManager, which exists only after a valid token was read.
            return LoggingManager.LookupEventTypes?.Find(e => e.Description.Equals(description, StringComparison.OrdinalIgnoreCase));
        }

        public async Task CreateLogRecord(string source, string message, object? oldValue = null, object? newValue = null,
            string? environmentId = null, LogLevel level = LogLevel.Information, LookupEventModel? lookupEvent = null,
            LookupEventTypeModel? lookupEventType = null, bool writeToDatabase = false)
        {
            await LoggingManager.WriteLogEntry(source, message, oldValue, newValue, environmentId, level, lookupEvent,
                lookupEventType, writeToDatabase);
        }

        #region Constructors
        public SystemManager(ConfigFileManager configFileManager, string? logFilePath = null)
        {
            ConfigFileManager = configFileManager;
            APIManager = new APIManager(configFileManager);

            // token.json sits beside the config file
            var tokenFilePath = Path.Combine(Path.GetDirectoryName(configFileManager.ConfigFilePath) ?? "", "token.json");
            // Every early return leaves IsValidToken false, no bearer token set and LoggingManager
            // null.
            if (!File.Exists(tokenFilePath))
            {
                return;
            }

            TokenFileModel tokenFile;
            TokenPayloadModel payload;
            try
            {
                tokenFile = JsonConvert.DeserializeObject<TokenFileModel>(File.ReadAllText(tokenFilePath));
                payload = ReadTokenPayload(tokenFile.Token);
            }
            catch (System.Exception)
            {
                return;
            }

            // Expiry is compared in UTC; a token expiring at exactly this second counts as
            // expired.
            IsValidToken = DateTimeOffset.FromUnixTimeSeconds(payload.Exp) > DateTimeOffset.UtcNow;
            if (!IsValidToken)
            {
                return;
            }

            // The bearer token is set only after the expiry check passes.
            APIManager.SetBearerToken(tokenFile.Token);
            LoggingManager = logFilePath == null
                ? new LoggingManager(APIManager, payload.UserId, payload.Username)
                : new LoggingManager(APIManager, payload.UserId, payload.Username, logFilePath);
        }

        #endregion
    }
}
