// The console start: `dotnet run --project host`, then typed commands (frames N, wait S, send PATH METHOD [ARG], click PATH, key KEY, show, quit).
using System;

namespace Host {
	static class Program {
		static void Main() {
			Scenes.Start();
			string line;
			while ((line = Console.ReadLine()) != null)
				if (!Scenes.Run(line, Console.Out))
					break;
		}
	}
}
