/*
 * Checks the text and diagnostics helpers: formatting, hashing, wildcards and simple arithmetic,
 * the log classes that buffer, split, prefix and write lines, a size-limited log file, and running
 * a process with its output logged. It also covers user messages carried by an exception and
 * e-mail address lists. The log test wires two buffers behind one LogDivider, so a single write
 * can be checked in each. The console and trace tests swap in a StringWriter and restore the
 * original in a finally block.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GarraRa.Diagnostics;
using GarraRa.IO;
using GarraRa.Net;
using GarraRa.UI;
using Xunit;

namespace GarraRa.Tests.Core
{
    public class TextTests
    {
        /// <summary>
        /// Plain type with public fields for the XML serialization check.
        /// </summary>
        public class Settings { public string Name; public int Size; }

        // C6
        [Fact]
        public void StringHelpers()
        {
            // A negative span is written in the past with ago, each unit in singular or plural as
            // its count needs. A 300 ms span reads as up-to-date.
            Assert.Equal("1 hour, 28 minutes, 1 second ago", StringTools.TimeSpanToString(-new TimeSpan(1, 28, 1)));
            Assert.Equal("15 seconds", StringTools.TimeSpanToString(TimeSpan.FromSeconds(15)));
            Assert.Equal("up-to-date", StringTools.TimeSpanToString(TimeSpan.FromMilliseconds(300)));
            // The cut result, dots included, is exactly the limit: 7 keeps abcd and adds three
            // dots. A string already short enough comes back unchanged.
            Assert.Equal("abcd...", StringTools.CutString("abcdefghij", 7));
            Assert.Equal("abc", StringTools.CutString("abc", 7));
            Assert.Throws<Exception>(() => StringTools.CutString("abc", 2, 3));
            Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", StringTools.GetSha1Hash("abc"));
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", StringTools.GetMD5Hash("abc"));
            // The whole name must match, ignoring case: * covers any run, ? one character, and the
            // dot matches only a dot. So diskximg and a four-letter extension fail.
            var regex = StringTools.GetRegex("*.im?");
            Assert.Matches(regex, "Disk.IMG");
            Assert.DoesNotMatch(regex, "disk.imgz");
            Assert.DoesNotMatch(regex, "diskximg");

            Assert.Equal(7.0, StringTools.EvalSimpleMathString("2*3+1"));
            Assert.Equal(2.5, StringTools.EvalSimpleMathString("10/4"));
            // A comma is accepted as the decimal separator, and blank input throws.
            Assert.Equal(1.5, StringTools.EvalSimpleMathString("1,5"));
            Assert.Throws<Exception>(() => StringTools.EvalSimpleMathString(" "));
            // Words are lowercased except all-capital ones such as DMX.
            Assert.Equal("hello DMX world", StringTools.ToLowerCaseExceptAcronym("Hello DMX World"));
            Assert.Contains("<Name>lamp</Name>", StringTools.ToSerializedXml(new Settings { Name = "lamp" }));
            Assert.Equal("Slow", StringTools.EnumToUserString(TestMode.Slow));  // no resources: the member name
            // The report puts the inner exception under its own heading and includes the
            // FileNotFoundException's file name.
            var info = StringTools.GetFullExceptionInfo(new Exception("outer", new FileNotFoundException("inner", "x.txt")));
            Assert.Contains("--- InnerException: ---", info);
            Assert.Contains("Filename: x.txt", info);
        }

        // C8
        [Fact]
        public void LogsBufferDivideAndPrefix()
        {
            // A limit of 2 means this buffer keeps only the last two of the three lines written.
            // The second buffer keeps all three.
            var buffer = new LogBuffer(null, 2);
            var got = new System.Collections.Generic.List<string>();
            // GotLine fires for each line, including one later dropped from the buffer, so got[0]
            // still holds the first.
            buffer.GotLine += (s, e) => got.Add(e.LogItem.ToString());
            var second = new LogBuffer(null, -1);
            var divider = new LogDivider();
            divider.Destinations.Add(buffer);
            divider.Destinations.Add(second);
            // Each line gets disk and a tab in front. A type label such as Warning: comes before
            // that, and the plain line has none.
            var log = new PrefixLog(divider, "disk");
            log.WriteLine("one");
            log.WriteLine(LogType.Warning, "two");
            // A Log over the divider, without a prefix, records the exception as an Error line.
            new Log(divider).WriteException("three", new Exception("boom"));

            Assert.Equal(2, buffer.GetLines().Length);
            Assert.Equal("Warning: disk\ttwo", buffer.GetLines()[0].ToString());
            Assert.Equal(LogType.Error, buffer.GetLines()[1].LogType);
            Assert.Equal(3, second.GetLines().Length);
            Assert.Equal("disk\tone", got[0]);

            var console = new StringWriter();
            var old = Console.Out;
            Console.SetOut(console);
            // The Divider type is written with --- as its label.
            try { new ConsoleLog().WriteLine(LogType.Divider, "x"); } finally { Console.SetOut(old); }
            Assert.Equal("---: x", console.ToString().Trim());
        }

        // C8: DebugLog writes to the debug output
        [Fact]
        public void DebugLogWritesToDebugOutput()
        {
            var text = new StringWriter();
            // The test relies on DebugLog output reaching the Trace listeners; Flush pushes
            // buffered text into the StringWriter before the check.
            var listener = new TextWriterTraceListener(text);
            Trace.Listeners.Add(listener);
            try { new DebugLog().WriteLine(LogType.Error, "debug line"); }
            finally { Trace.Listeners.Remove(listener); }
            listener.Flush();
            Assert.Contains("Error: debug line", text.ToString());
        }

        // C8
        [Fact]
        public void LogFileKeepsTheNewestHalfWhenFull()
        {
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // The first LogFile takes log0.txt. A second one on the same folder, opened while the
            // first is still open, gets log1.txt.
            using (var file = new LogFile(dir, "log"))
            {
                file.MaxFileSize = 2000;
                for (int i = 0; i < 100; i++)
                    file.WriteLine("line " + i);
                Assert.Equal(Path.Combine(dir, "log0.txt"), file.Filename);
                using (var second = new LogFile(dir, "log"))
                    Assert.Equal(Path.Combine(dir, "log1.txt"), second.Filename);
            }
            var lines = File.ReadAllLines(Path.Combine(dir, "log0.txt"));
            Assert.InRange(new FileInfo(Path.Combine(dir, "log0.txt")).Length, 1, 2100);
            Assert.EndsWith("line 99", lines.Last());
            Directory.Delete(dir, true);
        }

        // C9
        [Fact]
        public void ProcessOutputGoesToTheLogAndTheExitCodeIsReturned()
        {
            var log = new LogBuffer(null, -1);
            var p = new Process();
            p.StartInfo.FileName = "/bin/sh";
            p.StartInfo.Arguments = "-c \"echo hello; echo oops >&2; exit 3\"";
            // The shell's exit status, 3, is returned, and lines from both standard output and
            // standard error end up in the log.
            Assert.Equal(3, ProcessTools.ExecuteCommandLineProcess(log, p));
            var text = LogItem.ToString(log.GetLines());
            Assert.Contains("hello", text);
            Assert.Contains("oops", text);

            p = new Process();
            p.StartInfo.FileName = "/bin/sh";
            p.StartInfo.Arguments = "-c \"sleep 0.2\"";
            // A process with no output still returns its exit code.
            Assert.Equal(0, ProcessTools.ExecuteCommandLineProcess(log, p));

            p = new Process();  // much error output while the standard output is still open
            p.StartInfo.FileName = "/bin/sh";
            // The shell writes 200000 bytes to standard error before writing anything to standard
            // output. The thread and the 20-second Join turn a hang into a failed assertion
            // instead of a stuck test run.
            p.StartInfo.Arguments = "-c \"yes e | head -c 200000 >&2; echo done\"";
            int code = -1;
            var run = new System.Threading.Thread(() => code = ProcessTools.ExecuteCommandLineProcess(log, p)) { IsBackground = true };
            run.Start();
            Assert.True(run.Join(20000));
            Assert.Equal(0, code);
        }

        // C15
        [Fact]
        public void UserMessagesTravelInAnException()
        {
            // The constructor's message becomes Message and the first user message. ToString joins
            // each message with its type in parentheses, separated by semicolons, and is empty
            // when there are none.
            var ex = new UserMessageException(MessageType.Warning, "disk full", new IOException());
            ex.UserMessages.Add(new UserMessage(MessageType.Error, "write failed"));
            Assert.Equal("disk full", ex.Message);
            Assert.IsType<IOException>(ex.InnerException);
            Assert.Equal("disk full (Warning); write failed (Error)", ex.UserMessages.ToString());
            Assert.Equal("", new UserMessageException(null).UserMessages.ToString());
        }

        // C16
        [Fact]
        public void EmailAddressListsBuildAddresses()
        {
            // Names are empty when only an address is given, and the same address added twice is
            // kept twice, giving three entries.
            var list = new EmailAddressList(EmailAddressType.CC);
            list.Add("Ann", "ann@example.org");
            list.AddRange(new[] { "bob@example.org", "bob@example.org" });
            Assert.Equal(EmailAddressType.CC, list.AddressType);
            Assert.Equal(new[] { "Ann", "", "" }, list.Select(a => a.Name));
            Assert.Equal("bob@example.org", list[2].Address);
        }
    }
}
