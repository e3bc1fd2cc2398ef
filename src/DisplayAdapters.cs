using System;
using SharpDX.DXGI;

namespace W3Launcher
{
	class DisplayAdapters
	{
		public static string [] GPUNames
		{
			get;
			private set;
		}

		public static string [] GPUDisplayNames
		{
			get;
			private set;
		}

		public static string [] DisplayNames
		{
			get;
			private set;
		}

		public static int [] DisplayLeftMost
		{
			get;
			private set;
		}

		public static void Query()
		{
			Factory factory = new Factory1();

			// One less than the reported adapter count is used, so the last adapter is never
			// listed and its outputs are not counted.
			Int32 AdapterCount = factory.GetAdapterCount() - 1;
			GPUNames = new string [ AdapterCount ];
			GPUDisplayNames = new string [ AdapterCount ];

			int baseIndex = 0;
			int totalCount = 0;

			for ( int j = 0; j < AdapterCount; j++ )
			{
				Adapter adapter = factory.GetAdapter( j );
				var name = adapter.Description.Description;
				totalCount += adapter.Outputs.Length;

				// The software renderer is left out of the GPU lists, so trailing slots of
				// GPUNames can stay null.
				if ( name != "Microsoft Basic Render Driver" )
				{
					if ( totalCount > 0 )
					{
						GPUNames [ baseIndex ] = name;
						GPUDisplayNames [ baseIndex ] = string.Format( "{0}: {1}", baseIndex + 1, name );
					}
					baseIndex++;
				}
			}

			int ind = 0;
			DisplayNames = new string [ totalCount ];
			DisplayLeftMost = new int [ totalCount ];

			for ( int j = 0; j < AdapterCount; j++ )
			{
				Adapter adapter = factory.GetAdapter( j );
				for ( int i = 0; i < adapter.Outputs.Length; i++ )
				{
					// Screens are numbered from 1 across all adapters in enumeration order, each
					// paired by index with its left desktop edge.
					DisplayNames [ ind ] = ( ind + 1 ).ToString();
					DisplayLeftMost [ ind ] = adapter.Outputs [ i ].Description.DesktopBounds.Left;
					++ind;
				}
			}

			factory.Dispose();
		}
	}
}
