/*
 * A minigame controller variant that keeps the base setup and menu, skips background setup, treats
 * the start phase as already finished, and ends the main phase once m_GameTimer reaches
 * m_GameEndTime.
 */
using UnityEngine;

public class PVMiniGameController : BaseMiniGameController
{
    public override bool Initialize()
    {
        base.Initialize();

        return true;
    }

    public override void DestroyController()
    {
        base.DestroyController();
    }

    protected override void InitializeBackground()
    {
    }

    protected override void InitializeMiniGameMenu()
    {
        base.InitializeMiniGameMenu();
    }

    protected override bool IsMiniGameStartEnd()
    {
        return true;
    }

    protected override bool IsMiniGameMainEnd()
    {
        if (m_GameEndTime <= m_GameTimer)
        {
            // Resets the timer at the moment the end is reported, so the next round counts again
            // from zero.
            m_GameTimer = 0;
            return true;
        }
        return false;
    }
}
