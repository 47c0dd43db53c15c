/*
 * Configures the shared talk loader for the countdown lines: bundles EVCDTD and EVCDTV, voice IDs
 * 1001 to 1003 with three voices, then starts loading through Initalize.
 */
using UnityEngine;

public class EvCountdownTalk : EvTalks
{
		private enum ResourceType
		{
		    EVCDTD, EVCDTV,
		};
		
		private void Start()
		{
		    int index = 0;
		    foreach (string s in System.Enum.GetNames(typeof(ResourceType)))
		        m_ResourceName[index++] = s;
		
		    m_ResourceVoiceIndex = 1;
		    m_ResourceVoiceMin = 1001;
		    m_ResourceVoiceMax = 1003;
		    m_ResourceVoiceCount = 3;
		    m_ClassName = GetType().Name;
		    Initalize();
		}
}
