using System.Collections.Generic;
using W3Launcher;
using W3Launcher.Specs;
using Xunit;

namespace W3Launcher.Tests
{
	public class MinimumSpecsTests
	{
		private const ulong GiB = 1024 * 1024 * 1024;

		/// <summary>
		/// A machine just at the minimum: 4 threads, 4 GiB RAM and a first GPU with 2 GiB.
		/// </summary>
		private static void SetSpecs(uint threads = 4, ulong ram = 4 * GiB, long vram = 2 * (long)GiB)
		{
			ComputerSpecs.Instance.CPU = new ComputerSpecs.CPUInfo { LogicalProcessors = threads };
			ComputerSpecs.Instance.RAM = ram;
			ComputerSpecs.Instance.GPUs = new List<ComputerSpecs.GPUInfo>
			{
				new ComputerSpecs.GPUInfo { RAM = vram },
				new ComputerSpecs.GPUInfo { RAM = 8 * (long)GiB },
			};
		}

		[Fact]
		public void MetWithinTheMargins()
		{
			SetSpecs(ram: 4 * GiB - 4 * GiB / 10, vram: 2 * (long)GiB - 2 * (long)GiB / 10);

			Assert.True(new Minimum().IsMet);
		}

		[Fact]
		public void EachRuleFailingAloneFails()
		{
			SetSpecs(threads: 3);
			Assert.False(new Minimum().IsMet);

			SetSpecs(ram: 4 * GiB - 4 * GiB / 10 - 1);
			Assert.False(new Minimum().IsMet);

			// Only the first GPU counts, though the second has enough.
			SetSpecs(vram: 2 * (long)GiB - 2 * (long)GiB / 10 - 1);
			Assert.False(new Minimum().IsMet);
		}
	}
}
