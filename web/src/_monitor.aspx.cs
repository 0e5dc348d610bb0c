/*
 * Builds an HTML table of Windows performance counter readings in the public field output. Each
 * path is split into machine, category, instance and counter name. Every counter is sampled twice,
 * one second apart. Each reading is then scaled to K, M, G or T and rounded. The fields value,
 * rawValue and suffix hold the current row's numbers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Diagnostics;

public partial class _monitor : System.Web.UI.Page
{
    /// <summary>
    /// The counter path is placed in the first cell as it stands, and "&lt;/table&gt;" is appended
    /// after the last row.
    /// </summary>
    public String output = "<table>";
    

    /// <summary>
    /// Reads each listed counter and appends a table row with a value scaled to K, M, G or T.
    /// A counter that fails to open or read is left out silently.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Each path has the form machine\category(instance)\counter, where "." is the local
        // machine. Categories such as Memory have no instance.
        string[] perfCounterNames =
        {
            @".\ASP.NET Applications(__Total__)\Anonymous Requests",
    @".\ASP.NET Applications(__Total__)\Anonymous Requests/Sec",
    @".\ASP.NET Applications(__Total__)\Application Lifetime Events",
    @".\ASP.NET Applications(__Total__)\Application Lifetime Events/Sec",
    @".\ASP.NET Applications(__Total__)\Audit Failure Events Raised",
    @".\ASP.NET Applications(__Total__)\Audit Success Events Raised",
    @".\ASP.NET Applications(__Total__)\Cache % Machine Memory Limit Used",
    @".\ASP.NET Applications(__Total__)\Cache % Process Memory Limit Used",
    @".\ASP.NET Applications(__Total__)\Cache API Entries",
    @".\ASP.NET Applications(__Total__)\Cache API Hit Ratio",
    @".\ASP.NET Applications(__Total__)\Cache API Hits",
    @".\ASP.NET Applications(__Total__)\Cache API Misses",
    @".\ASP.NET Applications(__Total__)\Cache API Trims",
    @".\ASP.NET Applications(__Total__)\Cache API Turnover Rate",
    @".\ASP.NET Applications(__Total__)\Cache Total Entries",
    @".\ASP.NET Applications(__Total__)\Cache Total Hit Ratio",
    @".\ASP.NET Applications(__Total__)\Cache Total Hits",
    @".\ASP.NET Applications(__Total__)\Cache Total Misses",
    @".\ASP.NET Applications(__Total__)\Cache Total Trims",
    @".\ASP.NET Applications(__Total__)\Cache Total Turnover Rate",
    @".\ASP.NET Applications(__Total__)\Compilations Total",
    @".\ASP.NET Applications(__Total__)\Debugging Requests",
    @".\ASP.NET Applications(__Total__)\Error Events Raised",
    @".\ASP.NET Applications(__Total__)\Error Events Raised/Sec",
    @".\ASP.NET Applications(__Total__)\Errors During Compilation",
    @".\ASP.NET Applications(__Total__)\Errors During Execution",
    @".\ASP.NET Applications(__Total__)\Errors During Preprocessing",
    @".\ASP.NET Applications(__Total__)\Errors Total",
    @".\ASP.NET Applications(__Total__)\Errors Total/Sec",
    @".\ASP.NET Applications(__Total__)\Errors Unhandled During Execution",
    @".\ASP.NET Applications(__Total__)\Errors Unhandled During Execution/Sec",
    @".\ASP.NET Applications(__Total__)\Events Raised",
    @".\ASP.NET Applications(__Total__)\Events Raised/Sec",
    @".\ASP.NET Applications(__Total__)\Forms Authentication Failure",
    @".\ASP.NET Applications(__Total__)\Forms Authentication Success",
    @".\ASP.NET Applications(__Total__)\Infrastructure Error Events Raised",
    @".\ASP.NET Applications(__Total__)\Infrastructure Error Events Raised/Sec",
    @".\ASP.NET Applications(__Total__)\Membership Authentication Failure",
    @".\ASP.NET Applications(__Total__)\Membership Authentication Success",
    @".\ASP.NET Applications(__Total__)\Output Cache Entries",
    @".\ASP.NET Applications(__Total__)\Output Cache Hit Ratio",
    @".\ASP.NET Applications(__Total__)\Output Cache Hits",
    @".\ASP.NET Applications(__Total__)\Output Cache Misses",
    @".\ASP.NET Applications(__Total__)\Output Cache Trims",
    @".\ASP.NET Applications(__Total__)\Output Cache Turnover Rate",
    @".\ASP.NET Applications(__Total__)\Pipeline Instance Count",
    @".\ASP.NET Applications(__Total__)\Request Bytes In Total",
    @".\ASP.NET Applications(__Total__)\Request Bytes Out Total",
    @".\ASP.NET Applications(__Total__)\Request Error Events Raised",
    @".\ASP.NET Applications(__Total__)\Request Error Events Raised/Sec",
    @".\ASP.NET Applications(__Total__)\Request Events Raised",
    @".\ASP.NET Applications(__Total__)\Request Events Raised/Sec",
    @".\ASP.NET Applications(__Total__)\Request Execution Time",
    @".\ASP.NET Applications(__Total__)\Request Wait Time",
    @".\ASP.NET Applications(__Total__)\Requests Disconnected",
    @".\ASP.NET Applications(__Total__)\Requests Executing",
    @".\ASP.NET Applications(__Total__)\Requests Failed",
    @".\ASP.NET Applications(__Total__)\Requests In Application Queue",
    @".\ASP.NET Applications(__Total__)\Requests Not Authorized",
    @".\ASP.NET Applications(__Total__)\Requests Not Found",
    @".\ASP.NET Applications(__Total__)\Requests Rejected",
    @".\ASP.NET Applications(__Total__)\Requests Succeeded",
    @".\ASP.NET Applications(__Total__)\Requests Timed Out",
    @".\ASP.NET Applications(__Total__)\Requests Total",
    @".\ASP.NET Applications(__Total__)\Requests/Sec",
    @".\ASP.NET Applications(__Total__)\Session SQL Server connections total",
    @".\ASP.NET Applications(__Total__)\Session State Server connections total",
    @".\ASP.NET Applications(__Total__)\Sessions Abandoned",
    @".\ASP.NET Applications(__Total__)\Sessions Active",
    @".\ASP.NET Applications(__Total__)\Sessions Timed Out",
    @".\ASP.NET Applications(__Total__)\Sessions Total",
    @".\ASP.NET Applications(__Total__)\Transactions Aborted",
    @".\ASP.NET Applications(__Total__)\Transactions Committed",
    @".\ASP.NET Applications(__Total__)\Transactions Pending",
    @".\ASP.NET Applications(__Total__)\Transactions Total",
    @".\ASP.NET Applications(__Total__)\Transactions/Sec",
    @".\ASP.NET Applications(__Total__)\Viewstate MAC Validation Failure",

    @".\ASP.NET State Service\State Server Sessions Abandoned",
    @".\ASP.NET State Service\State Server Sessions Active",
    @".\ASP.NET State Service\State Server Sessions Timed Out",
    @".\ASP.NET State Service\State Server Sessions Total",

    @".\Memory\% Committed Bytes In Use",
    @".\Memory\Available Bytes",
    @".\Memory\Available KBytes",
    @".\Memory\Available MBytes",
    @".\Memory\Cache Bytes",
    @".\Memory\Cache Bytes Peak",
    @".\Memory\Cache Faults/sec",
    @".\Memory\Commit Limit",
    @".\Memory\Committed Bytes",
    @".\Memory\Demand Zero Faults/sec",
    @".\Memory\Free System Page Table Entries",
    @".\Memory\Page Faults/sec",
    @".\Memory\Page Reads/sec",
    @".\Memory\Page Writes/sec",
    @".\Memory\Pages Input/sec",
    @".\Memory\Pages Output/sec",
    @".\Memory\Pages/sec",
    @".\Memory\Pool Nonpaged Allocs",
    @".\Memory\Pool Nonpaged Bytes",
    @".\Memory\Pool Paged Allocs",
    @".\Memory\Pool Paged Bytes",
    @".\Memory\Pool Paged Resident Bytes",
    @".\Memory\System Cache Resident Bytes",
    @".\Memory\System Code Resident Bytes",
    @".\Memory\System Code Total Bytes",
    @".\Memory\System Driver Resident Bytes",
    @".\Memory\System Driver Total Bytes",
    @".\Memory\Transition Faults/sec",
    @".\Memory\Transition Pages RePurposed/sec",
    @".\Memory\Write Copies/sec",

    @".\Network Interface(HP NC373i Multifunction Gigabit Server Adapter)\Bytes Received/Sec",
    @".\Network Interface(HP NC373i Multifunction Gigabit Server Adapter)\Bytes Sent/sec",
    @".\Network Interface(HP NC373i Multifunction Gigabit Server Adapter)\Bytes Total/sec",
    @".\Network Interface(HP NC373i Multifunction Gigabit Server Adapter)\Current Bandwidth",
    @".\Network Interface(HP NC373i Multifunction Gigabit Server Adapter)\Output Queue Length",
    @".\Network Interface(HP NC373i Multifunction Gigabit Server Adapter)\Packets Outbound Discarded",
    @".\Network Interface(HP NC373i Multifunction Gigabit Server Adapter)\Packets Outbound Errors",
    @".\Network Interface(HP NC373i Multifunction Gigabit Server Adapter)\Packets Received Discarded",
    @".\Network Interface(HP NC373i Multifunction Gigabit Server Adapter)\Packets Received Errors",
    @".\Network Interface(HP NC373i Multifunction Gigabit Server Adapter)\Packets Received Non-Unicast/sec",
    @".\Network Interface(HP NC373i Multifunction Gigabit Server Adapter)\Packets Received Unicast/sec",
    @".\Network Interface(HP NC373i Multifunction Gigabit Server Adapter)\Packets Received Unknown",
    @".\Network Interface(HP NC373i Multifunction Gigabit Server Adapter)\Packets Received/sec",
    @".\Network Interface(HP NC373i Multifunction Gigabit Server Adapter)\Packets Sent Non-Unicast/sec",
    @".\Network Interface(HP NC373i Multifunction Gigabit Server Adapter)\Packets Sent Unicast/sec",
    @".\Network Interface(HP NC373i Multifunction Gigabit Server Adapter)\Packets Sent/sec",
    @".\Network Interface(HP NC373i Multifunction Gigabit Server Adapter)\Packets/sec",
    
    @".\Processor(0)\% Processor Time",
    @".\Processor(1)\% Processor Time",
    @".\Processor(2)\% Processor Time",
    @".\Processor(3)\% Processor Time",
    @".\Processor(_Total)\% Processor Time",

    @".\PhysicalDisk(_Total)\% Disk Time"
        };

        // A rate or percentage counter gives a value only from two samples taken apart, so every
        // counter is opened and sampled once here, then sampled again below after a pause.
        Dictionary<string, PerformanceCounter> counters = new Dictionary<string, PerformanceCounter>();
        foreach (string perfCounterName in perfCounterNames)
        {
            try
            {
                // Five backslashes are appended so Split always gives at least three parts. For
                // example, ".\Memory\Available Bytes" splits into ".", "Memory" and "Available
                // Bytes", followed by empty strings.
                string[] counterFull = (perfCounterName + @"\\\\\").Split('\\');
                // Nine "(" are appended so index 1 always exists. "ASP.NET
                // Applications(__Total__)" yields category "ASP.NET Applications" and instance
                // "__Total__", while "Memory" yields an empty instance.
                string[] counterbits = (counterFull[1] + @"(((((((((").Split('(', ')');
                string categoryName = counterbits[0];
                string instanceName = counterbits[1];
                PerformanceCounter pc = new PerformanceCounter();
                pc.CategoryName = categoryName;
                pc.CounterName = counterFull[2];
                pc.InstanceName = instanceName;
                pc.MachineName = counterFull[0];
                // The counter is stored before its first read, so a counter whose first NextValue
                // throws is still tried in the second pass. A path that fails earlier has no
                // entry, and the later lookup throws and skips the row.
                counters[perfCounterName] = pc;
                // The first NextValue result is discarded, because for rate counters it is only a
                // baseline and comes back as 0.
                pc.NextValue();
            }
            catch (Exception) {}
        }
        // This one-second pause sets the interval that rate counters are computed over, and it
        // makes every request to this page take at least a second.
        System.Threading.Thread.Sleep(1000);

        foreach (string perfCounterName in perfCounterNames)
        {
            try
            {
                // using disposes each counter after its second read.
                using (PerformanceCounter pc = counters[perfCounterName])
                {
                    value = pc.NextValue();
                }
                // rawValue keeps the unscaled reading for the rounding test below.
                rawValue = value;

                suffix = "";

                // The checks run in order on the already divided value, so only one normally
                // applies. For example, 2.5e12 becomes 2.5 with "T". Because each comparison is
                // strict, exactly 1000 stays "1000" with no suffix.
                if (value > 1000000000000) 
                { 
                    value = value / 1000000000000; 
                    suffix = "T";
                }

                if (value > 1000000000) 
                { 
                    value = value / 1000000000; 
                    suffix = "G";
                }

                if (value > 1000000) 
                { 
                    value = value / 1000000; 
                    suffix = "M";
                }
                
                if (value > 1000) 
                { 
                    value = value / 1000; 
                    suffix = "K";
                }
                
                // The rounding test uses rawValue, not the scaled one. A raw 5e6 shows as "5 M" with
                // no rounding, while a raw 12.345 shows as 12.3.
                if (rawValue > 10) 
                { 
                    value = Math.Round(value, 1); 
                }

                // A scaled value above 100 loses its decimal. A raw 523700 becomes 523.7 K and
                // then 524 K.
                if (value > 100) 
                { 
                    value = Math.Round(value, 0); 
                }

                // value.ToString() follows the current thread culture, so the decimal separator
                // can be "," or ".".
                output += String.Format("<tr><td>{0}</td><td> {1} {2}</td></tr>", perfCounterName, value.ToString(), suffix);
            }
            catch (Exception) {}
        }
        // If every counter fails, the result is just "<table></table>".
        output += "</table>";
    }

    /// <summary>
    /// These are instance fields of the page and are overwritten for each row in the second loop.
    /// </summary>
    double value;
    double rawValue;
    String suffix;
}
