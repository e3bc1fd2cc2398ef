/*
 * Checks ComputerSpecs.Instance against 4 logical processors, 4 GiB RAM and 2 GiB VRAM on the
 * first listed GPU. Each memory figure allows 10% less than its minimum.
 */
using System;

namespace W3Launcher.Specs
{
	internal class Minimum
	{
		const UInt32 Threads = 4;
		const UInt64 RAM = 1024 * 1024 * 1024 * 4ul;
		const Int64 VRAM = 1024 * 1024 * 1024 * 2L;

		public Boolean IsMet
		{
			get
			{
				if (ComputerSpecs.Instance.CPU.LogicalProcessors < Threads)
					return false;

				if (ComputerSpecs.Instance.RAM < (RAM - RAM / 10))
					return false;

				if (ComputerSpecs.Instance.GPUs[0].RAM < (VRAM - VRAM / 10))
					return false;

				return true;
			}
		}
	}
}
