/*
 * Packs a section and a row into one int tag, with the section in the upper 16 bits and the row in
 * the lower 16, and unpacks it again. Section 2, row 5 gives 131077.
 */
namespace Dallatix
{
    public static class TableViewHelper
    {
        public static int GetPositionForTag(int tag)
        {
            return tag;
        }

        public static int GetTagForIndexPath(int position, int section)
        {
            // The row must stay below 65536, or its high bits overlap the section and the tag no
            // longer unpacks to the same pair.
            return (position | (section << 16));
        }

        public static int[] GetSectionRowForTag(int tag)
        {
            return new int[] { (tag >> 16), (tag & 0xFFFF) };
        }

        public static int GetTagForSectionRow(int[] section_row)
        {
            return section_row[1] | (section_row[0] << 16);
        }
    }
}
