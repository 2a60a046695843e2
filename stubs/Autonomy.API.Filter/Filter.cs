// Stand-in for the Autonomy KeyView Filter .NET API (not the maker's code), written from the
// calls that FilterTestDotNet makes. It filters plain text and HTML to text and extracts the
// entries of zip archives; any other input is one that it can not filter.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace Autonomy.API.Filter
{
	public class Filter
	{
		private const uint UNICODE_MSB_FIRST = 0x02000000u;
		private const uint UNICODE_BYTE_ORDER_MARK = 0x00800000u;
		private const int ERROR_BAD_INPUT = 1;
		private const int ERROR_CHARSET = 2;
		private const int ERROR_FILE_EXISTS = 3;

		private string m_targetCharSet;
		private string m_charSetInForce;
		private uint m_flags;
		private byte[] m_input;
		private bool m_allMeta;
		private long m_lastHandle;
		private Dictionary<long, (ZipArchive Archive, DocFormatInfo Format)> m_documents = new Dictionary<long, (ZipArchive Archive, DocFormatInfo Format)>();

		public Filter() : this(null, 0)
		{
		}

		public Filter(string targetCharSet, uint flags)
		{
			m_targetCharSet = (targetCharSet == "KVCS_UNKNOWN") ? null : targetCharSet;
			m_flags = flags;
		}

		// Only a real KeyView engine can honour these settings, the in/out-of-process and
		// header/footer flags, and the user name, password, ID file, root node, mail header,
		// formatted body and charset options of extraction: the stand-in keeps them, and they
		// change nothing.
		public string FilterDirectory { get; set; }
		public bool NoEmbeddedObject { get; set; }
		public LogicalOrderType PDFLogicalOrder { get; set; }
		public bool SkipEmbeddedFont { get; set; }
		public uint TimeOut { get; set; }
		public bool ShowHiddenText { get; set; }

		public void IncludeRevisionMark()
		{
		}

		public void SetConfigOption(ConfigOption option)
		{
		}

		public string SourceCharSet { get; set; }

		public string TargetCharSet
		{
			get { return m_charSetInForce ?? m_targetCharSet ?? "KVCS_UNKNOWN"; }
		}

		public void SetInputSource(string path)
		{
			m_input = File.ReadAllBytes(path);
		}

		public void SetInputSource(Stream stream)
		{
			m_input = ReadAll(stream);
		}

		public bool CanFilter()
		{
			return Detect(m_input).DocumentClass == "Text";
		}

		public bool CanFilter(Stream stream)
		{
			return Detect(ReadAll(stream)).DocumentClass == "Text";
		}

		public DocFormatInfo GetDocFormatInfo()
		{
			return Detect(m_input);
		}

		public void FilterTo(string path)
		{
			File.WriteAllBytes(path, FilterInput());
		}

		public void FilterTo(Stream stream)
		{
			byte[] output = FilterInput();
			stream.Write(output, 0, output.Length);
		}

		/// <summary>
		/// Summary information here comes only from the title and the named meta tags of HTML
		/// input, while the KeyView API also reads document properties, such as title and author,
		/// from other formats.
		/// </summary>
		public List<SummaryInfoElement> GetSummaryInfo()
		{
			List<SummaryInfoElement> elements = new List<SummaryInfoElement>();
			string html = Decode(m_input, out _);
			if (!IsHtml(html))
			{
				return elements;
			}
			Match title = Regex.Match(html, @"<title\b[^>]*>(.*?)</title\s*>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
			if (title.Success)
			{
				elements.Add(new SummaryInfoElement { ElementName = "Title", Data = WebUtility.HtmlDecode(title.Groups[1].Value.Trim()) });
			}
			foreach (Match meta in Regex.Matches(html, @"<meta\b[^>]*>", RegexOptions.IgnoreCase))
			{
				string name = Attribute(meta.Value, "name");
				string content = Attribute(meta.Value, "content");
				if (name != null && content != null)
				{
					elements.Add(new SummaryInfoElement { ElementName = name, Data = content });
				}
			}
			return elements;
		}

		public long ExtractOpenDocumentEx(string path, ExtractOpenDocConfig config)
		{
			byte[] data;
			try
			{
				data = File.ReadAllBytes(path);
			}
			catch (IOException e)
			{
				throw new FilterException(e.Message, ERROR_BAD_INPUT);
			}
			return OpenDocument(data);
		}

		public long ExtractOpenDocumentEx(Stream stream, ExtractOpenDocConfig config)
		{
			return OpenDocument(ReadAll(stream));
		}

		public ExtractMainFileInfo ExtractGetMainFileInfo(long handle)
		{
			return new ExtractMainFileInfo { NumSubFiles = m_documents[handle].Archive.Entries.Count, Charset = TargetCharSet, DocFormatInfo = m_documents[handle].Format };
		}

		public ExtractSubFileInfo ExtractGetSubFileInfo(long handle, int index)
		{
			string name = Entry(handle, index).FullName;
			return new ExtractSubFileInfo { SubFileName = name, Folder = name.EndsWith("/"), External = false };
		}

		public ExtractSubFileExtractInfo ExtractSubFile(long handle, int index, ExtractSubFileExtractConfig config)
		{
			ZipArchiveEntry entry = Entry(handle, index);
			byte[] data;
			using (Stream stream = entry.Open())
			{
				data = ReadAll(stream);
			}
			string name = config.FilePath ?? entry.FullName;
			ExtractSubFileExtractInfo info = new ExtractSubFileExtractInfo { FileName = Path.GetFileName(name), NeedsExtraction = Detect(data).DocumentClass == "Archive" };
			if (config.OutputIsStream)
			{
				config.OutputStream.Write(data, 0, data.Length);
				return info;
			}
			info.FilePath = Path.Combine(config.ExtractDirectory, config.CreateDirectory ? name : info.FileName);
			if (File.Exists(info.FilePath) && !config.OverWrite)
			{
				throw new FilterException(info.FilePath + " already exists", ERROR_FILE_EXISTS);
			}
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(info.FilePath)));
			File.WriteAllBytes(info.FilePath, data);
			return info;
		}

		public void SetMetaConfig()
		{
			m_allMeta = true;
		}

		public ExtractSubFileMetadata ExtractGetSubFileMetadata(long handle, int index)
		{
			ZipArchiveEntry entry = Entry(handle, index);
			List<MetadataInfo> metadata = new List<MetadataInfo>();
			if (m_allMeta)
			{
				metadata.Add(new MetadataInfo { DataID = 1, DataName = "LastModified", DataType = "KVMetadata_DateTime", DataString = entry.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss") });
				metadata.Add(new MetadataInfo { DataID = 2, DataName = "Size", DataType = "KVMetadata_Int4", DataString = entry.Length.ToString() });
				if (entry.Comment != "")
				{
					metadata.Add(new MetadataInfo { DataID = 3, DataName = "Comment", DataType = "KVMetadata_Unicode", DataString = entry.Comment });
				}
			}
			return new ExtractSubFileMetadata { MetadataInfo = metadata };
		}

		public ExtractSubFileMetadata ExtractGetSubFileMetadata(long handle, int index, int[] idSet)
		{
			ExtractSubFileMetadata metadata = ExtractGetSubFileMetadata(handle, index);
			metadata.MetadataInfo.RemoveAll(entry => Array.IndexOf(idSet, entry.DataID) < 0);
			return metadata;
		}

		public ExtractSubFileMetadata ExtractGetSubFileMetadata(long handle, int index, string[] nameSet)
		{
			ExtractSubFileMetadata metadata = ExtractGetSubFileMetadata(handle, index);
			metadata.MetadataInfo.RemoveAll(entry => Array.IndexOf(nameSet, entry.DataName) < 0);
			return metadata;
		}

		public void ExtractCloseDocument(long handle)
		{
			m_documents[handle].Archive.Dispose();
			m_documents.Remove(handle);
		}

		public void ShutdownFilter()
		{
			foreach (long handle in new List<long>(m_documents.Keys))
			{
				ExtractCloseDocument(handle);
			}
			m_input = null;
		}

		private long OpenDocument(byte[] data)
		{
			DocFormatInfo format = Detect(data);
			if (format.DocumentClass != "Archive")
			{
				throw new FilterException("The input is not an archive that can be extracted", ERROR_BAD_INPUT);
			}
			try
			{
				m_documents.Add(++m_lastHandle, (new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read), format));
			}
			catch (InvalidDataException e)
			{
				throw new FilterException(e.Message, ERROR_BAD_INPUT);
			}
			return m_lastHandle;
		}

		private ZipArchiveEntry Entry(long handle, int index)
		{
			return m_documents[handle].Archive.Entries[index];
		}

		// Zip archive, binary (NUL bytes without a UTF-16 byte order mark), HTML or plain text.
		private DocFormatInfo Detect(byte[] data)
		{
			bool utf16 = data.Length >= 2 && ((data[0] == 0xFF && data[1] == 0xFE) || (data[0] == 0xFE && data[1] == 0xFF));
			if (data.Length >= 6 && data[0] == 'P' && data[1] == 'K' && data[2] == 3 && data[3] == 4)
			{
				return new DocFormatInfo { DocumentClass = "Archive", DocumentFormat = "ZIP", FormatVersion = data[4] | (data[5] << 8) };
			}
			if (!utf16 && Array.IndexOf(data, (byte)0) >= 0)
			{
				return new DocFormatInfo { DocumentClass = "Binary", DocumentFormat = "Unknown" };
			}
			return new DocFormatInfo { DocumentClass = "Text", DocumentFormat = IsHtml(Decode(data, out _)) ? "HTML" : "Plain text" };
		}

		private byte[] FilterInput()
		{
			string sourceCharSet;
			string text = Decode(m_input, out sourceCharSet);
			if (IsHtml(text))
			{
				text = HtmlToText(text);
			}
			m_charSetInForce = m_targetCharSet ?? sourceCharSet;
			Encoding target = GetEncoding(m_charSetInForce);
			MemoryStream output = new MemoryStream();
			output.Write(target.GetPreamble());
			output.Write(target.GetBytes(text));
			return output.ToArray();
		}

		// Decodes with SourceCharSet; without one, by the byte order mark, else as UTF-8.
		private string Decode(byte[] data, out string charSet)
		{
			charSet = (SourceCharSet == "KVCS_UNKNOWN") ? null : SourceCharSet;
			StreamReader reader = new StreamReader(new MemoryStream(data), charSet == null ? new UTF8Encoding(false) : GetEncoding(charSet), true);
			string text = reader.ReadToEnd();
			charSet = charSet ?? ((reader.CurrentEncoding is UnicodeEncoding) ? "KVCS_UNICODE" : "KVCS_UTF8");
			return text;
		}

		private Encoding GetEncoding(string charSet)
		{
			switch (charSet)
			{
				case "KVCS_UTF8":
					return new UTF8Encoding(false);
				case "KVCS_8859_1":
					return Encoding.Latin1;
				case "KVCS_UNICODE":
					return new UnicodeEncoding((m_flags & UNICODE_MSB_FIRST) != 0, (m_flags & UNICODE_BYTE_ORDER_MARK) != 0);
				default:
					throw new FilterException("Unknown character set: " + charSet, ERROR_CHARSET);
			}
		}

		private static bool IsHtml(string text)
		{
			return Regex.IsMatch(text, @"^\s*<(!DOCTYPE\s+html|html)", RegexOptions.IgnoreCase);
		}

		// Drops comments, scripts, styles and tags, decodes entities, and ends each block element with a line break.
		private static string HtmlToText(string html)
		{
			string text = Regex.Replace(html, @"<!--.*?-->|<(script|style)\b.*?</\1\s*>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
			text = Regex.Replace(text, @"\s+", " ");
			text = Regex.Replace(text, @"<br\b[^>]*>|</(p|div|h[1-6]|li|tr|table|ul|ol|title|blockquote|pre)\s*>", "\n", RegexOptions.IgnoreCase);
			text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", ""));
			return Regex.Replace(text, @" *\n[ \n]*", "\n").TrimStart();
		}

		private static string Attribute(string tag, string name)
		{
			Match value = Regex.Match(tag, @"\s" + name + @"\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>]+))", RegexOptions.IgnoreCase);
			return value.Success ? WebUtility.HtmlDecode(value.Groups[1].Value + value.Groups[2].Value + value.Groups[3].Value) : null;
		}

		// Reads from the stream's position to its end, and goes back there when it can.
		private static byte[] ReadAll(Stream stream)
		{
			long start = stream.CanSeek ? stream.Position : 0;
			MemoryStream copy = new MemoryStream();
			stream.CopyTo(copy);
			if (stream.CanSeek)
			{
				stream.Position = start;
			}
			return copy.ToArray();
		}
	}
}
