namespace Renvivik.Model.GARRALIA
{
	/// <summary>
	/// Same shape as GroupModel; the two are kept apart as types.
	/// </summary>
	public class GroupSummaryModel
	{
		public GroupSummaryModel(string id, string name) => (Id, Name) = (id, name);

		public string Id { get; private set; }
		public string Name { get; private set; }
	}

	public class GroupModel
	{
		public GroupModel(string id, string name) => (Id, Name) = (id, name);

		public string Id { get; private set; }
		public string Name { get; private set; }
	}

	public class GroupUniversalLogonModel
	{
		/// <summary>
		/// Client id and secret are held as plain strings, not encrypted like product passwords.
		/// </summary>
		public GroupUniversalLogonModel(string universalLogonClientId, string universalLogonClientSecret) => (UniversalLogonClientId, UniversalLogonClientSecret) = (universalLogonClientId, universalLogonClientSecret);

		public string UniversalLogonClientId { get; private set; }
		public string UniversalLogonClientSecret { get; private set; }
	}
}
