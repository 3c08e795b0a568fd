// Stand-in for the Fluentd analytics transport (FluentdNetIO): FluentdConnector. It builds each message
// it is given into the record the transport would forward (tag, time and the fields as JSON) and
// keeps the records in memory. It never opens a network connection.

using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace FluentdNetIO
{
	public class FluentdConnector
	{
		/// <summary>
		/// One built record: the table it is for and its JSON body.
		/// </summary>
		public class Record
		{
			public string Tag;
			public DateTime Time;
			public string Json;
		}

		readonly ConnectorConfig m_config;
		readonly List<Record> m_records = new List<Record>();
		readonly HashSet<uint> m_sentKeys = new HashSet<uint>();
		bool m_shutdown = false;

		public FluentdConnector(ConnectorConfig config)
		{
			m_config = config;
		}

		/// <summary>
		/// Records built so far, oldest first.
		/// </summary>
		public IList<Record> Records { get { return m_records.AsReadOnly(); } }

		/// <summary>
		/// Builds the message's record (and, with SendDataKeys, once per message id its field names).
		/// The message may be cleared and reused afterwards. Returns false once shut down.
		/// </summary>
		public bool SendMessage(TeleMsg msg)
		{
			if (m_shutdown || msg == null)
			{
				return false;
			}

			DateTime now = DateTime.UtcNow;

			Dictionary<string, object> body = new Dictionary<string, object>();
			body["ID"] = msg.ID;
			body["Version"] = msg.Version;
			body["Name"] = msg.Name;
			foreach (TeleMsg.FIELDstr f in msg.Strs) body[f.Name] = f.Str;
			foreach (TeleMsg.FIELDint f in msg.Ints) body[f.Name] = f.Int;
			foreach (TeleMsg.FIELDdbl f in msg.Dbls) body[f.Name] = f.Dbl;
			m_records.Add(new Record { Tag = m_config.TableTag, Time = now, Json = JsonConvert.SerializeObject(body) });

			if (m_config.SendDataKeys && m_sentKeys.Add(msg.ID))
			{
				Dictionary<string, object> keys = new Dictionary<string, object>();
				keys["ID"] = msg.ID;
				keys["Version"] = msg.Version;
				keys["Name"] = msg.Name;
				keys["Strs"] = msg.Strs.ConvertAll(f => f.Name);
				keys["Ints"] = msg.Ints.ConvertAll(f => f.Name);
				keys["Dbls"] = msg.Dbls.ConvertAll(f => f.Name);
				m_records.Add(new Record { Tag = m_config.DataKeyTableTag, Time = now, Json = JsonConvert.SerializeObject(keys) });
			}
			return true;
		}

		/// <summary>
		/// Stops the connector; later messages are refused.
		/// </summary>
		public void Shutdown()
		{
			m_shutdown = true;
		}
	}
}
