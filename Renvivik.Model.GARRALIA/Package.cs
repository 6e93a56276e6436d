/*
 * Describes a stored package file: its product name, the release it belongs to, audit fields, and
 * an optional key, checksum and presigned URL.
 */
using System;

namespace Renvivik.Model.GARRALIA
{
	public class PackageModel
	{
		/// <summary>
		/// lookupProductName and release are non-nullable parameters, but the matching properties
		/// are typed nullable, so the compiler has readers of those properties handle null.
		/// </summary>
		public PackageModel(string id, string fileName, LookupProductNameSummaryModel lookupProductName, ReleaseSummaryModel release, UserSummaryModel? created, DateTime createdAt, UserSummaryModel? modified, DateTime modifiedAt, string? key, string? checksum, string? presignedUrl)
		{
			Id = id;
			FileName = fileName;
			LookupProductName = lookupProductName;
			Release = release;
			Created = created;
			CreatedAt = createdAt;
			Modified = modified;
			ModifiedAt = modifiedAt;
			Key = key;
			Checksum = checksum;
			PresignedUrl = presignedUrl;
		}

		public string Id { get; private set; }
		public string FileName { get; private set; }
		public LookupProductNameSummaryModel? LookupProductName { get; private set; }
		public ReleaseSummaryModel? Release { get; private set; }
		public UserSummaryModel? Created { get; private set; }
		public DateTime CreatedAt { get; private set; }
		public UserSummaryModel? Modified { get; private set; }
		public DateTime ModifiedAt { get; private set; }
		public string? Key { get; private set; }
		public string? Checksum { get; private set; }
		public string? PresignedUrl { get; private set; }
	}
}
