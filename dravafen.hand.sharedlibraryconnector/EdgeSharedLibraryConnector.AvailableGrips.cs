/*
 * Reads grips from the shared library and maps them to AvailableGrip models, falling back to the
 * dummy grips when the library is not loaded, returns null, or yields no non-null entries.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Management;
using System.Threading.Tasks;
using System.Timers;
using EdgeJs;

namespace dravafen.hand.sharedlibraryconnector
{
	/// <summary>
	/// It imports the .NET 4.x DLL displati.dll.
	/// The DLL is contained into the folder \FifthElementSharedModule
	/// </summary>
	public partial class EdgeSharedLibraryConnector : interfaces.ISharedLibraryInterface
	{
		

		public async System.Threading.Tasks.Task<interfaces.interfacemodels.AvailableGrips> GetAvailableGrips()
		{
			if (Loaded)
			{
				dynamic results = await libInstance.GetAllGrips(null);
				if (results != null)
				{
					var grips = new System.Collections.Generic.List<interfaces.interfacemodels.AvailableGrip>();
					for (var i = 0; i < results.Length; i++)
					{
						if (results[i] != null)
						{
							// The id is the array index, so skipped null entries leave gaps:
							// entries at 0 and 2 give ids 0 and 2.
							var grip = new interfaces.interfacemodels.AvailableGrip { id = i };
							grip.isCustomGrip = results[i].isCustom;
							// Only custom grips get a name and are marked configurable.
							if (grip.isCustomGrip)
							{
								grip.customGripName = results[i].customName;
								grip.IsConfigurable = true;
							}
							grips.Add(grip);
						}
					}

					if(grips.Count>0)
					return new interfaces.interfacemodels.AvailableGrips
						{ Grips = grips.ToArray() };
				}
			}
			
			return dummy.Grips.AvailableGrips;
		}
	}
}
