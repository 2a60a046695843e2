/*
 * Runs a command-line driver that dispatches on its first argument. The -ft1 to -ft4 switches pass
 * the whole argument array to TestFilter methods, and -ex runs TestExtract. TestExtract reads
 * options into its fields, builds a Filter from them, opens the input document and logs its main
 * information. It then walks each sub file: it extracts it, can dump its metadata to a log, can
 * copy stream output to disk, and recurses into extracted sub files that need extraction.
 * ProcessCommand must run before InitializeFilterClass, which must run before ExtractFile, because
 * each depends on fields the previous one set.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

using Autonomy.API.Filter;

namespace FilterSample
{
	internal class FilterTestDotNet
	{
		[STAThread]
		static void Main(string[] args)
		{
			// With no arguments the same usage summary as the default case is printed and nothing
			// else runs.
			if(args.Length < 1)
			{
				Console.WriteLine("Command For Extractrion:                 FilterTestDotNet -ex [options]  input_filename output_filename");
				Console.WriteLine("Command for FilterFiletoFile:            FilterTestDotNet -ft1 [options]  input_filename output_filename");
				Console.WriteLine("Command for FilterStreamtoFile:          FilterTestDotNet -ft2 [options]  input_filename output_filename");
				Console.WriteLine("Command for FilterFileToStream:          FilterTestDotNet -ft3 [options]  input_filename output_filename");
				Console.WriteLine("Command for FilterStreamToStream:        FilterTestDotNet -ft4 [options]  input_filename output_filename");
			}
			else
			{
				// Only args[0] is matched, and the match is case-sensitive. Each handler receives
				// the full array, so TestExtract.ProcessCommand starts its option scan at index 1
				// to skip the mode switch.
				switch(args[0])
				{
					case "-ft1":
						TestFilter test1 = new TestFilter();
						test1.TestFilterFiletoFile(args);
						break;
					case "-ft2":
						TestFilter test2 = new TestFilter();
						test2.TestFilterStreamtoFile(args);
						break;

					case "-ft3":
						TestFilter test3 = new TestFilter();
						test3.TestFilterFileToStream(args);
						break;

					case "-ft4":
						TestFilter test4 = new TestFilter();
						test4.TestFilterStreamToStream(args);
						break;

					case "-ex":
						TestExtract test5 = new TestExtract();
						test5.Extract(args);
						break;

					default:
						Console.WriteLine("Command For Extraction:                  FilterTestDotNet -ex [options]  input_filename output_filename");
						Console.WriteLine("Command for FilterFiletoFile:            FilterTestDotNet -ft1 [options]  input_filename output_filename");
						Console.WriteLine("Command for FilterStreamtoFile:          FilterTestDotNet -ft2 [options]  input_filename output_filename");
						Console.WriteLine("Command for FilterFileToStream:          FilterTestDotNet -ft3 [options]  input_filename output_filename");
						Console.WriteLine("Command for FilterStreamToStream:        FilterTestDotNet -ft4 [options]  input_filename output_filename");
						break;
				}
			}
		}

	}

	/// <summary>
	/// Holds every parsed option as an instance field, and ExtractFile reads these fields on each
	/// recursive call.
	/// </summary>
	class TestExtract
	{
		/// <summary>
		/// Values stored in m_inputMethod and m_outputMethod; both default to file and are switched
		/// by -is and -os.
		/// </summary>
		public const int IO_METHOD_FILE = 0;
		public const int IO_METHOD_STREAM = 1;
		/// <summary>
		/// Created by InitializeFilterClass, shared by every nested ExtractFile call, and shut down
		/// and cleared in Extract's finally block.
		/// </summary>
		private Filter m_objFilter;
		private uint m_filterFlags;
		private string m_userName;
		private string m_password;
		private string m_userIDFile;
		private bool m_createRootNode;
		private string m_filterDirectory;
		private string m_inFile;
		private string m_outFile;
		private string m_sourceCharSet;
		private string m_outputCharSet;
		/// <summary>
		/// 1 means little-endian, set by -l, and it becomes the bool LittleEndian in each sub file
		/// config.
		/// </summary>
		private int m_isLittleEnd;
		private int m_inputMethod;
		private int m_outputMethod;
		private bool m_outputLogFile;
		private string m_outputFileName;
		/// <summary>
		/// Defaults to the last argument and is overridden by -ed. Sub file names are appended to
		/// it by plain concatenation, so "c:\tmp\" + "a.txt" gives "c:\tmp\a.txt" while "c:\tmp"
		/// would give "c:\tmpa.txt".
		/// </summary>
		private string m_extractDir;
		private bool m_setFilterDirectory;
		private bool m_createDir;
		private bool m_excludeMailHeader;
		private bool m_getFormattedBody;
		private bool m_allmeta;
		private FileStream m_logFile;
		private BinaryWriter m_logStreamWriter;
		/// <summary>
		/// Flags start non-zero, so InitializeFilterClass takes the charset-and-flags constructor
		/// by default, and -ip later replaces the whole flag value rather than adding a bit.
		/// </summary>
		public TestExtract()
		{
			m_objFilter = null;
			m_filterDirectory = null;
			m_inFile = null;
			m_outFile = null;
			m_filterFlags = 0x10000000;
			m_inputMethod = IO_METHOD_FILE;
			m_outputMethod = IO_METHOD_FILE;
			m_sourceCharSet = null;
			m_outputCharSet = null;
			m_isLittleEnd = 0;
			m_extractDir = null;
			m_userName = null;
			m_password = null;
			m_userIDFile = null;
			m_createRootNode = false;
			m_createDir = true;
			m_excludeMailHeader = false;
			m_getFormattedBody = false;
			m_outputLogFile = false;
			m_outputFileName = null;
			m_allmeta = false;
			m_logFile = null;
			m_logStreamWriter = null;
			m_setFilterDirectory = false;

		}


		public void Extract(string[] args)
		{

			try
			{
				// A false result means usage or an invalid-option message was already printed; no
				// filter is created, but the finally block still prints the completion line.
				bool bRet = ProcessCommand(args);
				if(bRet == false)
				{
					return;
				}
				InitializeFilterClass();


				Console.WriteLine("*** extracting file  ***");
				Console.WriteLine("Input File - "+m_inFile);
				Console.WriteLine("Output File - "+m_outFile);
				// The log opens only when -lg supplied a name. Otherwise m_logStreamWriter stays
				// null, and every log write in ExtractFile checks for that.
				if(m_outputLogFile == true && m_outputFileName != null)
				{
					m_logFile = new FileStream(m_outputFileName, FileMode.Create, FileAccess.Write);
					m_logStreamWriter = new BinaryWriter(m_logFile);
				}

				ExtractFile(m_inFile);
				
				if(m_outputLogFile == true && m_outputFileName != null)
				{
					m_logStreamWriter.Close();
					m_logFile.Close();
				}
			}


			catch(FilterException e)
			{
				Console.Write(e.Message);
			}
			catch(Exception e)
			{
				Console.Write(e.Message);
			}

			finally
			{

				// Runs on success and on any caught exception, so the filter is shut down exactly
				// once per Extract call, and clearing the field stops a second shutdown.
				if(m_objFilter != null)
				{
					m_objFilter.ShutdownFilter();
					m_objFilter = null;
				}

				Console.WriteLine("Extraction is done!");
			}
		}

		private void InitializeFilterClass()
		{

			// With default options m_outputCharSet is null, which is not equal to "KVCS_UNKNOWN",
			// so the charset-and-flags constructor is used.
			if( m_outputCharSet != "KVCS_UNKNOWN" || m_filterFlags != 0)
			{
				m_objFilter = new Filter(m_outputCharSet, m_filterFlags);
			}
			else
			{
				m_objFilter = new Filter();
			}

			// The filter's working directory is changed only when -dr was given, even if that
			// value is null.
			if(m_setFilterDirectory == true)
			{
				m_objFilter.FilterDirectory = m_filterDirectory;
			}
		}

		/// <summary>
		/// Opens one document handle, logs its main information, processes each sub file, and
		/// closes the handle. Recursive calls open nested handles while the parent's handle stays
		/// open.
		/// </summary>
		private void ExtractFile(string inputFile)
		{
			Int64 handle = 0;
			int    i;
			ExtractOpenDocConfig  oConfig = new ExtractOpenDocConfig();

			oConfig.UserName = m_userName;
			oConfig.Password = m_password;
			oConfig.UserIDFile = m_userIDFile;
			oConfig.CreateRootNode = m_createRootNode;
			oConfig.ExtractDirectory = m_extractDir;

			// With -is the document is opened from a FileStream on the same path instead of by
			// name.
			if(m_inputMethod == IO_METHOD_FILE)
			{
				handle = m_objFilter.ExtractOpenDocumentEx(inputFile, oConfig);
			}
			else
			{
				FileStream fs = new FileStream(inputFile, FileMode.Open);
				handle = m_objFilter.ExtractOpenDocumentEx(fs, oConfig);
			}
			
			
			// When no main information comes back, a note is logged, the handle is closed, and the
			// sub file loop is skipped.
			ExtractMainFileInfo objMainInfo = m_objFilter.ExtractGetMainFileInfo(handle);

			Encoding enc = Encoding.UTF8;
			byte[] buffer = enc.GetBytes("extGetMainFileInfo returns");

			if(objMainInfo == null)
			{
				buffer = enc.GetBytes("extGetMainFileInfo returns null");
				if(m_logStreamWriter != null)
				{
					m_logStreamWriter.Write(buffer, 0, buffer.Length);
				}
				m_objFilter.ExtractCloseDocument(handle);
				return;
			}

			// The count is cast to int for the loop bound.
			int numSubFiles = (int)objMainInfo.NumSubFiles;
			if(m_logStreamWriter != null)
			{
				buffer = enc.GetBytes("\n\n\nInformation on main "+inputFile+" >>>\n");
				m_logStreamWriter.Write(buffer, 0, buffer.Length);

				buffer = enc.GetBytes("number of sub files: "+numSubFiles+"\n");
				m_logStreamWriter.Write(buffer, 0, buffer.Length);

				buffer = enc.GetBytes("charset       : "+objMainInfo.Charset+"\n");
				m_logStreamWriter.Write(buffer, 0, buffer.Length);

				buffer = enc.GetBytes("doc class     : "+objMainInfo.DocFormatInfo.DocumentClass+"\n");
				m_logStreamWriter.Write(buffer, 0, buffer.Length);

				buffer = enc.GetBytes("doc format    : "+objMainInfo.DocFormatInfo.DocumentFormat+"\n");
				m_logStreamWriter.Write(buffer, 0, buffer.Length);

				buffer = enc.GetBytes("doc version   : "+objMainInfo.DocFormatInfo.FormatVersion+"\n");
				m_logStreamWriter.Write(buffer, 0, buffer.Length);
			}

			// With -m the metadata configuration is applied once per document, before any sub file
			// metadata is read.
			if(m_allmeta == true)
			{
				ExtractSubFileMetaConfig objMetaConfig = new ExtractSubFileMetaConfig();

				m_objFilter.SetMetaConfig();
			}

			// Sub files are addressed by index from 0 to numSubFiles-1. A FilterException for one
			// index is caught below, logged, and the loop moves on to the next index.
			for (i = 0; i < numSubFiles; i++)
			{
				try
				{
					ExtractSubFileInfo objSubInfo = m_objFilter.ExtractGetSubFileInfo(handle, i);
					
					buffer = enc.GetBytes("\nExtract sub file  : "+objSubInfo.SubFileName+"\n");
					if(m_logStreamWriter != null)
					{
						m_logStreamWriter.Write(buffer, 0, buffer.Length);
					}

					// External sub files are only named in the log; they are not extracted, their
					// metadata is not read, and they are not recursed into.
					if(objSubInfo.External == true)
						continue;

					// Stays null for folders, which also stops the recursion step further down.
					ExtractSubFileExtractInfo objSubExtract = null;
					ExtractSubFileExtractConfig objBaseExtractConfig = new ExtractSubFileExtractConfig();
					
					objBaseExtractConfig.FilePath = objSubInfo.SubFileName;
					objBaseExtractConfig.ExtractDirectory = m_extractDir;
					objBaseExtractConfig.CreateDirectory = m_createDir;
					// Existing files at the target path are overwritten.
					objBaseExtractConfig.OverWrite = true;
					objBaseExtractConfig.ExcludeMailHeader = m_excludeMailHeader;
					objBaseExtractConfig.GetFormattedBody = m_getFormattedBody;
					objBaseExtractConfig.SourceCharset = m_sourceCharSet;
					objBaseExtractConfig.TargetCharset = m_outputCharSet;
					objBaseExtractConfig.LittleEndian = (m_isLittleEnd == 1)? true:false;

					// The memory stream becomes the extraction target only with -os; otherwise
					// extraction writes files itself.
					MemoryStream objStreamOutput = new MemoryStream();
					if(m_outputMethod == IO_METHOD_STREAM)
					{
						objBaseExtractConfig.OutputIsStream = true;	
						objBaseExtractConfig.OutputStream = objStreamOutput;
					}


					// Folders are not extracted, but their metadata can still be read below.
					if(objSubInfo.Folder == false)
					{
						objSubExtract = m_objFilter.ExtractSubFile(handle, i, objBaseExtractConfig);
					}

					//test the metadata part
					int[] idSet = null;
					string[] nameSet = null;


					ExtractSubFileMetadata objMetadata = null;

					// The overload follows which selector is non-null; with both null, all
					// metadata for the sub file is requested.
					if(m_allmeta == true)
					{
						if((idSet == null) && (nameSet == null))
							objMetadata = m_objFilter.ExtractGetSubFileMetadata(handle, i);
						else if(idSet != null)
							objMetadata = m_objFilter.ExtractGetSubFileMetadata(handle, i, idSet);
						else
							objMetadata = m_objFilter.ExtractGetSubFileMetadata(handle, i, nameSet);
					}

					if(objMetadata != null && m_logStreamWriter != null)
					{
						List<MetadataInfo> objMeta = objMetadata.MetadataInfo;
						buffer = enc.GetBytes("\nMetadata of "+objSubInfo.SubFileName+">>>\n");
						m_logStreamWriter.Write(buffer, 0, buffer.Length);
						byte[] buffer2 = enc.GetBytes("\n");
						// Entries with neither Data nor DataString are skipped. A DataID of 26 is
						// written as "META ID: 0x1a". The extra newline after the ID is written
						// only when no name line follows, because the name line brings its own
						// line breaks.
						foreach(MetadataInfo entry in objMeta)
						{
							if(entry.Data != null || entry.DataString != null)
							{
								if(entry.DataID > 0)
								{
									string sID = entry.DataID.ToString("x");
									buffer = enc.GetBytes("\nMETA ID: 0x"+sID);
									m_logStreamWriter.Write(buffer, 0, buffer.Length);
									
									if(entry.DataName == null)
										m_logStreamWriter.Write(buffer2, 0, buffer2.Length);
								}

								if(entry.DataName != null)
								{
									buffer = enc.GetBytes("\nMETA Name: "+entry.DataName+"\n");
									m_logStreamWriter.Write(buffer, 0, buffer.Length);
								}
								

								// Unicode values are written as UTF-16 little-endian bytes, date
								// and Int4 values as UTF-8 text from DataString, and every other
								// type as the raw Data bytes.
								if(entry.DataType == "KVMetadata_Unicode")
								{
									Encoding enc2 = Encoding.Unicode;
									buffer = enc2.GetBytes(entry.DataString);
								}
								else if(entry.DataType == "KVMetadata_DateTime" || entry.DataType == "KVMetadata_Int4")
								{
									buffer = enc.GetBytes(entry.DataString);
								}
								else
								{
									buffer = entry.Data;
								}
								
								// An empty byte result falls back to the UTF-8 text of DataString.
								if(buffer.Length > 0)
								{
									m_logStreamWriter.Write(buffer, 0, buffer.Length);
								}
								else
								{
									buffer = enc.GetBytes(entry.DataString);
									m_logStreamWriter.Write(buffer, 0, buffer.Length);
								}
							}
						}


					}

					// The buffered output is copied to disk only when output is a stream and the
					// 0x80000000 flag bit set by -ip is present.
					if(m_outputMethod == IO_METHOD_STREAM && (m_filterFlags & 0x80000000) == 0x80000000)
					{
						// The stream is rewound first, because extraction left its position at the
						// end and a read from there would return no bytes.
						objBaseExtractConfig.OutputStream.Seek(0, SeekOrigin.Begin);
						//Get the output for one file
						byte[] result = new byte[objBaseExtractConfig.OutputStream.Length];
						objBaseExtractConfig.OutputStream.Read(result, 0, (int)objBaseExtractConfig.OutputStream.Length);

						// Keeps the text after the last "/", so "mail/att/a.txt" gives "a.txt".
						// Path.GetFileName then also removes any backslash-separated folders, and
						// it strips a leading "/", which the pos2 > 0 test leaves in place.
						int pos2 = objSubInfo.SubFileName.LastIndexOf("/");
						string outFileName;
						if(pos2 > 0 && pos2 < objSubInfo.SubFileName.Length)
							outFileName = objSubInfo.SubFileName.Substring(pos2+1);
						else
							outFileName = objSubInfo.SubFileName;
						outFileName = Path.GetFileName(outFileName);

						FileStream outputStream = new FileStream(m_extractDir+outFileName, FileMode.OpenOrCreate, FileAccess.Write);
						BinaryWriter BWriter = new BinaryWriter(outputStream);
						BWriter.Write(result, 0, (int)objBaseExtractConfig.OutputStream.Length);
						BWriter.Flush();
						BWriter.Close();
						outputStream.Close();
						objBaseExtractConfig.OutputStream.Close();
					}


					//process all extracted sub files recursively
					//extracted sub file may contain embedded compound documents
					string path=null;
					string subname = null;
					// A full FilePath is preferred; otherwise the bare FileName is joined to the
					// extract directory.
					if(objSubExtract != null)
					{
						if(objSubExtract.FilePath != null)
						{
							path = objSubExtract.FilePath;
						}
						else if(objSubExtract.FileName != null)
						{
							subname = objSubExtract.FileName;
							path = m_extractDir + subname;
						}
	
					}
				
					
					// Recursion happens only for file input, so nested documents are not reopened
					// under -is. The recursive call shares the same filter, options and log
					// writer.
					if(path != null && objSubExtract.NeedsExtraction == true)
					{
						if(m_inputMethod != IO_METHOD_STREAM)
						{
							ExtractFile(path);
						}
					}

				}
				catch(FilterException e)
				{
					buffer = enc.GetBytes(e.Message);
					if(m_logStreamWriter != null)
					{
						m_logStreamWriter.Write(buffer, 0, buffer.Length);
					}
					Console.WriteLine(e.Message+"\n"+e.ErrorCode);
					//continue to extract the next file
				}
			}

			// Closes this level's handle after all sub files. The early return for missing main
			// information closes it separately.
			m_objFilter.ExtractCloseDocument(handle);
			return;
		}


		/// <summary>
		/// The last two arguments are the input and the output, and the output also serves as the
		/// default extract directory. Options lie between index 1 and Length-3, and the match
		/// ignores case. Value options consume the following argument; for example, "-ex -ed
		/// d:\out\ in.zip c:\tmp\" sets m_extractDir to "d:\out\". The first unknown option prints
		/// a message, ends the loop and returns false.
		/// </summary>
		private bool ProcessCommand(string[] args)
		{
			bool result = true;

			// Three arguments is the minimum: mode, input and output.
			if(args.Length < 3)
			{
				printUsage();
				result = false;
				return result;
			}

			m_outFile = args[args.Length-1];
			m_inFile = args[args.Length-2];
			m_extractDir = args[args.Length-1];

			for(int i=1; i < args.Length-2 && result == true; i++)
			{

				if(args[i].ToLower() == "-ed")	//extract dir
				{
					i++;
					m_extractDir = args[i];
					continue;
				}

				if(args[i].ToLower() == "-sc")	//source charset
				{
					i++;
					m_sourceCharSet = args[i];
					continue;
				}

				if(args[i].ToLower() == "-tc")	//target charset
				{
					i++;
					m_outputCharSet = args[i];
					continue;
				}

				if(args[i].ToLower() == "-l")	//little-endian
				{
					m_isLittleEnd = 1;
					continue;
				}

				if(args[i].ToLower() == "-is")	//input as stream
				{
					m_inputMethod = IO_METHOD_STREAM;
					continue;
				}

				if(args[i].ToLower() == "-os")	//output as stream
				{
					m_outputMethod = IO_METHOD_STREAM;
					continue;
				}

				if(args[i].ToLower() == "-u")	//user name
				{
					i++;
					m_userName = args[i];
					continue;
				}

				if(args[i].ToLower() == "-p")	//password
				{
					i++;
					m_password = args[i];
					continue;
				}

				if(args[i].ToLower() == "-id")	//user ID file
				{
					i++;
					m_userIDFile = args[i];
					continue;
				}

				if(args[i].ToLower() == "-cr")	//create root node
				{
					m_createRootNode = true;
					continue;
				}

				if(args[i].ToLower() == "-c")	//create directory
				{
					m_createDir = true;
					continue;
				}

				if(args[i].ToLower() == "-nd")	//do not create directory
				{
					m_createDir = false;
					continue;
				}

				if(args[i].ToLower() == "-nh")	//eclude mail header
				{
					m_excludeMailHeader = true;
					continue;
				}

				if(args[i].ToLower() == "-f")	//get formatted body
				{
					m_getFormattedBody = true;
					continue;
				}

				if(args[i].ToLower() == "-lg")	//log file
				{
					m_outputLogFile = true;
					i++;
					m_outputFileName = args[i];
					continue;
				}

				if(args[i].ToLower() == "-dr")	//filter directory
				{
					m_setFilterDirectory = true;
					i++;
					m_filterDirectory = args[i];
					continue;
				}

				if(args[i].ToLower() == "-m")	//all metadata
				{
					m_allmeta = true;
					continue;
				}

				if(args[i].ToLower() == "-ip")	//enable in process
				{
					m_filterFlags = 0x80000000;
					continue;
				}

				Console.WriteLine("Invalid command line option!");
				result = false;
			}
			
			return result;
		}

		/// <summary>
		/// Describes only the -ex options; -c, which ProcessCommand accepts and which keeps
		/// directory creation on, is not listed.
		/// </summary>
		private void printUsage()
		{
			Console.WriteLine("\nUsage of ExtractFilter:");
			Console.WriteLine("FilterTestDotNet.exe -ex [options] inputFile outputDirectory");
			Console.WriteLine("An Example would be something like this:");
			Console.WriteLine("FilterTestDotNet -ex   \"C:\\tmp\\eudora.zip\" c:\\tmp\\");
			Console.WriteLine("Or with options:");
			Console.WriteLine("FilterTestDotNet -ex -ip \"C:\\tmp\\eudora.zip\" c:\\tmp\\");

			Console.WriteLine("Possible options are:");
			Console.WriteLine("\nGeneral options >>>");
			Console.WriteLine("-ed         : specify a suggested directory where sub files should be extracted");
			Console.WriteLine("-sc         : specify the source charset");
			Console.WriteLine("-tc         : specify the output charset");
			Console.WriteLine("-l          : byte order is little endian");
			Console.WriteLine("-is         : input as stream. Default is file.");
			Console.WriteLine("-os         : output as stream. Default is file.");
			Console.WriteLine("-ip         : enable in-process. Default is out-of-process.");
			Console.WriteLine("-dr         : specify filter working directory.");
			
			Console.WriteLine("\nExtract method - Open document config options >>>");
			Console.WriteLine("-u          : specify a user name");
			Console.WriteLine("-p          : specify a password");
			Console.WriteLine("-id         : specify a user ID file");
			Console.WriteLine("-cr         : create an artificial root");

			Console.WriteLine("\nExtract method - Sub file extraction config options >>>");
			Console.WriteLine("-nd         : do not create the sub file directory structure");
			Console.WriteLine("-nh         : exclude mail header in output");
			Console.WriteLine("-f          : get formatted mail message body text in output");

			Console.WriteLine("\nExtract method - Sub file metadata extraction config options >>>");
			Console.WriteLine("-m          : specify the metadata output");
			Console.WriteLine("-lg logFileName    : output information to log file logFileName");
			Console.WriteLine("\n");

		}
	}
}
