/*
 * Prints a report of this machine's operating system, processor, memory and graphics adapters,
 * each followed by a rating suffix, then advice on testing network speed. Main calls four getters
 * that share no state, so their call order only sets the order of the printed lines. Each getter
 * returns its text with the rating already appended, and the three that query WMI dispose their
 * searcher after reading.
 */
using System;
using System.Globalization;
using System.Management;
using System.Text.RegularExpressions;

namespace EvroTra
{
    class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine("您的電腦規格：");
            Console.WriteLine("==============================================");
            Console.WriteLine("作業系統：" + GetOS());
            Console.WriteLine("中央處理器：" + GetCPU());
            Console.WriteLine("記憶體：" + GetRAM());
            Console.WriteLine("顯示卡：" + GetGPU());
            Console.WriteLine("");
            Console.WriteLine("==============================================");
            Console.WriteLine("");
            Console.WriteLine("若規格屬[不能/勉強]，則系統運作時反應的速度將會較慢。");
            Console.WriteLine("網路測速請使用：SpeedTest、Dr.speed。若網路測試後上/下流量各低於60Mbps時，則3D物件下載或對話反應將較慢。");
            Console.WriteLine("");
            Console.WriteLine("SpeedTest : https://www.speedtest.net/");
            Console.WriteLine("Dr.speed : http://speed.hinet.net/");
            // Waits for a key so the console window stays open until the report has been read.
            Console.ReadKey();
        }

        private static string GetOS()
        {
            Version os = System.Environment.OSVersion.Version;
            // Version 6.2 and version 10 get the same label, and only the bitness of the operating
            // system picks the rating; every other version gets the lowest rating.
            if (os.Major == 6 && os.Minor == 2)
            {
                if (Environment.Is64BitOperatingSystem)
                {
                    return "Windows8/10 64bit.......優良";
                }
                else
                {
                    return "Windows8/10 32bit.......不能/勉強";
                }
            }
            else if (os.Major == 10)
            {
                if (Environment.Is64BitOperatingSystem)
                {
                    return "Windows8/10 64bit.......優良";
                }
                else
                {
                    return "Windows8/10 32bit.......不能/勉強";
                }
            }
            else
            {
                return "Other.......不能";
            }
        }

        private static string GetCPU()
        {
            string name = "";

            var searcher = new ManagementObjectSearcher("Select * from Win32_Processor");
            // With several processors, only the last one's name is kept.
            foreach (var obj in searcher.Get())
            {
                name = obj["Name"].ToString();
            }

            searcher.Dispose();

            // Splitting on single spaces leaves tokens such as "2.80GHz" intact. For a name ending
            // "@ 2.80GHz", the token becomes "2.80", which parses to 2.8, and 2.8 ≥ 2.6 gives the
            // top rating.
            var words = Regex.Split(name, @" ",
                            RegexOptions.IgnoreCase);

            // The clock speed is the word that ends in "GHz"; a name without one is not rated excellent.
            string hz = Array.Find(words, s => s.EndsWith("GHz")) ?? "";
            hz = hz.Replace("GHz", "");
            string ret = name;
            double ghz;
            // Invariant culture makes "2.80" parse with a dot as the decimal separator whatever
            // the local culture is.
            if (double.TryParse(hz, NumberStyles.Float, CultureInfo.InvariantCulture, out ghz) && ghz >= 2.6)
            {
                ret += ".......優良";
            }
            else
            {
                ret += ".......不能/勉強";
            }
            return ret;
        }

        private static string GetGPU()
        {
            string name = "";
            Double memory = 0;

            ManagementObjectSearcher mos = new ManagementObjectSearcher("Select * from Win32_VideoController");
            ManagementObjectCollection adapters = mos.Get();

            foreach (ManagementObject mo in adapters)
            {
                name = name + mo["Name"].ToString() + " ";
                // Every adapter's name is concatenated, and the largest adapter memory is rated.
                memory = Math.Max(memory, Convert.ToDouble(mo["AdapterRAM"]));
            }

            adapters.Dispose();
            mos.Dispose();


            // Keeps the joined adapter names, trailing space included, before any rating suffix is
            // added, so the GeForce check below can replace the rating.
            string shortName = name;
            // Converts AdapterRAM from bytes to GiB and rounds up. For example, 4294967296 bytes
            // gives exactly 4, which lands in the middle band of 3 to under 6.
            memory = Convert.ToDouble(memory) / 1024 / 1024 / 1024;
            memory = Convert.ToInt16(Math.Ceiling(memory));

            if (memory >= 3 && memory < 6)
            {
                name += ".......普通";
            }
            else if (memory >= 6)
            {
                name += ".......優良";
            }
            else
            {
                name += ".......不能";
            }

            var replaced = shortName.Replace("geforce", "");
            replaced = replaced.Replace("GeForce", "");
            // Any adapter name containing "GeForce" or "geforce" gets the top rating, whatever its
            // memory.
            if (shortName != replaced)
            {
                name = shortName + ".......優良";
            }

            return name;
        }

        private static string GetRAM()
        {
            var query = new ObjectQuery("SELECT * FROM Win32_OperatingSystem");
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);
            ManagementObjectCollection results = searcher.Get();

            string value = "";
            foreach (ManagementObject wmi in results)
            {
                // TotalVisibleMemorySize is in kilobytes, and only the last row returned is kept.
                value = wmi["TotalVisibleMemorySize"].ToString();
            }
            results.Dispose();
            searcher.Dispose();

            // Kilobytes divided twice by 1024 give GiB, which is then rounded up. For example,
            // 16676000 KB is about 15.9, which rounds up to 16 and earns the top rating.
            Double memory = Convert.ToDouble(value) / 1024 / 1024;
            memory = Convert.ToInt16(Math.Ceiling(memory));

            if (memory >= 8 && memory < 16)
            {
                value = "RAM " + memory.ToString() + "G.......普通";
            }
            else if (memory >= 16)
            {
                value = "RAM " + memory.ToString() + "G.......優良";
            }
            else
            {
                value = "RAM " + memory.ToString() + "G.......不能";
            }
            return value;
        }

    }
}
