namespace Renvivik.Manager.GARRALIA.Interface
{
    /// <summary>
    /// Read-only settings; implementations decide where the values come from.
    /// </summary>
    public interface IConfigFile
    {
        string ConfigFilePath { get; }

        string BaseUrl { get; }

        bool Debug { get; }
    }
}
