/*
 * Describes a navigation item by project name, link and group, and reports focus changes to a
 * subscriber through a delegate.
 */
namespace DallaTix
{
    public class NavigateEx
    {
        public delegate void FocusedChanged(bool focused);

        public FocusedChanged OnFocusedChanged;
        private bool _focused;

        /// <summary>
        /// 项目名称
        /// </summary>
        public string ProjectName { get; set; }

        /// <summary>
        /// 项目链接地址
        /// </summary>
        public string ProjectLink { get; set; }

        public string GroupName { get; set; }

        public bool Focused
        {
            get
            {
                return _focused;
            }
            set
            {
                // The callback fires on every assignment, even when the new value equals the old
                // one, and receives the stored value.
                _focused = value;
                if (OnFocusedChanged != null)
                {
                    OnFocusedChanged(_focused);
                }
            }
        }
    }
}
