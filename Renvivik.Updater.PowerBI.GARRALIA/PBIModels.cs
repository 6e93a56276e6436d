/*
 * Plain data holders for a Power BI update flow: gateway and subscription settings, dataset
 * parameters, refresh schedules, import results and gateway datasources. Each property has a
 * private setter, so values come from constructors. The exceptions are PBIReportDetails.Report,
 * which is set later through SetReport, and the list inside PBIDatasetParametersUpdate, which is
 * filled through Add. Classes marked with JsonObject and CamelCaseNamingStrategy are written by
 * Json.NET with camelCase property names. The two Update wrappers nest their payload under a
 * single value property, so the inner object is built first and then wrapped.
 */
using Renvivik.Model.GARRALIA;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Renvivik.Updater.PowerBI.GARRALIA
{

    /// <summary>
    /// Groups the Power BI API manager with the gateway name, server, database, datasource name and
    /// subscription GUID and password, so one object travels instead of seven values. No argument
    /// is checked, so nulls are stored as given.
    /// </summary>
    public class PBIDetails

    {
        public PowerBIApiManager PowerBiApiManager { get; private set; }
        public string GatewayName { get; private set; }
        public string GatewayServer { get; private set; }
        public string GatewayDatabase { get; private set; }
        public string DatasourceName { get; private set; }

        public string SubscriptionGUID { get; private set; }
        public string SubscriptionPassword { get; private set; }


        public PBIDetails(   PowerBIApiManager powerBiApiManager,
             string gatewayName,
             string gatewayServer,
             string gatewayDatabase,
             string datasourceName,
             string subscriptionGUID,
             string subscriptionPassword)
        {
            PowerBiApiManager = powerBiApiManager;
            GatewayName = gatewayName;
            GatewayServer = gatewayServer;
            GatewayDatabase = gatewayDatabase;
            DatasourceName = datasourceName;
            SubscriptionGUID = subscriptionGUID;
            SubscriptionPassword = subscriptionPassword;
        }

    }

    /// <summary>
    /// One dataset parameter: its current value, whether it is required, its name, suggested values
    /// and type. SuggestedValues holds the same array the caller passed.
    /// </summary>
    public class PBIDatasetParameter
    {
        public string CurrentValue { get; private set; }
        public bool IsRequired { get; private set; }
        public string Name { get; private set; }
        public string[] SuggestedValues { get; private set; }
        public string Type { get; private set; }


     

        public PBIDatasetParameter(string currentValue, bool isRequired, string name, string[] suggestedValues, string type)
        {
            CurrentValue = currentValue;
            IsRequired = isRequired;
            Name = name;
            SuggestedValues = suggestedValues;
            Type = type;
        }
    }




    /// <summary>
    /// Full refresh schedule. With camelCase naming it appears as notifyOption, days, enabled,
    /// localTimeZoneId and times. Days and Times keep the arrays passed in.
    /// </summary>
    [JsonObject(NamingStrategyType = typeof(Newtonsoft.Json.Serialization.CamelCaseNamingStrategy))]
    public class PBIRefreshSchedule
    {
        public string NotifyOption { get; private set; }
        public string[] Days { get; private set; }

        public bool Enabled { get; private set; }
        public string LocalTimeZoneId { get; private set; }
        public string[] Times { get; private set; }

        public PBIRefreshSchedule(string notifyOption, string[] days, bool enabled, string localTimeZoneId, string[] times)
        {
            NotifyOption = notifyOption;
            Days = days;
            Enabled = enabled;
            LocalTimeZoneId = localTimeZoneId;
            Times = times;
        }
    }


    /// <summary>
    /// Schedule fields without Enabled or NotifyOption, so a payload built from this type carries
    /// only days, time zone and times.
    /// </summary>
    [JsonObject(NamingStrategyType = typeof(Newtonsoft.Json.Serialization.CamelCaseNamingStrategy))]
    public class PBIRefreshScheduleSimpleUpdate

    {
        public string[] Days { get; private set; }
        public string LocalTimeZoneId { get; private set; }
        public string[] Times { get; private set; }



        public PBIRefreshScheduleSimpleUpdate(string[] days, 
            string localTimeZoneId, 
            string[] times)
        {
            Days = days;

            LocalTimeZoneId = localTimeZoneId;
            Times = times;
        }
    }

    /// <summary>
    /// Carries only the enabled flag, written as enabled. A payload built from it names no days or
    /// times.
    /// </summary>
    [JsonObject(NamingStrategyType = typeof(Newtonsoft.Json.Serialization.CamelCaseNamingStrategy))]
    public class PBIRefreshScheduleEnableUpdate
    {
        
        public bool Enabled { get; private set; }
     

        public PBIRefreshScheduleEnableUpdate(bool enabled)
        
        {
       
            Enabled = enabled;
        }
    }


    /// <summary>
    /// Wraps a simple schedule update under Value. For example, days ["Monday"], zone "UTC" and
    /// times ["07:00"] serialize as
    /// {"value":{"days":["Monday"],"localTimeZoneId":"UTC","times":["07:00"]}}.
    /// </summary>
    [JsonObject(NamingStrategyType = typeof(Newtonsoft.Json.Serialization.CamelCaseNamingStrategy))]
    public class PBIRefreshScheduleUpdate

    {
        public PBIRefreshScheduleSimpleUpdate Value { get; private set; }


        public PBIRefreshScheduleUpdate(PBIRefreshScheduleSimpleUpdate value)

        {
            Value = value;
        }
    }

    /// <summary>
    /// Same wrapping for the enabled flag: passing true gives {"value":{"enabled":true}}.
    /// </summary>
    [JsonObject(NamingStrategyType = typeof(Newtonsoft.Json.Serialization.CamelCaseNamingStrategy))]
    public class PBIRefreshScheduleEnabledUpdate

    {
        public PBIRefreshScheduleEnableUpdate Value { get; private set; }

        public PBIRefreshScheduleEnabledUpdate(PBIRefreshScheduleEnableUpdate value)

        {
            Value = value;
        }
    }


    /// <summary>
    /// Collects what is known about one report: its workspace, optional schedule and parameters,
    /// and the import set later.
    /// </summary>
    public class PBIReportDetails
    {
        public PBIRefreshSchedule RefreshSchedule { get; private set; }
        public List<PBIDatasetParameter> DatasetParameters { get; private set; }
        public PowerBIWorkspaceModel Workspace { get; private set; }

        /// <summary>
        /// Null after either constructor until SetReport is called.
        /// </summary>
        public PBIImport Report { get; private set; }

        public void SetReport(PBIImport import)
        {
            Report = import;
        }

        /// <summary>
        /// Leaves RefreshSchedule, DatasetParameters and Report null, so readers of this instance
        /// have to check them before use.
        /// </summary>
        public PBIReportDetails(PowerBIWorkspaceModel workspace)
            
        {
            Workspace = workspace;
        }

        public PBIReportDetails(PBIRefreshSchedule refreshSchedule, List<PBIDatasetParameter> datasetParameters, PowerBIWorkspaceModel workspace)
        {
            RefreshSchedule = refreshSchedule;
            DatasetParameters = datasetParameters;
            Workspace = workspace;
        }
    }

    /// <summary>
    /// Holds only the id of an import.
    /// </summary>
    public class PBIImport
    {
        public string Id { get; private set; }

        public PBIImport(string id)
        {
            Id = id;
        }
    }

    public class PBIImportDataset
    {
        public string Id { get; private set; }
        public string Name { get; private set; }

        public string WebUrl { get; private set; }

        public PBIImportDataset(string id, string name, string webUrl)
        {
            Id = id;
            Name = name;
            WebUrl = webUrl;

        }
    }

    public class PBIImportReport
    {
        public string Id { get; private set; }
        public string Name { get; private set; }

        public string WebUrl { get; private set; }
        public string EmbedUrl { get; private set; }

        public PBIImportReport(string id, string name, string webUrl, string embedUrl)
        {
            Id = id;
            Name = name;
            WebUrl = webUrl;
            EmbedUrl = embedUrl;
        }
    }

    /// <summary>
    /// One import within a group: its state, creation and update times, name, connection type,
    /// source, and the datasets and reports it produced. The two lists are stored as the references
    /// passed in.
    /// </summary>
    public class PBIImportGroupReport

    {
        public string Id { get; private set; }

        public string ImportState { get; private set; }
        public DateTime CreatedDateTime { get; private set; }

        public DateTime UpdatedDateTime { get; private set; }

        public string Name { get; private set; }

        public string ConnectionType { get; private set; }
        public string Source { get; private set; }
        public List<PBIImportDataset> Datasets { get; private set; }

        public List<PBIImportReport> Reports { get; private set; }

        public PBIImportGroupReport(string id, string importState, DateTime createdDateTime, DateTime updatedDateTime, string name, string connectionType, string source, List<PBIImportDataset> datasets, List<PBIImportReport> reports)

        {
            Id = id;
            ImportState = importState;
            CreatedDateTime = createdDateTime;
            UpdatedDateTime = updatedDateTime;
            Name = name;
            ConnectionType = connectionType;
            Source = source;
            Datasets = datasets;
            Reports = reports;
        }


    }

    /// <summary>
    /// One parameter change, serialized as {"name":...,"newValue":...}.
    /// </summary>
    [JsonObject(NamingStrategyType = typeof(Newtonsoft.Json.Serialization.CamelCaseNamingStrategy))]

    public class PBIParameterUpdate

    {
        public string Name { get; private set; }
        public string NewValue { get; private set; }

        public PBIParameterUpdate(string name, string newValue)
        {
            Name = name;
            NewValue = newValue;
        }



    }

   
    [JsonObject(NamingStrategyType = typeof(Newtonsoft.Json.Serialization.CamelCaseNamingStrategy))]
    public class PBIDatasetParametersUpdate

    {
        /// <summary>
        /// Starts as an empty list, so Add works without setup. With no Add calls the payload
        /// serializes as {"updateDetails":[]}. Duplicate names are not filtered.
        /// </summary>
        public List<PBIParameterUpdate> UpdateDetails { get; private set; } = new List<PBIParameterUpdate>();

        public void Add(PBIParameterUpdate parameter) => UpdateDetails.Add(parameter);

       
    }

    /// <summary>
    /// Binds to a gateway, serialized as gatewayObjectId plus a datasourceObjectIds array.
    /// </summary>
    [JsonObject(NamingStrategyType = typeof(Newtonsoft.Json.Serialization.CamelCaseNamingStrategy))]
    public class PBIGatewayUpdate
    {
        public string GatewayObjectId { get; private set; }

        public string[] DatasourceObjectIds { get; private set; }

        public PBIGatewayUpdate(string gatewayObjectId, string[] datasourceObjectIds)
        {
            GatewayObjectId = gatewayObjectId;

            DatasourceObjectIds = datasourceObjectIds;
        }
    }

    /// <summary>
    /// A datasource entry of a gateway. ConnectionDetails stays one unparsed string. There is no
    /// camelCase attribute, so Json.NET uses the property names as written.
    /// </summary>
    public class PBIGatewayDatasource
    {
        public string Id { get; private set; }
        public string GatewayId { get; private set; }
        public string DatasourceType { get; private set; }

        public string  ConnectionDetails { get; private set; }
        public string CredentialType { get; private set; }
        public string DatasourceName { get; private set; }



        public PBIGatewayDatasource(string id, string gatewayId, string datasourceType, string connectionDetails, string credentialType, string datasourceName)

        {
            Id = id;
            GatewayId = gatewayId;
            DatasourceType = datasourceType;
            ConnectionDetails = connectionDetails;
            CredentialType = credentialType;
            DatasourceName = datasourceName;
        }



    }
}
