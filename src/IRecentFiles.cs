/*
 * Holds recent file paths, changed through Add and Remove, with a Changed event.
 */
using System;
using System.Collections.Generic;

namespace Welletec.Pilot.PilotPDF
{
	public interface IRecentFiles
	{
		event EventHandler Changed;

		IEnumerable<string> Paths { get; }

		void Add(string filePath);

		void Remove(string filePath);
	}
}
