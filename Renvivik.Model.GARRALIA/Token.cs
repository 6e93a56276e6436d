/*
 * Holds token data in three shapes. The first is an auth and refresh token pair exposed through
 * IToken. The second is the same pair, named Token and RefreshToken, for a file form. The third is
 * a payload of user id, name, user type, email and three further values.
 */
using Newtonsoft.Json;
using Renvivik.Interface.GARRALIA;

namespace Renvivik.Model.GARRALIA
{
	public class TokenModel : IToken
	{
		public TokenModel(string authToken, string refreshToken) => (AuthToken, RefreshToken) = (authToken, refreshToken);

		public string AuthToken { get; private set; }
		public string RefreshToken { get; private set; }
	}

	public class TokenFileModel
	{
		public TokenFileModel(string token, string refreshToken) => (Token, RefreshToken) = (token, refreshToken);

		public string Token { get; private set; }
		public string RefreshToken { get; private set; }
	}

	public class TokenPayloadModel
	{
		public TokenPayloadModel(string userId, string username, LookupUserTypeSummaryModel lookupUserType, string email, int iat, int exp, string iss) 
		{ 
			UserId = userId;
			Username = username;
			LookupUserType = lookupUserType;
			Email = email;
			Iat = iat;
			Exp = exp;
			Iss = iss;
		}

		public string UserId { get; private set; }
		public string Username { get; private set; }
		public LookupUserTypeSummaryModel LookupUserType { get; private set; }
		public string Email { get; private set; }
		/// <summary>
		/// Iat and Exp are ints, so any numeric values they hold must fit in 32 bits.
		/// </summary>
		public int Iat { get; private set; }
		public int Exp { get; private set; }
		public string Iss { get; private set; }
	}
}
