/*
 * Runs four command-line demonstrations of the Autonomy filter API. Each one converts an input
 * document to an output file, using a different pairing of file path and stream for input and
 * output. Each entry point first parses its arguments into the private m_ fields, which are the
 * shared state between the parsers and the filtering code. One parser serves the file-to-file mode
 * and a smaller one serves the three stream modes. The entry point then builds a Filter from the
 * target charset and flag bits, applies settings, checks CanFilter before FilterTo, and optionally
 * prints format information and writes summary metadata to a file. Every entry point catches
 * exceptions, prints only their message, and calls ShutdownFilter in its finally block once a
 * Filter exists.
 */
using System;
using Autonomy;
using Autonomy.API.Filter;

namespace FilterSample
{
	/// <summary>
	/// This class demonstrates how to use Filter.
	/// </summary>
	class TestFilter
	{
		/// <summary>
		/// Filters the file named by the second-to-last argument into the file named by the last,
		/// using the full ft1 option set. Steps run in a fixed order: constructor choice, config
		/// options, working directory, source charset, input source, then the per-document
		/// properties, and only then CanFilter and FilterTo. The fields it reads are never reset,
		/// so a second call on the same instance keeps options set by the first.
		/// </summary>
		public void TestFilterFiletoFile(string[] args)
		{
            // Declared outside the try so the finally block can reach it; it stays null if parsing
            // fails or throws, and then no shutdown is attempted.
            Autonomy.API.Filter.Filter objFilter = null;
			try
			{
				// A false result means usage was already printed. A malformed -fto value makes
				// UInt32.Parse throw inside this call, which lands in the general catch below.
				if (!this.ProcessFT1Command(args))
					return;
				Console.WriteLine("*** filtering file to file ***");
				Console.WriteLine("Input File - " + m_inFile);
				Console.WriteLine("Output File - " + m_outFile);

                // With the defaults (null target charset, flags 0x10000000) the first test is
                // already true, so the two-argument constructor runs and receives a null charset.
                // The parameterless constructor is chosen only when -tc KVCS_UNKNOWN was given and
                // the flags are zero.
                if (m_targetCharSet != "KVCS_UNKNOWN" || m_filterFlags != 0)
                {
                    objFilter = new Autonomy.API.Filter.Filter(m_targetCharSet, m_filterFlags);
                }
                else
                {
                    objFilter = new Autonomy.API.Filter.Filter();
                    
                }

				// Filter Setting Setup
				SetupConfigOption(objFilter);

				// Set only by -dr, which also stores the directory path.
				if (m_setFilterDirectory)
				{
					objFilter.FilterDirectory = m_filterDirectory;
				}
				
				//Set source character set if specified
				objFilter.SourceCharSet = m_sourceCharSet;


				//Set input
				objFilter.SetInputSource(m_inFile);

				// enable Include revision marks
				if (m_includeRevisionMarks)
				{
					// From here on each setting is applied only when its option was given, so the
					// filter keeps its own default otherwise; a zero timeout or zero logical order
					// counts as not given.
					objFilter.IncludeRevisionMark();
				}
				if (m_NoEmbeddedObject)
				{
					objFilter.NoEmbeddedObject = true;
				}
				if (m_PDFLogicalOrder != 0)
				{
					// The integer passes through a cast: -pdfltr stores 1, -pdfrtl 2 and -pdfauto
					// 3, and those are the LogicalOrderType values handed on.
					objFilter.PDFLogicalOrder = (LogicalOrderType)m_PDFLogicalOrder;
				}
				if (m_SkipEmbeddedFont)
				{
					objFilter.SkipEmbeddedFont = true;
				}
				if (m_filterTimeout != 0)
				{
					objFilter.TimeOut = m_filterTimeout;
				}
				if (m_showHiddenText)
				{
					objFilter.ShowHiddenText = true;
				}
				//filter the document
				if (objFilter.CanFilter())
				{
					// Reached only when CanFilter accepts the input; otherwise a message is
					// printed and execution still continues to the info output below.
					objFilter.FilterTo(m_outFile);
				}
				else
				{
					Console.WriteLine("FilterFileToFile can NOT filter the input file " + m_inFile);
				}
				// Printed whether or not filtering ran, reading back whatever charset the filter
				// reports.
				Console.WriteLine("Target Char Set: " + objFilter.TargetCharSet);
				if (m_getDocInfo)
				{
					OutputDocFormatInfo(objFilter);
				}
				
				if (m_getSummaryInfo) 
				{
					OutputSummaryInfo(objFilter);
				}
			}
			catch(FilterException fe)
			{
                // Both handlers write only the message with Console.Write, so no line break
                // follows and no stack trace is shown.
                Console.Write(fe.Message);
			}
			catch(Exception ex)
			{
				Console.Write(ex.Message);
			}
			finally
			{
				if(objFilter != null)
				{
					// Runs on every exit path once a filter object exists, including exceptions
					// thrown by FilterTo.
					objFilter.ShutdownFilter();
				}
			}

		}

        /// <summary>
        /// Same flow as the file-to-file mode, but hands the filter an open FileStream instead of a
        /// path. It uses the smaller ProcessCommand parser, so charset, directory, config and
        /// property options are not accepted. On a fresh instance the filter therefore gets only
        /// the constructor arguments.
        /// </summary>
        public void TestFilterStreamtoFile(string[] args)
        {
            Autonomy.API.Filter.Filter objFilter = null; 
            try
            {
                if (!this.ProcessCommand(args))
                    return;
                Console.WriteLine("*** filtering stream to file ***");
                Console.WriteLine("Input File - " + m_inFile);
                Console.WriteLine("Output File - " + m_outFile);
                if (m_targetCharSet != "KVCS_UNKNOWN" || m_filterFlags != 0)
                {
                    objFilter = new Autonomy.API.Filter.Filter(m_targetCharSet, m_filterFlags);
                }
                else
                {
                    objFilter = new Autonomy.API.Filter.Filter();

                }

                // Create and read inStream
                System.IO.FileStream inStream = new System.IO.FileStream(m_inFile, System.IO.FileMode.Open, System.IO.FileAccess.Read);

                //Set input
                objFilter.SetInputSource(inStream);

                //filter the document
                if (objFilter.CanFilter())
                {
                    // The output still goes to a path; only the input side is a stream.
                    objFilter.FilterTo(m_outFile);
                }
                else
                {
                    Console.WriteLine("TestFilterStreamtoFile can NOT filter the input stream. ");
                }
                if (m_getDocInfo)
                {
                    OutputDocFormatInfo(objFilter);
                }

                if (m_getSummaryInfo)
                {
                    OutputSummaryInfo(objFilter);
                }
            }
            catch (FilterException fe)
            {
                Console.Write(fe.Message);
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
            finally
            {
                if (objFilter != null)
                {
                    objFilter.ShutdownFilter();
                }
            }

        }

        /// <summary>
        /// Filters from a path into an in-memory stream, then copies that stream's bytes to the
        /// output file.
        /// </summary>
        public void TestFilterFileToStream(string[] args)
        {
            byte[] data;
			Autonomy.API.Filter.Filter objFilter = null;
            
            try
            {
                if (!this.ProcessCommand(args))
                    return;
                Console.WriteLine("*** filtering file to stream ***");
                Console.WriteLine("Input File - " + m_inFile);
                Console.WriteLine("Output File - " + m_outFile);
                // Construction is delegated, so the same charset and flags rule applies, plus the
                // -dr directory. With the ft2 parser, m_setFilterDirectory stays false on a fresh
                // instance.
                objFilter = InitialFilterClass();
                
                //Set input
                objFilter.SetInputSource(m_inFile);
                //filter the document
                if (objFilter.CanFilter())
                {
                    // The whole filtered output is held in memory before anything is written to
                    // disk, so memory use grows with output size.
                    System.IO.MemoryStream outStream = new System.IO.MemoryStream();
                    // Call FilterTo to filter the document to a stream
                    objFilter.FilterTo(outStream);

                    // Rewind the MemoryStream to read it.
                    outStream.Seek(0, System.IO.SeekOrigin.Begin);

                    // Read the contents of the MemoryStream into a byte array.
                    data = new byte[outStream.Length];
                    // Position was rewound to 0 just above. A MemoryStream read returns all
                    // remaining bytes up to the count, so one call fills the array: 1,024 output
                    // bytes give a 1,024-byte array filled in a single read.
                    outStream.Read(data, 0, data.Length);

                    // write it to the output file
                    System.IO.FileStream fs = new System.IO.FileStream(m_outFile, System.IO.FileMode.Create, System.IO.FileAccess.Write);
                    // FileMode.Create truncates any existing output file. The writer is flushed
                    // and closed before the underlying FileStream is closed.
                    System.IO.BinaryWriter bw = new System.IO.BinaryWriter(fs);
                    bw.Write(data, 0, data.Length);
                    bw.Flush();
                    bw.Close();
                    fs.Close();

                    // Convert the contents of the byte array to a string.
                    String strContent = System.Text.Encoding.ASCII.GetString(data);

                    // Close the MemoryStream.
                    outStream.Close();
                }
                else
                {
                    Console.WriteLine("TestFilterFileToStream can NOT filter the input file " + m_inFile);
                }

                if (m_getDocInfo)
                {
                    OutputDocFormatInfo(objFilter);
                }

                if (m_getSummaryInfo)
                {
                    OutputSummaryInfo(objFilter);
                }
            }
            catch (FilterException fe)
            {
                Console.Write(fe.Message);
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
            finally
            {
                if (objFilter != null)
                {
                    objFilter.ShutdownFilter();
                }
            }


        }

        /// <summary>
        /// Opens the input as a FileStream and collects the output in a MemoryStream before copying
        /// it to the output file. It asks CanFilter with the stream itself, rather than the
        /// parameterless form used by the other modes.
        /// </summary>
        public void TestFilterStreamToStream(string[] args)
        {
            byte[] data;
            Autonomy.API.Filter.Filter objFilter = null;

            try
            {
                if (!this.ProcessCommand(args))
                    return;
                Console.WriteLine("*** filtering stream to stream ***");
                Console.WriteLine("Input File - " + m_inFile);
                Console.WriteLine("Output File - " + m_outFile);
                if (m_targetCharSet != "KVCS_UNKNOWN" || m_filterFlags != 0)
                {
                    objFilter = new Autonomy.API.Filter.Filter(m_targetCharSet, m_filterFlags);
                }
                else
                {
                    objFilter = new Autonomy.API.Filter.Filter();

                }
                // Create and read inStream
                System.IO.FileStream inStream = new System.IO.FileStream(m_inFile, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                // Created before the capability check, so it exists even when filtering is
                // skipped.
                System.IO.MemoryStream outStream = new System.IO.MemoryStream();

                //Set input
                objFilter.SetInputSource(inStream);
                //filter the document
                if (objFilter.CanFilter(inStream))
                {
                    // Call FilterTo to filter the document to a stream
                    objFilter.FilterTo(outStream);

                    // Rewind the MemoryStream to read it.
                    outStream.Seek(0, System.IO.SeekOrigin.Begin);

                    // Read the contents of the MemoryStream into a byte array.
                    data = new byte[outStream.Length];
                    outStream.Read(data, 0, data.Length);

                    // write it to the output file
                    System.IO.FileStream fs = new System.IO.FileStream(m_outFile, System.IO.FileMode.Create, System.IO.FileAccess.Write);
                    System.IO.BinaryWriter bw = new System.IO.BinaryWriter(fs);
                    bw.Write(data, 0, data.Length);
                    bw.Flush();
                    bw.Close();
                    fs.Close();

                    // Convert the contents of the byte array to a string.
                    String strContent = System.Text.Encoding.ASCII.GetString(data);

                    // Close the MemoryStream.
                    outStream.Close();
                }
                else
                {
                    Console.WriteLine("TestFilterStreamToStream can NOT filter the input stream. ");
                }

                // Closed after filtering and before the info output, which reads from the filter
                // object rather than the stream.
                inStream.Close();

                if (m_getDocInfo)
                {
                    OutputDocFormatInfo(objFilter);
                }

                if (m_getSummaryInfo)
                {
                    OutputSummaryInfo(objFilter);
                }
            }
            catch (FilterException fe)
            {
                Console.Write(fe.Message);
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
            finally
            {
                if (objFilter != null)
                {
                    objFilter.ShutdownFilter();
                }
            }

        }

        /// <summary>
        /// Applies the same constructor choice as the entry points, then sets FilterDirectory when
        /// -dr was given; only the file-to-stream mode uses it.
        /// </summary>
        private Autonomy.API.Filter.Filter InitialFilterClass()
        {
            Autonomy.API.Filter.Filter objFilter = null;
            if (m_targetCharSet != "KVCS_UNKNOWN" || m_filterFlags != 0)
            {
                objFilter = new Autonomy.API.Filter.Filter(m_targetCharSet, m_filterFlags);
            }
            else
            {
                objFilter = new Autonomy.API.Filter.Filter();

            }
            if (m_setFilterDirectory)
            {
                objFilter.FilterDirectory = m_filterDirectory;
            }

            return objFilter;
        }
		/// <summary>
		/// Passes up to three ConfigOption objects to the filter, one per configured value. Each is
		/// identified by its ConfigOptionType code (0, 2 or 3), with the path in ConfigOptionData
		/// and a ConfigOptionValue of 0. A null field skips its option.
		/// </summary>
		private void SetupConfigOption(Autonomy.API.Filter.Filter objFilter)
		{
			if (m_OOPSrcFile != null)
			{
				ConfigOption objOption = new ConfigOption();
				objOption.ConfigOptionData = m_OOPSrcFile;
                objOption.ConfigOptionType = 0;
				objOption.ConfigOptionValue = 0;
				objFilter.SetConfigOption(objOption);
			}

			if (m_tempDir != null)
			{
				ConfigOption objOption = new ConfigOption();
				objOption.ConfigOptionData = m_tempDir;
                objOption.ConfigOptionType = 2;
				objOption.ConfigOptionValue = 0;
				objFilter.SetConfigOption(objOption);
			}

			// Unlike the other two, the XML configuration file is also checked for existence, so a
			// missing file is ignored instead of being passed on.
			if ((m_xmlConfigFile != null) && System.IO.File.Exists(m_xmlConfigFile))
			{
				ConfigOption objOption = new ConfigOption();
				objOption.ConfigOptionData = m_xmlConfigFile;
                objOption.ConfigOptionType = 3;
				objOption.ConfigOptionValue = 0;
				objFilter.SetConfigOption(objOption);
			}
		}

		/// <summary>
		/// Prints class, format and version, then one line for each encoding or encryption flag
		/// that is set. The Other attributes heading appears even when no flag is set, and nothing
		/// is printed if the filter returns no format info.
		/// </summary>
		private void OutputDocFormatInfo(Autonomy.API.Filter.Filter objFilter)
		{
			DocFormatInfo objDocInfo = objFilter.GetDocFormatInfo();
			if (objDocInfo != null)
			{
				Console.WriteLine("\nDocument format information: \n");
				Console.WriteLine("Document class:  " + objDocInfo.DocumentClass);
				Console.WriteLine("Document format: " + objDocInfo.DocumentFormat);
				Console.WriteLine("Format version:  " + objDocInfo.FormatVersion);
				Console.WriteLine("Other attributes:");
				if(objDocInfo.AppleDoubleEncoded)
				{
					Console.WriteLine("Apple double encoded.");
				}
				
				if(objDocInfo.AppleSingleEncoded)
				{
					Console.WriteLine("Apple single encoded.");
				}
				
				if(objDocInfo.Encrypted)
				{
					Console.WriteLine("Encrypted.");
				}

				if(objDocInfo.MacBinaryEncoded)
				{
					Console.WriteLine("Mac binary encoded.");
				}
				if(objDocInfo.WangGDLencoded)
				{
				    Console.WriteLine("Wang GDL encoded.");
				}

                objDocInfo = null;
			}
		}

		/// <summary>
		/// Echoes each metadata element to the console and writes it to the summary file named by
		/// -i. Both parsers set m_summaryFile together with m_getSummaryInfo, so the path is
		/// present whenever this runs.
		/// </summary>
		private void OutputSummaryInfo(Autonomy.API.Filter.Filter objFilter)
		{
			System.Collections.Generic.List<SummaryInfoElement> elements = objFilter.GetSummaryInfo();
			if(elements != null)
			{
				Console.WriteLine("\nSummary info (metadata in the source document) has been extracted.");
				// FileMode.Create overwrites any existing summary file.
				System.IO.FileStream fs = new System.IO.FileStream(m_summaryFile, System.IO.FileMode.Create, System.IO.FileAccess.Write);
				System.IO.StreamWriter wrdata = new System.IO.StreamWriter(fs);
				string targetCharSetStr = objFilter.TargetCharSet;

                foreach (SummaryInfoElement element in elements)
				{
					// The console line is written for every element, and a null name or data
					// concatenates as empty text; the file lines below skip null parts.
					Console.WriteLine(element.ElementName + ". data: " + element.Data);
					if( element.ElementName != null)
					{
						wrdata.WriteLine(" name: " + element.ElementName);
					}

					if( element.Data != null)
					{
						wrdata.WriteLine(" data: " + element.Data);
					}

					// Flushing per element keeps what has been written so far on disk if a later
					// element or write fails.
					wrdata.Flush();
				}
				wrdata.Close();
				fs.Close();
			}
		}

		/// <summary>
		/// Parser for the ft2, ft3 and ft4 modes. args[0] is the mode switch and is skipped, the
		/// last two entries are the input and output files, and entries 1 through Length-3 are
		/// options. For example, {"-ft2", "-d", "-h", "in.doc", "out.txt"} has length 5: out is
		/// args[4], in is args[3], and the loop checks i = 1 and 2. That turns on doc info and
		/// makes the flags 0x10000000 | 0x04000000 = 0x14000000.
		/// </summary>
		private bool ProcessCommand(string[] args)
		{
			bool bSuccess = true;
			// Fewer than three entries cannot hold a mode switch plus both file names.
			if( args.Length < 3)
			{
				this.printFT2Usage();
				bSuccess = false;
			}
			else
			{
				m_outFile = args[args.Length-1];
				m_inFile  = args[args.Length-2];
				// The bSuccess test and the break both stop at the first unknown option. The -i
				// option advances i to consume the next entry as its value.
				for(int i=1; i<=args.Length-3 && bSuccess; i++)
				{
					// Comparison is on the lowered string, so -D and -d are the same option.
					if( args[i].ToLower() == "-i")
					{
						m_getSummaryInfo = true;
						i++;	
						m_summaryFile = args[i];
					}
					else if( args[i].ToLower() == "-d")
					{
						m_getDocInfo = true;
					}
					else if( args[i].ToLower() == "-ip")
					{
						// Assigns instead of ORing, so it drops the default 0x10000000 bit and any
						// bits set earlier: -h -ip leaves 0x80000000, while -ip -h gives
						// 0x84000000.
						m_filterFlags = 0x80000000u;
					}
					else if( args[i].ToLower() == "-h")
					{
						m_filterFlags |= 0x04000000u;
					}
					else if( args[i].ToLower() == "-ht")
					{
						// -ht sets the -h bit plus one more; -umb and -ulb likewise add 0x00800000
						// to the -um or -ul bit.
						m_filterFlags |= 0x04000000u;
						m_filterFlags |= 0x08000000u;
					}
					else if( args[i].ToLower() == "-um")
					{
						m_filterFlags |= 0x02000000u;
					}
					else if( args[i].ToLower() == "-ul")
					{
						m_filterFlags |= 0x01000000u;
					}
					else if( args[i].ToLower() == "-umb")
					{
						m_filterFlags |= 0x00800000u;
						m_filterFlags |= 0x02000000u;
					}
					else if( args[i].ToLower() == "-ulb")
					{
						m_filterFlags |= 0x00800000u;
						m_filterFlags |= 0x01000000u;
					}
					else
					{
						Console.WriteLine("Invalid command line option!");
						this.printFT2Usage();
						bSuccess = false;
						break;
					}
				}
			}
			return bSuccess;
		}

		
		/// <summary>
		/// Parser for the file-to-file mode, with the same argument layout as ProcessCommand but a
		/// larger option set. That set covers charsets, config paths, PDF ordering, timeout and
		/// hidden text. An unknown option prints the ft1 usage and returns false.
		/// </summary>
		private bool ProcessFT1Command(string[] args)
		{
			bool bSuccess = true;
			if( args.Length < 3)
			{
				this.printUsage();
				bSuccess = false;
			}
			else
			{
				
				m_outFile = args[args.Length-1];
				m_inFile  = args[args.Length-2];
				for(int i=1; i<=args.Length-3 && bSuccess; i++)
				{
					if(args[i].ToLower() == "-sc")
					{
						// Value-taking options advance i and read the following entry as their
						// value.
						i++;	
						m_sourceCharSet = args[i];
					}
					else if( args[i].ToLower() == "-i")
					{
						m_getSummaryInfo = true;
						i++;	
						m_summaryFile = args[i];
					}
					else if( args[i].ToLower() == "-d")
					{
						m_getDocInfo = true;
					}
					else if (args[i].ToLower() == "-dr")
					{
						// This flag is what makes the entry points assign FilterDirectory; the
						// path itself is not checked here.
						m_setFilterDirectory = true;
						++i;
						m_filterDirectory = args[i];
					}
					else if( args[i].ToLower() == "-tc")
					{
						i++;	
						m_targetCharSet = args[i];
					}
					else if( args[i].ToLower() == "-ip")
					{
						// Same assignment behaviour as in ProcessCommand: bits set by options
						// before -ip are lost.
						m_filterFlags = 0x80000000u;
					}
					else if( args[i].ToLower() == "-cx")
					{
						i++;	
						m_xmlConfigFile = args[i];
					}
					else if( args[i].ToLower() == "-co")
					{
						i++;	
						m_OOPSrcFile = args[i];
					}
					else if( args[i].ToLower() == "-ct")
					{
						i++;	
						m_tempDir = args[i];
					}
					else if ((args[i].ToLower() == "-embeddedfont"))
					{
						m_SkipEmbeddedFont = true;
					}
					else if (args[i].ToLower() == "-im")
					{
						m_includeRevisionMarks = true;
					}
					else if (args[i].ToLower() == "-ne")
					{
						m_NoEmbeddedObject = true;
					}
					else if (args[i].ToLower() == "-pdfauto")
					{
						// Values 1 to 3 feed the LogicalOrderType cast, and a later PDF option
						// overrides an earlier one.
						m_PDFLogicalOrder = 3;
					}
					else if (args[i].ToLower() == "-pdfltr")
					{
						m_PDFLogicalOrder = 1;
					}
					else if (args[i].ToLower() == "-pdfrtl")
					{
						m_PDFLogicalOrder = 2;
					}
					else if( args[i].ToLower() == "-h")
					{
						m_filterFlags |= 0x04000000u;
					}
					else if( args[i].ToLower() == "-ht")
					{
						m_filterFlags |= 0x04000000u;
						m_filterFlags |= 0x08000000u;
					}
					else if( args[i].ToLower() == "-um")
					{
						m_filterFlags |= 0x02000000u;
					}
					else if( args[i].ToLower() == "-ul")
					{
						m_filterFlags |= 0x01000000u;
					}
					else if( args[i].ToLower() == "-umb")
					{
						m_filterFlags |= 0x00800000u;
						m_filterFlags |= 0x02000000u;
					}
					else if( args[i].ToLower() == "-ulb")
					{
                                            m_filterFlags |= 0x00800000u;
					    m_filterFlags |= 0x01000000u;
					}
					else if (args[i].ToLower() == "-fto")
					{
						++i;
						// UInt32.Parse throws on non-numeric, negative or too-large text; the
						// exception leaves this method and is reported by the caller's general
						// catch. A value of 0 leaves the filter's timeout unchanged.
						m_filterTimeout = UInt32.Parse(args[i]);
					}
					else if( args[i].ToLower() == "-sh")
					{
						m_showHiddenText = true;
					}
					else
					{
						Console.WriteLine("Invalid command line option!");
						this.printUsage();
						bSuccess = false;
						break;
					}
				}
			}
			return bSuccess;
		}
		
		/// <summary>
		/// Usage for the ft1 parser; the option list here is display text only and is not read by
		/// the parser.
		/// </summary>
		private void printUsage()
		{
			Console.WriteLine("\nUsage of Filter:");
			Console.WriteLine("FilterTestDotNet.exe -ft1 [options]  inputFile outputFile");
			Console.WriteLine("An Example would be something like this:");
			Console.WriteLine("FilterTestDotNet -ft1   \"C:\\tmp\\test.doc\" c:\\tmp\\test.doc.txt");
			Console.WriteLine("Or with options:");
			Console.WriteLine("FilterTestDotNet -ft1 -tc KVCS_UTF8  \"C:\\tmp\\test.doc\" c:\\tmp\\test.doc.txt");
			Console.WriteLine("Possible options are:");
			Console.WriteLine("General options >>>");
			Console.WriteLine("-i  summaryfile      : get doc summary info and output to summaryfile.");
			Console.WriteLine("-d                   : get format information for a file.");
			Console.WriteLine("-dr filterdirectory  : specify filter working directory.");
			Console.WriteLine("-sc  KVCS_UTF8       : specify the source charset.");
			Console.WriteLine("-tc  KVCS_UTF8       : specify the output charset.");
			Console.WriteLine("-pdfauto             : Specify Logical Order output for the input PDF file.");
			Console.WriteLine("-pdfltr              : Specify that the input PDF file is left-to-right dominate for logical order.");
			Console.WriteLine("-pdfrtl              : Specify that the input PDF file is right-to-left dominate for logical order.");
			Console.WriteLine("-pdfraw              : Use config api to force raw order mode for pdfsr reader.");
			Console.WriteLine("-embeddedfont        : skip text using embedded font in PDF file.");
			Console.WriteLine("-cx xmlcofigfile     : specify the configuration file for XML reader.");
			Console.WriteLine("-co ooperrorlog      : specify the source filename to display in the out-of-process error log. ");
			Console.WriteLine("-ct tempfile         : specify the path to temporary files created during the conversion.");
			Console.WriteLine("-ip                  : enable in-process. Default is out-of-process.");
			Console.WriteLine("-im                  : enable include Revision Marks.");
			Console.WriteLine("-ne                  : no embedded object in WORD file.");
			Console.WriteLine("-h                   : filter header and footer.");
			Console.WriteLine("-ht                  : filter header and footer in tags.");
			Console.WriteLine("-um                  : MSBLSB output (for Unicode only).");
			Console.WriteLine("-ul                  : LSBMSB output (for Unicode only).");
			Console.WriteLine("-umb                 : MSBLSB output with byte order marker  (for Unicode only).");
			Console.WriteLine("-ulb                 : LSBMSB output with byte order marker  (for Unicode only).");
			Console.WriteLine("-fto                 : specify the filter timeout (in seconds).");
			Console.WriteLine("-sh                  : include hidden text.");
			Console.WriteLine("\n");

		}

		/// <summary>
		/// Usage for the shared ft2 to ft4 parser, listing its smaller option set.
		/// </summary>
		private void printFT2Usage()
		{
			Console.WriteLine("\nUsage of Filter:");
			Console.WriteLine("FilterTestDotNet.exe -ft[2,3,4] [options]  inputFile outputFile");
			Console.WriteLine("ft2 -FilterStreamToFile, ft3 -FilterFileToStream, ft4 -FilterStreamToStream");
			Console.WriteLine("An Example would be something like this:");
			Console.WriteLine("FilterTestDotNet -ft[2,3,4]   \"C:\\tmp\\test.doc\" c:\\tmp\\test.doc.txt");
			Console.WriteLine("Possible options are:");
			Console.WriteLine("General options >>>");
			Console.WriteLine("-i  summaryfile      : get doc summary info and output to summaryfile.");
			Console.WriteLine("-d                   : get format information for a file.");
			Console.WriteLine("-ip                  : enable in-process. Default is out-of-process.");
			Console.WriteLine("-h                   : filter header and footer.");
			Console.WriteLine("-ht                  : filter header and footer in tags.");
			Console.WriteLine("-um                  : MSBLSB output (for Unicode only).");
			Console.WriteLine("-ul                  : LSBMSB output (for Unicode only).");
			Console.WriteLine("-umb                 : MSBLSB output with byte order marker  (for Unicode only).");
			Console.WriteLine("-ulb                 : LSBMSB output with byte order marker  (for Unicode only).");
			Console.WriteLine("\n");
		} 
		
		/// <summary>
		/// Store the input file and output file 
		/// </summary>
		private string m_outFile = null;
		private string m_inFile  = null;
        /// <summary>
        /// Applied only when m_setFilterDirectory is true.
        /// </summary>
        private string m_filterDirectory = null;
		/// <summary>
		/// Source Char Set options
		/// </summary>
		private string m_sourceCharSet = null;
		/// <summary>
		/// Stays null unless -tc is given; a null value still selects the two-argument constructor.
		/// </summary>
		private string m_targetCharSet = null; 
		/// <summary>
		/// Each of these three becomes a ConfigOption in SetupConfigOption when non-null.
		/// </summary>
		private string m_xmlConfigFile = null;
		private string m_tempDir       = null;
		private string m_OOPSrcFile    = null;

		private bool   m_getSummaryInfo = false;
		/// <summary>
		/// Set together with m_getSummaryInfo by -i.
		/// </summary>
		private string m_summaryFile    = null;
		private bool   m_getDocInfo     = false;
		private bool   m_includeRevisionMarks = false;
		private bool   m_setFilterDirectory    = false;
		private bool   m_NoEmbeddedObject			  = false;
		private bool   m_SkipEmbeddedFont			  = false;
        /// <summary>
        /// Zero means no timeout is set on the filter; -fto stores a parsed value.
        /// </summary>
        private uint m_filterTimeout = 0;
        private bool m_showHiddenText = false;
        // 0 for none.
		private int    m_PDFLogicalOrder			  = 0;
		/// <summary>
		/// Default is Out-Of-Process
		/// </summary>
		private uint m_filterFlags = 0x10000000u;

	}
}
