using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Collections.Generic;

namespace Renvivik.Model.GARRALIA
{
	/// <summary>
	/// Carries the same key, iv and attributes as DBPatcherModel.
	/// </summary>
	public class PowerBIModel : DBPatcherModel
	{
		public PowerBIModel(string? key, string? iv, List<ProductAttributeModel> productAttributes) : base(key, iv, productAttributes)
		{
		}
	}

	public class PowerBIApiModel<T>
	{
		public PowerBIApiModel(List<T> value) => Value = value;

		public List<T> Value { get; private set; }
	}

	public class PowerBIWorkspaceModel
	{
		public PowerBIWorkspaceModel(string id, string name) => (Id, Name) = (id, name);

		public string Id { get; private set; }
		public string Name { get; private set; }
	}

	[JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
	public class PowerBIWorkspaceInsertModel
	{
		public PowerBIWorkspaceInsertModel(string name) => Name = name;

		public string Name { get; private set; }
	}

	public class PowerBIGatewayModel
	{
		public PowerBIGatewayModel(string id, string name) => (Id, Name) = (id, name);

		public string Id { get; private set; }
		public string Name { get; private set; }
	}

	public class PowerBIReportModel
	{
		public PowerBIReportModel(string id, string name, string datasetId) => (Id, Name, DatasetId) = (id, name, datasetId);

		public string Id { get; private set; }
		public string Name { get; private set; }
		public string DatasetId { get; private set; }
	}

	public class LookupPowerBIWorkspaceSummaryModel
	{
		public LookupPowerBIWorkspaceSummaryModel(string id, string description) => (Id, Description) = (id, description);

		public string Id { get; private set; }
		public string Description { get; private set; }
	}

	public class LookupPowerBIDashboardModel
	{
		public LookupPowerBIDashboardModel(string id, string filename, LookupPowerBIWorkspaceSummaryModel lookupPowerBIWorkspace) => (Id, Filename, LookupPowerBIWorkspace) = (id, filename, lookupPowerBIWorkspace);

		public string Id { get; private set; }
		public string Filename { get; private set; }
		public LookupPowerBIWorkspaceSummaryModel LookupPowerBIWorkspace { get; private set; }

		// The same report file in the same workspace
		public class LookupPowerBIDashboardModelComparer : IEqualityComparer<LookupPowerBIDashboardModel>
		{
			/// <summary>
			/// Ordinal, case-sensitive match on Filename and workspace Id. Two nulls are equal, and
			/// a null workspace matches only another null.
			/// </summary>
			public bool Equals(LookupPowerBIDashboardModel x, LookupPowerBIDashboardModel y) => x?.Filename == y?.Filename && x?.LookupPowerBIWorkspace?.Id == y?.LookupPowerBIWorkspace?.Id;

			/// <summary>
			/// Hashes only Filename, which equal items always share; a null obj throws.
			/// </summary>
			public int GetHashCode(LookupPowerBIDashboardModel obj) => (obj.Filename ?? "").GetHashCode();
		}
	}
}
