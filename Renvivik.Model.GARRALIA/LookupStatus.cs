/*
 * Status lookup in two forms: an id/description summary, and a full model that also passes active
 * flag, sort order and audit data through the base constructor.
 */
using System;

namespace Renvivik.Model.GARRALIA
{
	public class LookupStatusSummaryModel
	{
		public LookupStatusSummaryModel(string id, string description)
		{
			Id = id;
			Description = description;
		}
		public string Id { get; private set; }
		public string Description { get; private set; }
	}

	/// <summary>
	/// Id and Description are declared again here, not inherited from the summary type.
	/// </summary>
	public class LookupStatusModel : LookupBaseModel
	{
		public LookupStatusModel(string id, string description, bool activeFlag, int sortOrder, UserSummaryModel? created, DateTime createdAt, UserSummaryModel? modified, DateTime modifiedAt) : base(activeFlag, sortOrder, created, createdAt, modified, modifiedAt)
		{
			Id = id;
			Description = description;
		}
		public string Id { get; private set; }
		public string Description { get; private set; }
	}
}
