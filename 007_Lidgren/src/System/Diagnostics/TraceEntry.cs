/*
 * Represents one log record and converts it to and from XML. The static constructor starts a
 * background task that looks up the public and local IP addresses in parallel. Each entry copies
 * whatever addresses are ready when it is built, and ToStream fills any still missing. Writing and
 * reading share one XmlSerializer, and reading refuses DTDs.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Lidgren.Network;

// ReSharper disable once CheckNamespace

namespace System.Diagnostics
{
	[Serializable]
	public class TraceEntry
	{
		[NonSerialized]
		internal static bool CallstackEnabled = true;
		[NonSerialized]
		private static XmlSerializer _xmlSerializer;
		[NonSerialized]
		private static string _publicIPAddress;
		[NonSerialized]
		private static string _localIPAddress;

		public TraceLevel Level { get; set; }
		public string Category { get; set; }
		public object Value { get; set; }
		public string CallStack { get; set; }
		public string PublicIPAddress { get; set; }
		public string LocalIPAddress { get; set; }

		[NonSerialized]
		internal static readonly System.Threading.Tasks.Task AddressLookup;

		static TraceEntry()
		{
			// AddressLookup lets callers wait for both lookups; until they finish, the static
			// addresses stay null.
			AddressLookup = System.Threading.Tasks.Task.Run(() => System.Threading.Tasks.Parallel.Invoke(
				() => { _publicIPAddress = GetPublicIP().ToString(); },
				() => { _localIPAddress = GetLocalIP().ToString(); }
				));
		}

		internal TraceEntry(){}

		internal TraceEntry(object value, TraceLevel level = TraceLevel.Off, string category = null)
		{
			PublicIPAddress = _publicIPAddress;
			LocalIPAddress = _localIPAddress;

			Level = level;
			Category = category;
			// Constructed entries hold the value's text rather than the object itself.
			Value = value.ToString();

			if (CallstackEnabled)
			{
				var callstack = new StackTrace(true).ToString().Split(new[] {'\n'});
				var sb = new StringBuilder();
				// Keeps at most three lines, so ten lines give 3 and two give 2. Empty or
				// one-character lines are skipped, and each kept line loses its last character and
				// is placed after a newline.
				int len = callstack.Length > 3 ? 3 : callstack.Length;

				for (int i = 0; i < len; i++)
				{
					var frame = callstack[i];
					if (string.IsNullOrEmpty(frame)) continue;
					if (frame.Length <= 1) continue;
					sb.Append(Environment.NewLine);
					sb.Append(frame.Substring(0, frame.Length - 1));
				}
				CallStack = sb.ToString();
			}
		}

		internal void ToStream(Stream xmlStream)
		{
			// Entries made before the address lookup ended get this process's addresses now.
			PublicIPAddress = PublicIPAddress ?? _publicIPAddress;
			LocalIPAddress = LocalIPAddress ?? _localIPAddress;
			// Created on first use by either ToStream or FromStream, then reused.
			if (_xmlSerializer == null)
			{
				// keep serializer alive for performance
				_xmlSerializer = new XmlSerializer(typeof(TraceEntry));
			}
			_xmlSerializer.Serialize(xmlStream, this);
		}

		internal static TraceEntry FromStream(TextReader reader)
		{
			if (_xmlSerializer == null)
			{
				// keep serializer alive for performance
				_xmlSerializer = new XmlSerializer(typeof(TraceEntry));
			}
			// A document with a DOCTYPE is rejected, and no external resources are resolved.
			var settings = new XmlReaderSettings
			{
				DtdProcessing = DtdProcessing.Prohibit,
				XmlResolver = null
			};
			using (var xmlReader = XmlReader.Create(reader, settings))
			{
				return (TraceEntry)_xmlSerializer.Deserialize(xmlReader);
			}
		}

		#region IP address retrieval

		/// <summary>
		/// Asks two public services in turn, each allowed 30 seconds, and returns IPAddress.None if
		/// both fail.
		/// </summary>
		public static IPAddress GetPublicIP()
		{
			string address;
			WebResponse response = null;
			IPAddress ipAddress;

			// try dyndns.org
			try
			{
				var request = WebRequest.Create("http://checkip.dyndns.org/");
				request.Timeout = 30000;
				response = request.GetResponse();
				var stream = response.GetResponseStream();
				if (stream == null) throw new Exception();
				using (var reader = new StreamReader(stream))
				{
					address = reader.ReadToEnd();
				}
				int i1 = address.IndexOf("Address:", StringComparison.Ordinal) + 8;
				int i2 = address.LastIndexOf("</body>", StringComparison.Ordinal);
				address = address.Substring(i1, i2 - i1).Trim();
				ipAddress = IPAddress.Parse(address);
			}
			catch
			{
				// Any exception here causes the second service to be tried.
				ipAddress = IPAddress.None;
			}

			// try whatismyip.com
			if (Equals(ipAddress, IPAddress.None))
			{
				try
				{
					var request = WebRequest.Create("http://www.whatismyip.com/automation/n09230945.asp");
					request.Timeout = 30000;
					response = request.GetResponse();
					var stream = response.GetResponseStream();
					if (stream == null) throw new Exception();
					using (var reader = new StreamReader(stream))
					{
						address = reader.ReadToEnd();
					}
					// The whole response body of this service is parsed as the address.
					ipAddress = IPAddress.Parse(address);
				}
				catch
				{
					ipAddress = IPAddress.None;
				}
			}

			if (response != null) response.Close();
			return ipAddress;
		}

		/// <summary>
		/// Returns the first host address in a private range, or IPAddress.None if none matches or
		/// the lookup throws.
		/// </summary>
		public static IPAddress GetLocalIP()
		{
			var localIp = IPAddress.None;

			try
			{
				foreach (var ip in Dns.GetHostAddresses(Dns.GetHostName()))
				{
					var address = ip.GetAddressBytes();
					if (address[0] != 10 && // class A
						!(address[0] == 192 && address[1] == 168) && // class C
						!(address[0] == 172 && address[1] >= 16 && address[1] <= 31)) continue;
					localIp = ip;
					break;
				}
			}
			catch(Exception)
			{
			}

			return localIp;
		}
		#endregion
	}
}
