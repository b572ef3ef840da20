/*
 * NSCell subclass that keeps a reference to its search-with-cache view controller and always
 * reports a fixed cell size of 450 by 75.
 */
using MonoMac.AppKit;
using System.Drawing;

namespace Dallatix
{
	// Map an NSCell to a C# class
	public class SearchWithCacheCell : NSCell
	{
		SearchWithCacheViewController mSearchWithCacheViewController;
		
		public SearchWithCacheCell (SearchWithCacheViewController pSearchWithCacheViewController)
		{
			mSearchWithCacheViewController = pSearchWithCacheViewController;
		}
		
		public override SizeF CellSize
		{
			get { return new SizeF(450,	75); }
		}
	}
}
