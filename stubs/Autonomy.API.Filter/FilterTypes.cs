// Stand-in for the Autonomy KeyView Filter .NET API (not the maker's code): the value
// types that FilterTestDotNet hands to and reads from Filter, written from its calls.
using System;
using System.Collections.Generic;
using System.IO;

namespace Autonomy.API.Filter
{
	public class FilterException : Exception
	{
		public FilterException(string message, int errorCode) : base(message)
		{
			ErrorCode = errorCode;
		}

		public int ErrorCode { get; private set; }
	}

	public enum LogicalOrderType
	{
		LeftToRight = 1,
		RightToLeft = 2,
		Auto = 3
	}

	public class ConfigOption
	{
		public int ConfigOptionType { get; set; }
		public int ConfigOptionValue { get; set; }
		public string ConfigOptionData { get; set; }
	}

	public class DocFormatInfo
	{
		public string DocumentClass { get; set; }
		public string DocumentFormat { get; set; }
		public int FormatVersion { get; set; }
		public bool AppleDoubleEncoded { get; set; }
		public bool AppleSingleEncoded { get; set; }
		public bool Encrypted { get; set; }
		public bool MacBinaryEncoded { get; set; }
		public bool WangGDLencoded { get; set; }
	}

	public class SummaryInfoElement
	{
		public string ElementName { get; set; }
		public string Data { get; set; }
	}

	public class ExtractOpenDocConfig
	{
		public string UserName { get; set; }
		public string Password { get; set; }
		public string UserIDFile { get; set; }
		public bool CreateRootNode { get; set; }
		public string ExtractDirectory { get; set; }
	}

	public class ExtractMainFileInfo
	{
		public int NumSubFiles { get; set; }
		public string Charset { get; set; }
		public DocFormatInfo DocFormatInfo { get; set; }
	}

	public class ExtractSubFileMetaConfig
	{
	}

	public class ExtractSubFileInfo
	{
		public string SubFileName { get; set; }
		public bool Folder { get; set; }
		public bool External { get; set; }
	}

	public class ExtractSubFileExtractConfig
	{
		public string FilePath { get; set; }
		public string ExtractDirectory { get; set; }
		public bool CreateDirectory { get; set; }
		public bool OverWrite { get; set; }
		public bool ExcludeMailHeader { get; set; }
		public bool GetFormattedBody { get; set; }
		public string SourceCharset { get; set; }
		public string TargetCharset { get; set; }
		public bool LittleEndian { get; set; }
		public bool OutputIsStream { get; set; }
		public Stream OutputStream { get; set; }
	}

	public class ExtractSubFileExtractInfo
	{
		public string FilePath { get; set; }
		public string FileName { get; set; }
		public bool NeedsExtraction { get; set; }
	}

	public class ExtractSubFileMetadata
	{
		public List<MetadataInfo> MetadataInfo { get; set; }
	}

	public class MetadataInfo
	{
		public int DataID { get; set; }
		public string DataName { get; set; }
		public string DataType { get; set; }
		public string DataString { get; set; }
		public byte[] Data { get; set; }
	}
}
