/*
 * Every game the launcher knows, one context each. A context that fails to set up is left out and
 * its error is kept for the selection window to show.
 */
using System;
using System.Linq;
using CompactHelper;
using Launcher.Properties;

namespace Launcher
{
	public class ContextList : ListCollection<HookContext>
	{
		public ContextList()
		{
			Add("ESO", () => new ESOContext("ESO", "The Elder Scrolls Online", new[] { "The Elder Scrolls Online" }, new[] { "game/client/eso64.exe", "The Elder Scrolls Online/game/client/eso64.exe" }, "", HookContext.HookType.Inject, null, 306130));
			Add("MS2", () => new MS2Context("MS2", "MapleStory 2", new[] { "MapleStory 2" }, new[] { "x64/MapleStory2.exe" }, "", HookContext.HookType.Inject, null, 560380));
			Add("TOS", () => new TOSContext("TOS", Resources.Context_Title_TOS, new[] { "Tree of Savior", "Tree of Savior (Japanese Ver.)" }, new[] { "release/Client_tos.exe" }, "", HookContext.HookType.Inject, null, 372000));
			Add("FFXIV", () => new FFXIVContext("FFXIV", "FINAL FANTASY XIV", new[] { "FINAL FANTASY XIV ONLINE", "FINAL FANTASY XIV - A Realm Reborn" }, new[] { "game/ffxiv_dx11.exe", "game/ffxiv.exe" }, "", HookContext.HookType.Inject, null, 39210));
		}

		private void Add(string name, Func<HookContext> create)
		{
			try
			{
				Add(create());
			}
			catch (Exception exception)
			{
				Program.Warnings.Add(string.Format(Resources.MessageBox_Error_Context_Creation, name, exception.Message));
			}
		}

		public HookContext GetContextByName(string name)
		{
			return this.FirstOrDefault(context => context.Name == name);
		}
	}
}
