/*
 * Mirrors the release-group lookup for release types. The summary holds id and description, and
 * the extended summary adds sort order and active flag. The full model passes its audit data to
 * the base constructor.
 */
using System;

namespace Renvivik.Model.GARRALIA
{
	public class LookupReleaseTypeSummaryModel
	{
		/// <summary>
		/// This constructor is protected, unlike the release-group summary, so this type can only
		/// be built through a subclass such as the extended summary.
		/// </summary>
		protected LookupReleaseTypeSummaryModel(string id, string description) => (Id, Description) = (id, description);

		public string Id { get; private set; }
		public string Description { get; private set; }
	}


	public class ExtendedLookupReleaseTypeSummaryModel : LookupReleaseTypeSummaryModel
	{

		public ExtendedLookupReleaseTypeSummaryModel(string id, string description, int sortOrder, bool activeFlag) : base(id, description)
		{
			SortOrder = sortOrder;
			ActiveFlag = activeFlag;
		}

		public int SortOrder { get; private set; }
		public bool ActiveFlag { get; private set; }
	}

	public class LookupReleaseTypeModel : LookupBaseModel
	{
		public LookupReleaseTypeModel(string id, string description, bool activeFlag, int sortOrder, UserSummaryModel? created, DateTime createdAt, UserSummaryModel? modified, DateTime modifiedAt)
			: base(
				  activeFlag, 
				  sortOrder, 
				  created, 
				  createdAt, 
				  modified, 
				  modifiedAt)
		{
			Id = id;
			Description = description;
		}
		public string Id { get; private set; }
		public string Description { get; private set; }
	}
}
