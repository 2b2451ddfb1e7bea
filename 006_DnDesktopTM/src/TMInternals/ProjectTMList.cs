using DnDesktopTM.Interfaces;

namespace DnDesktopTM.TMInternals
{
    /// <summary>
    /// The TMs of a project that one thread searches.
    /// </summary>
    public class ProjectTMList : BaseTMList
    {
        public ProjectTMList(ITranslationsCallback callback) : base(callback)
        {
        }
    }
}
