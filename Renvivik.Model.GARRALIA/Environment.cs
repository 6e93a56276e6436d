using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Renvivik.Model.GARRALIA
{
	public class EnvironmentSummaryModel
	{
		public EnvironmentSummaryModel(string id, string name) => (Id, Name) = (id, name);

		public string Id { get; private set; }
		public string Name { get; private set; }
	}

	public class EnvironmentModel
	{
		/// <summary>
		/// Newtonsoft binds JSON to these constructor parameters by name, so renaming one stops
		/// that field from loading.
		/// </summary>
		public EnvironmentModel(string id, string name, GroupSummaryModel group, OrganisationModel organisation, LookupReleaseGroupSummaryModel lookupReleaseGroup, bool? autoCheck, bool db2CloudFlag)
		{
			Id = id;
			Name = name;
			Group = group;
			Organisation = organisation;
			LookupReleaseGroup = lookupReleaseGroup;
			AutoCheck = autoCheck;
			Db2CloudFlag = db2CloudFlag;
		}

		public string Id { get; private set; }
		public string Name { get; private set; }
		public GroupSummaryModel Group { get; private set; }
		public OrganisationModel Organisation { get; private set; }
		public LookupReleaseGroupSummaryModel LookupReleaseGroup { get; private set; }
		/// <summary>
		/// Nullable here, unlike the bool sent in the insert and update models.
		/// </summary>
		public bool? AutoCheck { get; private set; }
		public bool Db2CloudFlag { get; private set; }
	}

	/// <summary>
	/// Sent as a request body with camelCase property names.
	/// </summary>
	[JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
	public class EnvironmentInsertModel
	{
		public EnvironmentInsertModel(string name, string groupId, string organisationId, string lookupReleaseGroupId, bool autoCheck)
		{
			Name = name;
			GroupId = groupId;
			OrganisationId = organisationId;
			LookupReleaseGroupId = lookupReleaseGroupId;
			AutoCheck = autoCheck;
		}

		public string Name { get; private set; }
		public string GroupId { get; private set; }
		public string OrganisationId { get; private set; }
		public string LookupReleaseGroupId { get; private set; }
		public bool AutoCheck { get; private set; }
	}

	[JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
	public class EnvironmentUpdateModel
	{
		public EnvironmentUpdateModel(string id, string name, bool autoCheck, string lookupReleaseGroupId) => (Id, Name, AutoCheck, LookupReleaseGroupId) = (id, name, autoCheck, lookupReleaseGroupId);

		public string Id { get; private set; }
		public string Name { get; private set; }
		public bool AutoCheck { get; private set; }
		public string LookupReleaseGroupId { get; private set; }
	}

	public class EnvironmentReleaseModel
	{
		public EnvironmentReleaseModel(string id, ReleaseSummaryModel? release) => (Id, Release) = (id, release);

		public string Id { get; private set; }
		public ReleaseSummaryModel? Release { get; private set; }
	}
}
