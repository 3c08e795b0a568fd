// Stand-in for the Fluentd analytics transport (FluentdNetIO): ConnectorConfig, the settings of a
// connector (tables, host and certificate). The stand-in keeps them but never connects to the host.

namespace FluentdNetIO
{
	public class ConnectorConfig
	{
		/// <summary>
		/// Also send each message's field names to the data-key table.
		/// </summary>
		public bool SendDataKeys;
		public string TableTag;
		public string DataKeyTableTag;
		public string Host;
		public int Port;
		public string HostName;
		public string CertificatePath;
	}
}
