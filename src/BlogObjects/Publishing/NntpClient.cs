using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace Galvirel.Applications.PowerBlog.BlogObjects.Publishing
{
	/// <summary>A minimal NNTP reader (RFC 3977): MODE READER, GROUP, XOVER, BODY, QUIT.</summary>
	internal class NntpClient : IDisposable
	{
		private TcpClient tcp;
		private StreamReader reader;
		private StreamWriter writer;

		public NntpClient(string host, int port)
		{
			tcp = new TcpClient(host, port);
			tcp.ReceiveTimeout = 30000;
			NetworkStream stream = tcp.GetStream();
			reader = new StreamReader(stream, new UTF8Encoding(false));
			writer = new StreamWriter(stream, new UTF8Encoding(false));
			writer.NewLine = "\r\n";
			CheckReply(reader.ReadLine());
			Command("MODE READER");
		}

		/// <summary>Sends a command and returns its status line; throws on an error reply.</summary>
		public string Command(string line)
		{
			writer.WriteLine(line);
			writer.Flush();
			return CheckReply(reader.ReadLine());
		}

		/// <summary>Selects a group; returns { count, first, last }.</summary>
		public int[] Group(string name)
		{
			string[] parts = Command("GROUP " + name).Split(' ');
			return new int[] { int.Parse(parts[1]), int.Parse(parts[2]), int.Parse(parts[3]) };
		}

		/// <summary>Overview lines (number, subject, from, date, message-id, ...) of the articles first..last.</summary>
		public List<string[]> Xover(int first, int last)
		{
			Command("XOVER " + first + "-" + last);
			List<string[]> result = new List<string[]>();
			foreach (string line in ReadLines())
				result.Add(line.Split('\t'));
			return result;
		}

		public string Body(int number)
		{
			Command("BODY " + number);
			return string.Join("\r\n", ReadLines().ToArray());
		}

		public void Dispose()
		{
			try
			{
				Command("QUIT");
			}
			finally
			{
				tcp.Close();
			}
		}

		private List<string> ReadLines()
		{
			List<string> lines = new List<string>();
			string line;
			while ((line = reader.ReadLine()) != null && line != ".")
				lines.Add(line.StartsWith("..") ? line.Substring(1) : line);
			return lines;
		}

		private static string CheckReply(string reply)
		{
			if (reply == null || reply.Length < 3 || reply[0] == '4' || reply[0] == '5')
				throw new IOException("NNTP server replied: " + reply);
			return reply;
		}
	}
}
