/*
 * Sets up the shared talk loader for the EVFZ1D and EVFZ1V bundles with the single voice ID 1202,
 * loaded at Start.
 */
using UnityEngine;

public class EvFavorableZeroTouchTalk : EvTalks
{
		private enum ResourceType
		{
		    EVFZ1D, EVFZ1V,
		};
		
		private void Start()
		{
		    int index = 0;
		    foreach (string s in System.Enum.GetNames(typeof(ResourceType)))
		        m_ResourceName[index++] = s;
		
		    m_ResourceVoiceIndex = 1;
		    m_ResourceVoiceMin = 1202;
		    m_ResourceVoiceMax = 1202;
		    m_ResourceVoiceCount = 1;
		    m_ClassName = GetType().Name;
		    Initalize();
		}
}
