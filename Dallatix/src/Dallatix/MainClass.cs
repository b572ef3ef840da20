/*
 * Loads the Sparkle framework binary from the folder above the app's base directory, then hands
 * control to the Cocoa application loop.
 */
using System;
using System.IO;
using MonoMac.ObjCRuntime;
using MonoMac.AppKit;

namespace Dallatix
{
	class MainClass
	{
		static void Main (string[] args)
		{
			// With a trailing separator on the base path, this first call returns the base
			// directory itself, and the next call returns its parent.
			DirectoryInfo myDir = Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory);
			DirectoryInfo parent = Directory.GetParent(myDir.ToString());
			string frameworkPath = parent + "/Frameworks/Sparkle.Framework/Sparkle";
			Dlfcn.dlopen(frameworkPath, 0);

			NSApplication.Init ();
			NSApplication.Main (args);
		}
	}
}
