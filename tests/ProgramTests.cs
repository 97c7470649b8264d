/*
 * Tests SpecCheck end to end by describing a machine in a temporary MOF file, running the built
 * program against it and checking the report lines it prints. Run builds the MOF from a processor
 * name, a memory size in kilobytes and adapter pairs, then points WMI_REPOSITORY at the file. It
 * starts the program inside a terminal, sends one character, reads the whole output and checks for
 * exit code zero. The facts and theories change only these inputs and the rated line they expect.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace SpecCheck.Tests
{
    public class ProgramTests
    {
        // Runs the built program in a terminal, as its users do, against a machine described
        // in MOF; adapters are given as name, AdapterRAM, name, AdapterRAM, ...
        private static string Run(string cpu, string memoryKb, params string[] adapters)
        {
            // String values are quoted and numbers are not; the MOF reader trims the semicolon and
            // then the quotes, so both reach the program as bare text.
            string mof = "instance of Win32_Processor\n{\n    Name = \"" + cpu + "\";\n};\n"
                + "instance of Win32_OperatingSystem\n{\n    TotalVisibleMemorySize = " + memoryKb + ";\n};\n";
            // Adapters are read in pairs, so an odd count throws at adapters[i + 1].
            for (int i = 0; i < adapters.Length; i += 2)
            {
                mof += "instance of Win32_VideoController\n{\n    Name = \"" + adapters[i] + "\";\n    AdapterRAM = " + adapters[i + 1] + ";\n};\n";
            }
            string path = Path.GetTempFileName();
            File.WriteAllText(path, mof);

            // script runs the command under a pseudo-terminal; -q drops its banner, -e passes on
            // the program's exit code for the check below, and /dev/null discards the typescript.
            var start = new ProcessStartInfo("script", "-qec \"dotnet SpecCheck.dll\" /dev/null")
            {
                WorkingDirectory = AppContext.BaseDirectory,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            start.Environment["WMI_REPOSITORY"] = path;
            // A culture that writes a decimal comma, which must not change how the clock speed is read.
            start.Environment["LANG"] = "de_DE.UTF-8";
            using (Process process = Process.Start(start))
            {
                // Closing input after one character lets any wait for a keypress end instead of
                // blocking the test.
                process.StandardInput.Write("x");
                process.StandardInput.Close();
                // Output is read to the end before WaitForExit, so a full pipe buffer cannot stall
                // the child while the test waits on it.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                File.Delete(path);
                Assert.Equal(0, process.ExitCode);
                return output;
            }
        }

        [Fact]
        public void PrintsTheRatedReport()
        {
            string output = Run("Intel(R) Core(TM) i7-8700 CPU @ 3.20GHz", "16690872", "AMD Radeon RX 6800", "8589934592");

            Assert.Contains("作業系統：", output);
            Assert.Contains("中央處理器：Intel(R) Core(TM) i7-8700 CPU @ 3.20GHz.......優良", output);
            Assert.Contains("記憶體：RAM 16G.......優良", output);
            Assert.Contains("顯示卡：AMD Radeon RX 6800 .......優良", output);
            Assert.Contains("SpeedTest : https://www.speedtest.net/", output);
            Assert.Contains("Dr.speed : http://speed.hinet.net/", output);
        }

        [Theory]
        [InlineData("Intel(R) Core(TM) i3-7020U CPU @ 2.30GHz", "16690872", "中央處理器：Intel(R) Core(TM) i3-7020U CPU @ 2.30GHz.......不能/勉強")]
        [InlineData("Intel(R) Core(TM)2 Duo CPU E8400 @ 3.00GHz", "16690872", "中央處理器：Intel(R) Core(TM)2 Duo CPU E8400 @ 3.00GHz.......優良")]
        [InlineData("AMD Ryzen 7 5800X 8-Core Processor", "16690872", "中央處理器：AMD Ryzen 7 5800X 8-Core Processor.......不能/勉強")]
        [InlineData("Intel(R) Core(TM) i7-8700 CPU @ 3.20GHz", "6291456", "記憶體：RAM 6G.......不能")]
        [InlineData("Intel(R) Core(TM) i7-8700 CPU @ 3.20GHz", "12582912", "記憶體：RAM 12G.......普通")]
        public void RatesProcessorAndMemory(string cpu, string memoryKb, string expected)
        {
            // A strong adapter is fixed here so that only the processor and memory lines vary.
            Assert.Contains(expected, Run(cpu, memoryKb, "AMD Radeon RX 6800", "8589934592"));
        }

        // The largest adapter memory rates all of them; a GeForce name is rated 優良 whatever it has.
        [Theory]
        [InlineData(new[] { "AMD Radeon R7 240", "2147483648" }, "顯示卡：AMD Radeon R7 240 .......不能")]
        [InlineData(new[] { "AMD Radeon RX 570", "4293918720" }, "顯示卡：AMD Radeon RX 570 .......普通")]
        [InlineData(new[] { "NVIDIA GeForce GT 710", "1073741824" }, "顯示卡：NVIDIA GeForce GT 710 .......優良")]
        [InlineData(new[] { "AMD Radeon RX 6800", "8589934592", "Intel(R) UHD Graphics 630", "1073741824" }, "顯示卡：AMD Radeon RX 6800 Intel(R) UHD Graphics 630 .......優良")]
        public void RatesVideoAdapters(string[] adapters, string expected)
        {
            Assert.Contains(expected, Run("Intel(R) Core(TM) i7-8700 CPU @ 3.20GHz", "16690872", adapters));
        }
    }
}
