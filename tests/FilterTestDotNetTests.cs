/*
 * xUnit tests that run the FilterTestDotNet program in-process with command-line arguments and
 * check the files and text it produces. Each test class instance gets its own temporary directory,
 * which Dispose deletes recursively. Helpers write input files there, build zip archives in memory
 * and capture the console while the entry point runs.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text;
using Xunit;

// Main writes to the one shared console, which each test captures.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FilterSample.Tests
{
	public class FilterTestDotNetTests : IDisposable
	{
		/// <summary>
		/// The title entity, the meta tag and the script that contains a p tag all appear in the
		/// expected output: "T &amp; C\nMenu\na &amp; b\n" shows that the script text is dropped
		/// and that the newline and spaces inside the paragraph collapse to one space.
		/// </summary>
		private const string Html = "<!DOCTYPE html><html><head><title>T &amp; C</title><meta name=\"author\" content=\"Ann\">"
			+ "<script>var s = '<p>no</p>';</script></head><body><h1>Menu</h1><p>a &amp;\n b</p></body></html>";
		/// <summary>
		/// xUnit creates a new instance for each test, so no test sees another test's files.
		/// </summary>
		private readonly string m_dir = Directory.CreateTempSubdirectory("FilterTestDotNet").FullName;

		public void Dispose()
		{
			Directory.Delete(m_dir, true);
		}

		private string InDir(string name)
		{
			return Path.Combine(m_dir, name);
		}

		private string MakeFile(string name, string text)
		{
			File.WriteAllText(InDir(name), text);
			return InDir(name);
		}

		// Runs the program as its command line does and returns what it printed.
		private static string Run(params string[] args)
		{
			TextWriter console = Console.Out;
			StringWriter output = new StringWriter();
			Console.SetOut(output);
			try
			{
				// The args array is wrapped in an object array so that Invoke passes it as Main's
				// single string[] parameter. If it were passed bare, array covariance would make
				// each string a separate argument. An exception thrown by Main arrives wrapped in
				// TargetInvocationException and fails the test.
				Assembly.Load("FilterTestDotNet").EntryPoint.Invoke(null, new object[] { args });
			}
			finally
			{
				// Restoring in finally keeps later tests from writing into this test's
				// StringWriter when Main throws.
				Console.SetOut(console);
			}
			return output.ToString();
		}

		private static byte[] Zip(params (string Name, string Text)[] entries)
		{
			MemoryStream zip = new MemoryStream();
			// The archive must be disposed before ToArray, because disposing it writes the central
			// directory that readers need.
			using (ZipArchive archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
			{
				foreach ((string name, string text) in entries)
				{
					using (Stream entry = archive.CreateEntry(name).Open())
					{
						// Latin1 maps each char to one byte and back, so a nested zip that was
						// turned into a string with Latin1.GetString comes through byte for byte.
						entry.Write(Encoding.Latin1.GetBytes(text));
					}
				}
			}
			return zip.ToArray();
		}

		[Fact]
		public void NoArgumentsPrintsUsage()
		{
			Assert.Contains("FilterTestDotNet -ft1 [options]", Run());
		}

		[Fact]
		public void Ft1FiltersHtmlToTextWithFormatAndSummary()
		{
			string printed = Run("-ft1", "-d", "-i", InDir("summary.txt"), MakeFile("in.html", Html), InDir("out.txt"));

			Assert.Equal("T & C\nMenu\na & b\n", File.ReadAllText(InDir("out.txt")));
			Assert.Contains("Document format: HTML", printed);
			// The title comes first, followed by each named meta tag in document order.
			Assert.Equal(" name: Title\n data: T & C\n name: author\n data: Ann\n", File.ReadAllText(InDir("summary.txt")));
		}

		[Theory]
		[InlineData("-ft2")]
		[InlineData("-ft3")]
		[InlineData("-ft4")]
		public void StreamJobsFilterHtmlToText(string command)
		{
			Run(command, MakeFile("in.html", Html), InDir("out.txt"));

			Assert.Equal("T & C\nMenu\na & b\n", File.ReadAllText(InDir("out.txt")));
		}

		[Fact]
		public void ExExtractsAllSubFilesAndNestedZipWithMetadataLog()
		{
			// The archive has three top-level entries, and inner.zip holds c.txt. The assertions
			// below expect c.txt in the root of out, while the log still counts only the three
			// top-level entries.
			File.WriteAllBytes(InDir("in.zip"), Zip(("docs/a.txt", "alpha"), ("b.txt", "bravo"), ("inner.zip", Encoding.Latin1.GetString(Zip(("c.txt", "charlie"))))));

			Run("-ex", "-m", "-lg", InDir("log.txt"), InDir("in.zip"), InDir("out") + "/");

			Assert.Equal("alpha", File.ReadAllText(InDir("out/docs/a.txt")));
			Assert.Equal("bravo", File.ReadAllText(InDir("out/b.txt")));
			Assert.Equal("charlie", File.ReadAllText(InDir("out/c.txt")));
			string log = File.ReadAllText(InDir("log.txt"));
			Assert.Contains("number of sub files: 3", log);
			Assert.Contains("Extract sub file  : c.txt", log);
			Assert.Contains("Metadata of docs/a.txt>>>", log);
			// 5 is the length of "alpha", the content of docs/a.txt.
			Assert.Contains("META Name: Size\n5", log);
		}

		[Fact]
		public void ExNoDirectoryPutsSubFilesStraightIntoOutput()
		{
			File.WriteAllBytes(InDir("in.zip"), Zip(("docs/a.txt", "alpha")));

			Run("-ex", "-nd", InDir("in.zip"), InDir("out") + "/");

			Assert.Equal("alpha", File.ReadAllText(InDir("out/a.txt")));
			// With -nd, the folder part of docs/a.txt is dropped.
			Assert.False(Directory.Exists(InDir("out/docs")));
		}

		[Theory]
		[InlineData("-ft1")]
		[InlineData("-ft2")]
		[InlineData("-ex")]
		public void InvalidOptionIsRefused(string command)
		{
			string printed = Run(command, "-zz", MakeFile("in.txt", "text"), InDir("out.txt"));

			Assert.Contains("Invalid command line option!", printed);
			Assert.False(File.Exists(InDir("out.txt")));
		}

		[Fact]
		public void BinaryInputCanNotBeFiltered()
		{
			// The NUL byte, with no UTF-16 byte order mark, marks the input as binary.
			string printed = Run("-ft1", MakeFile("in.bin", "ab\0cd"), InDir("out.txt"));

			Assert.Contains("can NOT filter", printed);
			Assert.False(File.Exists(InDir("out.txt")));
		}

		[Fact]
		public void UnicodeTargetWithUlbWritesLsbFirstWithByteOrderMark()
		{
			Run("-ft1", "-tc", "KVCS_UNICODE", "-ulb", MakeFile("in.txt", "hi"), InDir("out.txt"));

			// These are the FF FE byte order mark and then "hi" as UTF-16 with the low byte first,
			// so 2 + 2 × 2 = 6 bytes.
			Assert.Equal(new byte[] { 0xFF, 0xFE, (byte)'h', 0, (byte)'i', 0 }, File.ReadAllBytes(InDir("out.txt")));
		}

		[Fact]
		public void UnknownCharsetIsReported()
		{
			string printed = Run("-ft1", "-tc", "KVCS_BOGUS", MakeFile("in.txt", "hi"), InDir("out.txt"));

			Assert.Contains("KVCS_BOGUS", printed);
			Assert.False(File.Exists(InDir("out.txt")));
		}

		[Fact]
		public void ExOnFileThatIsNotAnArchiveExtractsNothing()
		{
			string printed = Run("-ex", MakeFile("in.txt", "text"), InDir("out") + "/");

			Assert.Contains("not an archive", printed);
			Assert.False(Directory.Exists(InDir("out")));
		}
	}
}
