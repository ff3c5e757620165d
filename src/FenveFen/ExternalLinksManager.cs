using System.Collections.Generic;
using UnityEngine;

namespace FenveFen
{
    /// <summary>
    /// Kept across scenes; keeps the links leading out of the game that are now on screen. While a
    /// pop-up link is open every other link is hidden; when the last pop-up goes, the static ones
    /// show again.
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
            if (m_Links.Contains(link))
                return;
            m_Links.Add(link);
            if (link.IsStatic)
                link.Show(!m_Links.Exists(l => !l.IsStatic));
            else
                // Hiding a pop-up deletes its link, so the list is copied first.
                foreach (IExternalLink other in m_Links.ToArray())
                    if (other != link)
                        other.Show(false);
        }

        public void DeleteLink(IExternalLink link)
        {
            if (!m_Links.Remove(link) || link.IsStatic || m_Links.Exists(l => !l.IsStatic))
                return;
            foreach (IExternalLink other in m_Links.ToArray())
                other.Show(true);
        }
    }
}
