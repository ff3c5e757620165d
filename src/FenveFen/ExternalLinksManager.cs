using System.Collections.Generic;
using UnityEngine;

namespace FenveFen
{
    /// <summary>
    /// Kept across scenes; keeps the links that lead out of the game while they are on screen, so
    /// they can be hidden and shown together.
    /// </summary>
    public class ExternalLinksManager : MonoBehaviour
    {
        public static ExternalLinksManager Instance;

        private readonly List<IExternalLink> m_Links = new List<IExternalLink>();

        void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(this);
        }

        public void AddLink(IExternalLink link)
        {
            if (!m_Links.Contains(link))
                m_Links.Add(link);
        }

        public void DeleteLink(IExternalLink link)
        {
            m_Links.Remove(link);
        }

        /// <summary>
        /// Hides every link, or shows the static ones again: a pop-up that was hidden stays closed.
        /// </summary>
        public void Show(bool param)
        {
            // A link may delete itself while it hides, so the list is walked over a copy.
            foreach (IExternalLink link in m_Links.ToArray())
            {
                if (!param || link.IsStatic)
                    link.Show(param);
            }
        }
    }
}
