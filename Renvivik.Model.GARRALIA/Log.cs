using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;

namespace Renvivik.Model.GARRALIA
{
	public class LogModel
	{
		/// <summary>
		/// Optional fields are nullable; Id, Date and Description are always set.
		/// </summary>
		public LogModel(string id, DateTime date, string? eventTypeDescription, string? eventDescription, string description, string? oldValue, string? newValue, string? username)
		{
			Id = id;
			Date = date;
			EventTypeDescription = eventTypeDescription;
			EventDescription = eventDescription;
			Description = description;
			OldValue = oldValue;
			NewValue = newValue;
			Username = username;
		}

		public string Id { get; private set; }
		public DateTime Date { get; private set; }
		public string? EventTypeDescription { get; private set; }
		public string? EventDescription { get; private set; }
		public string Description { get; private set; }
		public string? OldValue { get; private set; }
		public string? NewValue { get; private set; }
		public string? Username { get; private set; }
	}

	// One JSON line of the local log file
	public class LogEntryModel
	{
		/// <summary>
		/// Date arrives already formatted as text; old and new values pass through AsText.
		/// </summary>
		public LogEntryModel(string date, string level, string source, string description, object? oldValue, object? newValue, string? environmentId, string? username)
		{
			Date = date;
			Level = level;
			Source = source;
			Description = description;
			// A string "abc" stays abc, not "\"abc\""; an object with A = 1 becomes {"A":1}.
			OldValue = AsText(oldValue);
			NewValue = AsText(newValue);
			EnvironmentId = environmentId;
			Username = username;
		}

		// a value that is not a string is kept as its JSON
		private static string? AsText(object? value) => value == null || value is string ? (string?)value : JsonConvert.SerializeObject(value);

		public string Date { get; private set; }
		public string Level { get; private set; }
		public string Source { get; private set; }
		public string Description { get; private set; }
		public string? OldValue { get; private set; }
		public string? NewValue { get; private set; }
		public string? EnvironmentId { get; private set; }
		public string? Username { get; private set; }
	}

	/// <summary>
	/// Old and new values stay objects here, so they are serialised as nested JSON rather than as
	/// strings as in LogEntryModel.
	/// </summary>
	[JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
	public class DatabaseLogEntryModel
	{
		public DatabaseLogEntryModel(string? lookupEventId, string? lookupEventTypeId, string description, object? oldValue, object? newValue, string? environmentId, string userId)
		{
			LookupEventId = lookupEventId;
			LookupEventTypeId = lookupEventTypeId;
			Description = description;
			OldValue = oldValue;
			NewValue = newValue;
			EnvironmentId = environmentId;
			UserId = userId;
		}

		public string? LookupEventId { get; private set; }
		public string? LookupEventTypeId { get; private set; }
		public string Description { get; private set; }
		public object? OldValue { get; private set; }
		public object? NewValue { get; private set; }
		public string? EnvironmentId { get; private set; }
		/// <summary>
		/// UserId is required, unlike the other ids.
		/// </summary>
		public string UserId { get; private set; }
	}
}
