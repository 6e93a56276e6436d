namespace Renvivik.Model.GARRALIA
{
	public class LookupAttributeSummaryModel
	{
		public LookupAttributeSummaryModel(string id, string code, string description) => (Id, Code, Description) = (id, code, description);

		public string Id { get; private set; }
		/// <summary>
		/// Codes such as "SQLUserPassword" and "DatabaseName" are matched case-sensitively in
		/// ProductManager.
		/// </summary>
		public string Code { get; private set; }
		public string Description { get; private set; }
	}

	/// <summary>
	/// Same shape as LookupAttributeSummaryModel.
	/// </summary>
	public class LookupProductNameSummaryModel
	{
		public LookupProductNameSummaryModel(string id, string code, string description) => (Id, Code, Description) = (id, code, description);

		public string Id { get; private set; }
		public string Code { get; private set; }
		public string Description { get; private set; }
	}
}
