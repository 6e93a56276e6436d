/*
 * Describes users in two forms. The small id and username summary is used across these models for
 * the created and modified audit fields. The full user record holds group, email, user type,
 * internal flag, audit data and optional tokens.
 */
using System;

namespace Renvivik.Model.GARRALIA
{
	public class UserSummaryModel
	{
		public UserSummaryModel(string id, string username) => (Id, Username) = (id, username);
		public string Id { get; private set; }
		public string Username { get; private set; }

	}
	public class UserModel
	{
		/// <summary>
		/// organisation and environment are typed object, so callers cast them to whatever shape
		/// they hold. The group, both audit users and both tokens may be null.
		/// </summary>
		public UserModel(string id, GroupSummaryModel? group, object? organisation, object? environment, string username, string email, bool internalUserFlag, LookupUserTypeSummaryModel lookupUserType, UserSummaryModel? created, DateTime createdAt, UserSummaryModel? modified, DateTime modifiedAt, string? token, string? refreshToken)
		{
			Id = id;
			Group = group;
			Organisation = organisation;
			Environment = environment;
			Username = username;
			Email = email;
			InternalUserFlag = internalUserFlag;
			LookupUserType = lookupUserType;
			Created = created;
			CreatedAt = createdAt;
			Modified = modified;
			ModifiedAt = modifiedAt;
			Token = token;
			RefreshToken = refreshToken;
		}
		public string Id { get; private set; }
		public GroupSummaryModel? Group { get; private set; }
		public object? Organisation { get; private set; }
		public object? Environment { get; private set; }
		public string Username { get; private set; }
		public string Email { get; private set; }
		public bool InternalUserFlag { get; private set; }
		public LookupUserTypeSummaryModel LookupUserType { get; private set; }
		public UserSummaryModel? Created { get; private set; }
		public DateTime CreatedAt { get; private set; }
		public UserSummaryModel? Modified { get; private set; }
		public DateTime ModifiedAt { get; private set; }
		/// <summary>
		/// The token pair is optional, so a user record can be built without either token.
		/// </summary>
		public string? Token { get; private set; }
		public string? RefreshToken { get; private set; }

	}
}
