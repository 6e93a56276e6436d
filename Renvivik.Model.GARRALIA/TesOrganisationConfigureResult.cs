/*
 * Three possible outcomes of configuring an organisation; Updated is zero and so the default.
 */
namespace Renvivik.Model.GARRALIA
{
	public enum TesOrganisationConfigureResult
	{
		Updated,
		AlreadyUpToDate,
		ClaimsNotPresent
	}
}
