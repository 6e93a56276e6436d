/*
 * User-type lookup pair; unlike most lookups here, its Id is an int.
 */
namespace Renvivik.Model.GARRALIA
{
	public class LookupUserTypeSummaryModel
	{
		public LookupUserTypeSummaryModel(int id, string description) => (Id, Description) = (id, description);

		public int Id { get; private set; }
		public string Description { get; private set; }
	}
}
