/*
 * Derives default graphics levels from the video memory of the first GPU in
 * ComputerSpecs.Instance. Both classes start at level 2 and step down once for each threshold the
 * memory falls below, so 4 GB or more gives 2, at least 3 GB but under 4 GB gives 1, and less
 * gives 0. AnisotropicFiltering reports the level as a power of two, 1, 2 or 4, while
 * ShadowQuality reports it directly.
 */
using System;
using System.Management;
using System.Windows;
namespace W3Launcher.Specs
{
    class AnisotropicFiltering
    {
        private static class Medium
        {
            public const long VRAM = 3221225472; //3 GB
        }
        private static class High
        {
            public const long VRAM = 4294967296; //4GB
        }
        public int DetectedValue
        {
            get
            {
                int quality = 2;
                // The second test runs only after the first has lowered the level, so a card under
                // 4 GB is compared with 3 GB next.
                if (quality == 2)
                    if (ComputerSpecs.Instance.GPUs[0].RAM < High.VRAM)
                        quality--;
                if (quality == 1)
                    if (ComputerSpecs.Instance.GPUs[0].RAM < Medium.VRAM)
                        quality--;

                // A 3.5 GB card ends at level 1, so this returns 2.
                return (int)Math.Pow(2, quality);
            }
        }
    }

    class ShadowQuality
    {
        private static class Medium
        {
            public const long VRAM = 3221225472; //3 GB
        }
        private static class High
        {
            public const long VRAM = 4294967296; //4 GB
        }
        public int DetectedValue
        {
            get
            {
                int quality = 2;
                if (quality == 2)
                    if (ComputerSpecs.Instance.GPUs[0].RAM < High.VRAM)
                        quality--;
                if (quality == 1)
                    if (ComputerSpecs.Instance.GPUs[0].RAM < Medium.VRAM)
                        quality--;

                return quality;
            }
        }
    }
}
