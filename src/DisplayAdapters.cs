/*
 * Lists graphics adapters and monitors through DXGI into four static arrays, refreshed by each
 * call to Query. A first pass over the adapters records names and counts outputs, and a second
 * pass, sized by that count, numbers every output and records its desktop left edge.
 */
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

			Int32 AdapterCount = factory.GetAdapterCount();
			GPUNames = new string [ AdapterCount ];
			GPUDisplayNames = new string [ AdapterCount ];

			int baseIndex = 0;
			int totalCount = 0;

			for ( int j = 0; j < AdapterCount; j++ )
			{
				using Adapter adapter = factory.GetAdapter( j );
				var name = adapter.Description.Description;
				// Each read of Outputs makes new COM objects, which are released here.
				Output [] outputs = adapter.Outputs;
				totalCount += outputs.Length;
				foreach ( Output output in outputs )
					output.Dispose();

				if ( name != "Microsoft Basic Render Driver" )
				{
					// totalCount is cumulative, so an adapter with no outputs is still named once
					// an earlier adapter had some; with adapters A (no outputs) then B (two
					// outputs), A's slot 0 stays null and B is stored in slot 1 as "2: B".
					if ( totalCount > 0 )
					{
						GPUNames [ baseIndex ] = name;
						GPUDisplayNames [ baseIndex ] = string.Format( "{0}: {1}", baseIndex + 1, name );
					}
					// baseIndex advances even when nothing was stored, so slot numbers follow the
					// order of the non-basic adapters.
					baseIndex++;
				}
			}

			int ind = 0;
			DisplayNames = new string [ totalCount ];
			DisplayLeftMost = new int [ totalCount ];

			for ( int j = 0; j < AdapterCount; j++ )
			{
				using Adapter adapter = factory.GetAdapter( j );
				Output [] outputs = adapter.Outputs;
				for ( int i = 0; i < outputs.Length; i++ )
				{
					// Display labels run from 1 across the outputs of every adapter, the basic
					// render driver included.
					DisplayNames [ ind ] = ( ind + 1 ).ToString();
					DisplayLeftMost [ ind ] = outputs [ i ].Description.DesktopBounds.Left;
					outputs [ i ].Dispose();
					++ind;
				}
			}

			factory.Dispose();
		}
	}
}
