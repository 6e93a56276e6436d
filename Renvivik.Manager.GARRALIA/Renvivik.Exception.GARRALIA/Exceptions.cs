namespace Renvivik.Exception.GARRALIA
{
    /// <summary>
    /// Thrown by API calls; GetDBPatcherProduct catches it and returns null instead.
    /// </summary>
    public class APIException : System.Exception
    {
        public APIException(string message) : base(message) { }
    }

    public class DatabaseException : System.Exception
    {
        /// <summary>
        /// The only type here that keeps an inner exception; the others carry a message alone.
        /// </summary>
        public DatabaseException(string message, System.Exception? innerException = null) : base(message, innerException) { }
    }

    public class FileException : System.Exception
    {
        public FileException(string message) : base(message) { }
    }

    public class GroupException : System.Exception
    {
        public GroupException(string message) : base(message) { }
    }

    public class PackageException : System.Exception
    {
        public PackageException(string message) : base(message) { }
    }

    public class PathException : System.Exception
    {
        public PathException(string message) : base(message) { }
    }

    public class ProductException : System.Exception
    {
        public ProductException(string message) : base(message) { }
    }

    public class PowerBIDatasourceException : System.Exception
    {
        public PowerBIDatasourceException(string message) : base(message) { }
    }

    public class PowerBIGatewayException : System.Exception
    {
        public PowerBIGatewayException(string message) : base(message) { }
    }

    public class PowerBIReportException : System.Exception
    {
        public PowerBIReportException(string message) : base(message) { }
    }

    public class PowerBIWorkspaceException : System.Exception
    {
        public PowerBIWorkspaceException(string message) : base(message) { }
    }
}
