/*
 * Post-processing stages in order; Initialise is zero, so it is the default.
 */
namespace Renvivik.Model.GARRALIA
{
	public enum PostProcessWorkStatus
	{
		Initialise,
		InProgress,
		Done
	}
}
