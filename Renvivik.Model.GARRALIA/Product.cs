/*
 * Models a product in one environment and the payloads used to change it. ProductModel flattens
 * parts of its inputs at construction, copying the product-name description and the release id,
 * name and update time into its own properties. The insert, update and update-release models are
 * serialized by Newtonsoft.Json with camel-case names. The update model reuses the insert fields
 * and adds the product Id.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;

namespace Renvivik.Model.GARRALIA
{
	public class ProductModel
	{
		public ProductModel(string id, LookupProductNameSummaryModel lookupProductName, EnvironmentSummaryModel environment, List<ProductAttributeModel> productAttributes, UserSummaryModel? created, DateTime createdAt, UserSummaryModel? modified, DateTime modifiedAt, int environmentCount, ReleaseSummaryModel? release, int sortOrder, bool backupFlag)
		{
			Id = id;
			LookupProductName = lookupProductName;
			// Reads through the property just set, so a null lookupProductName throws here. The
			// description is a snapshot and does not follow later changes.
			ProductDescription = LookupProductName.Description;
			Environment = environment;
			ProductAttributes = productAttributes;
			Created = created;
			CreatedAt = createdAt;
			Modified = modified;
			ModifiedAt = modifiedAt;
			// environmentCount is a plain int, so EnvironmentCount always has a value when built
			// here, even though the property is nullable.
			EnvironmentCount = environmentCount;
			// If release is null, or its fields are null, ReleaseId, ReleaseName and
			// ReleaseUpdatedAt all end up null.
			ReleaseId = release?.Id;
			ReleaseName = release?.Name;
			ReleaseUpdatedAt = release?.UpdatedAt;
			SortOrder = sortOrder;
			BackupFlag = backupFlag;
		}

		public string Id { get; private set; }
		public LookupProductNameSummaryModel LookupProductName { get; private set; }
		public string ProductDescription { get; private set; }
		public EnvironmentSummaryModel Environment { get; private set; }
		public List<ProductAttributeModel> ProductAttributes { get; private set; }
		public UserSummaryModel? Created { get; private set; }
		public DateTime CreatedAt { get; private set; }
		public UserSummaryModel? Modified { get; private set; }
		public DateTime ModifiedAt { get; private set; }
		public int? EnvironmentCount { get; private set; }
		public int? ReleaseId { get; private set; }
		public string? ReleaseName { get; private set; }
		public DateTime? ReleaseUpdatedAt { get; private set; }
		/// <summary>
		/// Get-only, so SortOrder can only be set in the constructor.
		/// </summary>
		public int SortOrder { get; }
		public bool BackupFlag { get; private set; }
	}

	[JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
	public class ProductInsertModel
	{
		public ProductInsertModel(string lookupProductNameId, string environmentId, bool backupFlag)
		{
			LookupProductNameId = lookupProductNameId;
			EnvironmentId = environmentId;
			BackupFlag = backupFlag;
		}

		public string LookupProductNameId { get; private set; }
		public string EnvironmentId { get; private set; }
		public bool BackupFlag { get; private set; }
	}

	[JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
	public class ProductUpdateModel : ProductInsertModel
	{
		public ProductUpdateModel(string id, string lookupProductNameId, string environmentId, bool backupFlag) : base(lookupProductNameId, environmentId, backupFlag)
		{
			Id = id;
		}

		public string Id { get; private set; }		
	}

	[JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
	public class ProductUpdateReleaseModel
	{
		public ProductUpdateReleaseModel(string id, int releaseId) => (Id, ReleaseId) = (id, releaseId);
		public string Id { get; private set; }
		/// <summary>
		/// Public setter: unlike Id, ReleaseId can be changed after construction.
		/// </summary>
		public int ReleaseId { get; set; }
	}
}
