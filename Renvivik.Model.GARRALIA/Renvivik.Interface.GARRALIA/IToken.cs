namespace Renvivik.Interface.GARRALIA
{
	/// <summary>
	/// Read-only pair of token strings.
	/// </summary>
	public interface IToken
	{
		string AuthToken { get; }
		string RefreshToken { get; }
	}
}
