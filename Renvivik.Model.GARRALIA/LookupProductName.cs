/*
 * Holds one product-name lookup entry: Id, Code and Description are set here, and the active flag,
 * sort order and audit data go to the base constructor. Private setters fix every value at
 * construction.
 */
using System;

namespace Renvivik.Model.GARRALIA
{
	public class LookupProductNameModel : LookupBaseModel
	{
		public LookupProductNameModel(string id, string code, string description, bool activeFlag, int sortOrder, UserSummaryModel? created, DateTime createdAt, UserSummaryModel? modified, DateTime modifiedAt) : base(activeFlag, sortOrder, created, createdAt, modified, modifiedAt)
		{
			Id = id;
			Code = code;
			Description = description;
		}

		public string Id { get; private set; }
		public string Code { get; private set; }
		public string Description { get; private set; }
	}
}
