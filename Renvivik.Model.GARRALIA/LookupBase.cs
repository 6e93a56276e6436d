using System;

namespace Renvivik.Model.GARRALIA
{
	public class LookupBaseModel
	{
		/// <summary>
		/// Audit fields shared by the lookup models. CreatedAt and ModifiedAt are not nullable, so
		/// an absent value becomes DateTime.MinValue.
		/// </summary>
		public LookupBaseModel(bool activeFlag, int sortOrder, UserSummaryModel? created, DateTime createdAt, UserSummaryModel? modified, DateTime modifiedAt)
		{
			ActiveFlag = activeFlag;
			SortOrder = sortOrder;
			Created = created;
			CreatedAt = createdAt;
			Modified = modified;
			ModifiedAt = modifiedAt;
		}

		public bool ActiveFlag { get; private set; }
		public int SortOrder { get; private set; }
		public UserSummaryModel? Created { get; private set; }
		public DateTime CreatedAt { get; private set; }
		public UserSummaryModel? Modified { get; private set; }
		public DateTime ModifiedAt { get; private set; }
	}
}
