/*
 * Describes an organisation in two forms. The summary pairs id and name with its environment
 * summaries. The full record adds a group, optional backup and working paths, audit fields and an
 * optional environment count.
 */
using System;
using System.Collections.Generic;

namespace Renvivik.Model.GARRALIA
{
	public class OrganisationSummaryWithEnvironmentsModel
	{
		/// <summary>
		/// Stores the caller's list reference itself, so later changes to that list show through
		/// Environments.
		/// </summary>
		public OrganisationSummaryWithEnvironmentsModel(string id, string name, List<EnvironmentSummaryModel> environments) => (Id, Name, Environments) = (id, name, environments);

		public string Id { get; private set; }
		public string Name { get; private set; }
		public List<EnvironmentSummaryModel> Environments { get; private set; }
	}

	public class OrganisationModel
	{
		/// <summary>
		/// GroupId is always stored while Group may be null, so the group's id is available even
		/// without the summary. A null environmentCount leaves EnvironmentCount without a value.
		/// </summary>
		public OrganisationModel(string id, string name, string groupId, GroupSummaryModel? group, string? backupPath, string? workingPath, UserSummaryModel? created, DateTime createdAt, UserSummaryModel? modified, DateTime modifiedAt, int? environmentCount)
		{
			Id = id;
			Name = name;
			GroupId = groupId;
			Group = group;
			BackupPath = backupPath;
			WorkingPath = workingPath;
			Created = created;
			CreatedAt = createdAt;
			Modified = modified;
			ModifiedAt = modifiedAt;
			EnvironmentCount = environmentCount;
		}

		public string Id { get; private set; }
		public string Name { get; private set; }
		public string GroupId { get; private set; }
		public GroupSummaryModel? Group { get; private set; }
		public string? BackupPath { get; private set; }
		public string? WorkingPath { get; private set; }
		public UserSummaryModel? Created { get; private set; }
		public DateTime CreatedAt { get; private set; }
		public UserSummaryModel? Modified { get; private set; }
		public DateTime ModifiedAt { get; private set; }
		public int? EnvironmentCount { get; private set; }
	}
}
