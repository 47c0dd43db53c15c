/*
 * Sets up the shared talk loader for the EVFZ0D and EVFZ0V bundles with the single voice ID 1201,
 * loaded at Start.
 */
using UnityEngine;

public class EvFavorableZeroTalk : EvTalks
{
		private enum ResourceType
		{
		    EVFZ0D, EVFZ0V,
		};
		
		private void Start()
		{
		    int index = 0;
		    foreach (string s in System.Enum.GetNames(typeof(ResourceType)))
		        m_ResourceName[index++] = s;
		
		    m_ResourceVoiceIndex = 1;
		    m_ResourceVoiceMin = 1201;
		    m_ResourceVoiceMax = 1201;
		    m_ResourceVoiceCount = 1;
		    m_ClassName = GetType().Name;
		    Initalize();
		}
}
