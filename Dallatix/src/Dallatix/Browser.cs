/*
 * Plain data holder for a browser entry's name, icon path and path.
 */
using System.Windows.Forms;


namespace DallaTix
{
    public class Browser
    {
        public string name;
        public string iconpath;
        public string path;
    }
}
