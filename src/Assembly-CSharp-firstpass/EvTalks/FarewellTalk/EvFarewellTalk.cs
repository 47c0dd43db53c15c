/*
 * Sets up the shared talk loader for farewell lines: bundles EVFTKD and EVFTKV, voice IDs 1101 to
 * 1104 with four voices, loaded at Start.
 */
using UnityEngine;

public class EvFarewellTalk : EvTalks
{
		private enum ResourceType
		{
		    EVFTKD, EVFTKV,
		};
		
		private void Start()
		{
		    int index = 0;
		    foreach (string s in System.Enum.GetNames(typeof(ResourceType)))
		        m_ResourceName[index++] = s;
		
		    m_ResourceVoiceIndex = 1;
		    m_ResourceVoiceMin = 1101;
		    m_ResourceVoiceMax = 1104;
		    m_ResourceVoiceCount = 4;
		    m_ClassName = GetType().Name;
		    Initalize();
		}
}
