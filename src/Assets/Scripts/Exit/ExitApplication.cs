/*
 * Waits one second of accumulated frame time, then calls Application.Quit once.
 */
using UnityEngine;

public class ExitApplication : MonoBehaviour
{
	float m_Wait;
	bool m_AppExit;
	
	void Update()
	{
		if (m_AppExit == false)
		{
			if ((m_Wait += Time.deltaTime) >= 1f)
			{
				m_AppExit = true;
				Application.Quit();
			}
		}
	}
}
