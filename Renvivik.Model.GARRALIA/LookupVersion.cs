/*
 * Version lookup in three forms. The summary holds build, major and minor numbers plus a version
 * string, and the extended summary adds sort order and active flag. The full model also holds a
 * major-minor string and audit data. Each value is stored exactly as passed; nothing derives the
 * string forms from the numbers.
 */
using System;

namespace Renvivik.Model.GARRALIA
{
	public class LookupVersionSummaryModel
	{
		public LookupVersionSummaryModel(string id, int build, int major, int minor, string version)
		{
			Id = id;
			Build = build;
			Major = major;
			Minor = minor;
			Version = version;
		}

		public string Id { get; private set; }
		public int Build { get; private set; }
		public int Major { get; private set; }
		public int Minor { get; private set; }
		public string Version { get; private set; }
	}

	public class ExtendedLookupVersionSummaryModel : LookupVersionSummaryModel
	{
		public ExtendedLookupVersionSummaryModel(string id, int build, int major, int minor, string version, int sortOrder, bool activeFlag) : base(id, build, major, minor, version)
		{
			SortOrder = sortOrder;
			ActiveFlag = activeFlag;
		}

		public int SortOrder { get; private set; }
		public bool ActiveFlag { get; private set; }
	}

	public class LookupVersionModel : LookupBaseModel
	{
		/// <summary>
		/// majorMinor is stored as given rather than built from major and minor, so keeping the two
		/// consistent is left to the caller.
		/// </summary>
		public LookupVersionModel(string id, int build, int major, int minor, string version, string majorMinor, bool activeFlag, int sortOrder, UserSummaryModel? created, DateTime createdAt, UserSummaryModel? modified, DateTime modifiedAt) : base(activeFlag, sortOrder, created, createdAt, modified, modifiedAt)
		{
			Id = id;
			Build = build;
			Major = major;
			Minor = minor;
			Version = version;
			MajorMinor = majorMinor;
		}

		public string Id { get; private set; }
		public int Build { get; private set; }
		public int Major { get; private set; }
		public int Minor { get; private set; }
		public string Version { get; private set; }
		public string MajorMinor { get; private set; }
	}
}
