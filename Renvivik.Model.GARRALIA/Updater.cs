namespace Renvivik.Model.GARRALIA
{
	// The updaters' parameters, from arguments of the form /NAME=value
	public class UpdaterModel
	{
		/// <summary>
		/// Splits each argument at its first '=' and trims leading slashes from the name, then
		/// upper-cases it. For example, "/releaseId=42" gives RELEASEID and "42". Unknown names are
		/// ignored, and a repeated name overwrites the earlier value.
		/// </summary>
		public UpdaterModel(string[] args)
		{
			foreach (var arg in args)
			{
				var separator = arg.IndexOf('=');
				var name = (separator < 0 ? arg : arg.Substring(0, separator)).TrimStart('/').ToUpperInvariant();
				// With no '=', the value is null. Flag names need no value.
				var value = separator < 0 ? null : arg.Substring(separator + 1);
				switch (name)
				{
					case "CONFIGFILEPATH":
						ConfigFilePath = value;
						break;
					case "ENVIRONMENTID":
						EnvironmentId = value;
						break;
					case "RELEASEID":
						// Throws when the value is missing or not an integer.
						ReleaseId = int.Parse(value);
						break;
					case "PRODUCTNAME":
						ProductName = value;
						break;
					case "PACKAGEFILEFOLDERPATH":
						PackageFileFolderPath = value;
						break;
					case "COMMAND":
						Command = value;
						break;
					case "LOGFILEPATH":
						LogFilepath = value;
						break;
					case "?":
					case "HELP":
						// help is written to the console
						HelpFlag = true;
						LogToConsoleFlag = true;
						break;
					case "LOGTOCONSOLE":
						LogToConsoleFlag = true;
						break;
					case "SKIPUPGRADE":
						ShouldSkipUpgrade = true;
						break;
				}
			}
		}

		public string ConfigFilePath { get; private set; }
		public string EnvironmentId { get; private set; }
		public int ReleaseId { get; private set; }
		public string ProductName { get; private set; }
		public string PackageFileFolderPath { get; private set; }
		/// <summary>
		/// Used when no /COMMAND is given. A supplied value is kept as typed, while the updaters
		/// match only lowercase command names.
		/// </summary>
		public string Command { get; private set; } = "upgrade";
		public string? LogFilepath { get; private set; }
		public bool HelpFlag { get; private set; }
		public bool LogToConsoleFlag { get; private set; }
		public bool ShouldSkipUpgrade { get; private set; }
	}
}
