/*
 * Release data in two forms. The all-nullable summary is what ProductModel flattens into its own
 * fields. The full release holds date, notes, hotfix text, active flag, audit fields and the
 * extended summaries of its group, type and version lookups.
 */
using System;

namespace Renvivik.Model.GARRALIA
{
	public class ReleaseSummaryModel
	{
		/// <summary>
		/// Every field is nullable, so a summary may have no id, name or time, and ProductModel
		/// then passes those nulls on.
		/// </summary>
		public ReleaseSummaryModel(int? id, string? name, DateTime? updatedAt)
		{
			Id = id;
			Name = name;
			UpdatedAt = updatedAt;
		}

		public int? Id { get; private set; }
		public string? Name { get; private set; }
		
		public DateTime? UpdatedAt { get; private set; }
	}

	public class ReleaseModel
	{
		/// <summary>
		/// Unlike the summary, Id, Name and Date are non-nullable here. The lookups are the
		/// extended summaries, each carrying its own sort order and active flag.
		/// </summary>
		public ReleaseModel(int id, string name, DateTime date, ExtendedLookupReleaseGroupSummaryModel lookupReleaseGroup, ExtendedLookupReleaseTypeSummaryModel lookupReleaseType, ExtendedLookupVersionSummaryModel lookupVersion, string? notes, string? releaseHotfix, bool activeFlag, UserSummaryModel? created, DateTime createdAt, UserSummaryModel? modified, DateTime modifiedAt)
		{
			Id = id;
			Name = name;
			Date = date;
			LookupReleaseGroup = lookupReleaseGroup;
			LookupReleaseType = lookupReleaseType;
			LookupVersion = lookupVersion;
			Notes = notes;
			ReleaseHotfix = releaseHotfix;
			ActiveFlag = activeFlag;
			Created = created;
			CreatedAt = createdAt;
			Modified = modified;
			ModifiedAt = modifiedAt;
		}
		public int Id { get; private set; }
		public string Name { get; private set; }
		public DateTime Date { get; private set; }
		public ExtendedLookupReleaseGroupSummaryModel LookupReleaseGroup { get; private set; }
		public ExtendedLookupReleaseTypeSummaryModel LookupReleaseType { get; private set; }
		public ExtendedLookupVersionSummaryModel LookupVersion { get; private set; }
		public string? Notes { get; private set; }
		public string? ReleaseHotfix { get; private set; }
		public bool ActiveFlag { get; private set; }
		public UserSummaryModel? Created { get; private set; }
		public DateTime CreatedAt { get; private set; }
		public UserSummaryModel? Modified { get; private set; }
		public DateTime ModifiedAt { get; private set; }

	}
}
