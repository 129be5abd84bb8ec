/*
 * The command line as named parameters: "-name", "--name" or "/name" starts a parameter (names
 * ignore case) and the words after it, up to the next parameter, are its values.
 */
using System;
using System.Collections.Generic;
using CompactHelper;

namespace Launcher
{
	public class Arguments
	{
		private readonly Dictionary<string, ListCollection<string>> parameters = new Dictionary<string, ListCollection<string>>(StringComparer.OrdinalIgnoreCase);

		public Arguments(string[] args)
		{
			ListCollection<string> values = null;

			foreach (string arg in args)
			{
				if (arg.Length > 1 && (arg[0] == '-' || arg[0] == '/'))
				{
					values = new ListCollection<string>();
					parameters[arg.TrimStart('-', '/')] = values;
				}
				else
				{
					values?.Add(arg);
				}
			}
		}

		/// <summary>
		/// The values of a parameter (index 0 of a parameter without values is null), or null when the
		/// parameter is absent.
		/// </summary>
		public ListCollection<string> this[string name] => parameters.TryGetValue(name, out var values) ? values : null;
	}
}
