/*
 * Log severities; Unknown comes first, so an unset LogLevel defaults to it.
 */
namespace Renvivik.Model.GARRALIA
{
	public enum LogLevel
	{
		Unknown,
		OK,
		Information,
		Warning,
		Error
	}
}
