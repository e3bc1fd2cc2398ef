/*
 * Collects hardware figures on Windows: total physical memory and the first processor's name,
 * maximum clock and logical processor count through WMI queries, plus display adapters through
 * DXGI. RAM, CPU and GPUs are filled only by GetDetails, so they must not be read before it runs.
 * The shared Instance is what Minimum reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using SharpDX.DXGI;

namespace W3Launcher
{
	internal class ComputerSpecs
	{
		public UInt64 RAM { get; set; }
		public CPUInfo CPU { get; set; }
		public List<GPUInfo> GPUs { get; set; }

		public void GetDetails()
		{
			/* RAM */
			RAM = 0;
			// Sums TotalPhysicalMemory over every Win32_ComputerSystem row. The reset above keeps
			// repeated calls from adding onto an earlier total.
			using (var searcher = new ManagementObjectSearcher("select TotalPhysicalMemory from Win32_ComputerSystem"))
			{
				foreach (ManagementObject m in searcher.Get())
				{
					RAM += (UInt64)m["TotalPhysicalMemory"];
				}
			}

			/* CPU */
			using (var searcher = new ManagementObjectSearcher("select * from Win32_Processor"))
			{
				foreach (ManagementObject m in searcher.Get())
				{
					CPU = new CPUInfo();
					CPU.Name = (String)m["Name"];
					CPU.ClockSpeed = (UInt32)m["MaxClockSpeed"];
					CPU.LogicalProcessors = (UInt32)m["NumberOfLogicalProcessors"];
					// Keeps only the first processor returned, so any further processors are
					// ignored.
					break;
				}
			}

			/* GPU */
			GPUs = new List<GPUInfo>();
			using (var factory = new Factory1())
			{
				for (int i = 0; i < factory.GetAdapterCount(); ++i)
				{
					using (var adapter = factory.GetAdapter(i))
					{
						// Adapters reporting zero for both dedicated memories are left out. This
						// means GPUs[0] is the first adapter that has some dedicated memory.
						if (adapter.Description.DedicatedVideoMemory == 0 &&
							adapter.Description.DedicatedSystemMemory == 0)
							continue;

						var gpu = new GPUInfo();
						gpu.Name = adapter.Description.Description;
						// Only DedicatedVideoMemory is stored, so an adapter kept for its
						// dedicated system memory alone gets a RAM of 0.
						gpu.RAM = (long)adapter.Description.DedicatedVideoMemory;
						GPUs.Add(gpu);
					}
				}
			}
		}

		public W3Launcher.Specs.Minimum MinSpecs = new W3Launcher.Specs.Minimum();
		public static ComputerSpecs Instance = new ComputerSpecs();

		public class CPUInfo
		{
			public String Name { get; set; }
			public UInt32 ClockSpeed { get; set; }
			public UInt32 LogicalProcessors { get; set; }
		}

		public class GPUInfo
		{
			public String Name { get; set; }
			public Int64 RAM { get; set; }
		}
	}
}
